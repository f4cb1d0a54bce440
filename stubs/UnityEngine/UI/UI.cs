// Stand-in for the UnityEngine.UI namespace: OneShotManager imports it and uses none of its types;
// a namespace exists only with a type in it.
namespace UnityEngine.UI
{
	static class Namespace { }
}
