// Stand-in for LitJson (not served by the registry): ToObject parses with System.Text.Json;
// a value's ToString() is its text.
using System.Text.Json.Nodes;

namespace LitJson
{
	public class JsonData
	{
		readonly JsonNode node;

		internal JsonData(JsonNode node) { this.node = node; }

		public JsonData this[string key] { get { return new JsonData(node[key]); } }

		public override string ToString() { return node == null ? string.Empty : node.ToString(); }
	}

	public static class JsonMapper
	{
		public static JsonData ToObject(string json) { return new JsonData(JsonNode.Parse(json)); }
	}
}
