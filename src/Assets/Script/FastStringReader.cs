using System.IO;

// Levels 의 맵 데이터를 줄 단위로 읽는다.
public class FastStringReader : StringReader
{
	public FastStringReader(string s) : base(s) {}
}
