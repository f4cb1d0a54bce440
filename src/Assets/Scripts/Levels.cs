/*
 * Fills the stage fields from a text level, read from a URL by a coroutine when Vars.isTest is set
 * and otherwise from a Resources asset. The first line is JSON with the size, the visible row
 * count and an optional ball count. The second line is JSON with three star values, and each later
 * line is a comma-separated row of cubes. When parsing ends, gameInit is sent to whichever manager
 * objects exist, so managers should read these fields only after that message. The object survives
 * scene loads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LitJson;

public class Levels : Singleton <Levels> {
	public TextAsset data;
	StreamReader dataStream;
	FileStream file;
	public int w, h;
	/// <summary>
	/// Indexed as [column, row]. It stays a 1x1 placeholder until a level is parsed.
	/// </summary>
	public int[,] cubes = new int[1, 1];

	public int star_1, star_2, star_3;

	/// <summary>
	/// startLine is the first visible row. For example, h 30 and show 10 give startLine 20.
	/// </summary>
	public int showLine, startLine;
	public int startBall = 50;

	string dataURL = "http://levels.example/BRICK_BREAKE2/";

	void Start() {
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Reverses the row order: with h 5, new row 0 takes old row 4. It reads w columns, but the
	/// loaders allocate 11, so w must be at most 11.
	/// </summary>
	public void cubesInverse(){
		int[,] inverseCubes = new int[w, h];

		for( int i = 0; i < w ; i++){
			for( int j = 0; j < h ; j++){
				inverseCubes[i, j] = cubes[i, (h-1)-j];
			}
		}
		cubes = inverseCubes;
	}

	public void Load(int stage)
	{
		// The fields are cleared first, so a load that fails or finds no data leaves them zeroed.
		// On the remote path they stay zeroed until the coroutine finishes.
		showLine = 0; startLine = 0; 
		star_1 = 0; star_2 = 0; star_3 = 0;
		cubes = new int[1, 1];
		w = 0; h = 0;

		if(Vars.isTest){

			dataURL = "http://levels.example/BRICK_BREAKE2/";
			string _url = dataURL + stage.ToString() + ".txt";

			// This returns at once, and the level data arrives on a later frame.
			StartCoroutine(GetData(_url));
		}else{
			LoadLocal(stage);
		}
	}

	IEnumerator GetData(string filename)
	{
		WWW www = new WWW(filename);
		yield return www;

		// On a download error nothing is parsed and no gameInit is sent.
		if(www.error != null)
		{
			Debug.Log("ERROR -----------------------------------------------------");
		}
		else
		{
			using (StringReader reader = new StringReader(www.text))
			{
				bool isLine = false; int readNum = 0;
				while(isLine == false)
				{
					string line = reader.ReadLine();
					// The end of the text or any line shorter than 3 characters ends parsing. A
					// short line inside the data therefore cuts the level off there.
					if (line == null || line.Length < 3)
					{
						isLine = true;
						reader.Close();
						
						if(GameObject.Find("GameManager")){
							GameObject.Find("GameManager").SendMessage("gameInit");
						}
						if(GameObject.Find("OneShotManager")){
							GameObject.Find("OneShotManager").SendMessage("gameInit");
						}
						if(GameObject.Find("ClassicManager")){
							GameObject.Find("ClassicManager").SendMessage("gameInit");
						}
				  		if(GameObject.Find("MultiManager")){
							GameObject.Find("MultiManager").SendMessage("gameInit");
						}

						break;
					}
					
					if(readNum == 0)
					{
						JsonData data = JsonMapper.ToObject(line);
						w = int.Parse(data["w"].ToString());
						h = int.Parse(data["h"].ToString());
						showLine = int.Parse(data["show"].ToString());
						// The clamp keeps startLine from going negative.
						if(showLine > h){ showLine = h;}
						cubes = new int[11, h];
						startLine = h - showLine;

						// The raw text is searched for the key. A level without it resets
						// startBall to 50 instead of keeping the last level's value.
						if(line.Contains("startBall")){
							startBall = int.Parse(data["startBall"].ToString());
						}else{
							startBall = 50;
						}
					}else if(readNum == 1)
					{
						JsonData data = JsonMapper.ToObject(line);
						star_1 = int.Parse(data["star_1"].ToString());
						star_2 = int.Parse(data["star_2"].ToString());
						star_3 = int.Parse(data["star_3"].ToString());
					} else {
						// The last split element is skipped, so each row must end with a comma:
						// "1,0,2," yields 3 values. Data rows start at the third line, hence
						// readNum-2.
						string[] lineArr = line.Split(","[0]);
						for( int i = 0; i < lineArr.Length - 1 ; i ++){
							cubes[i, readNum-2] = int.Parse(lineArr[i]);
						}
					}
					readNum ++;
				}
			}
		}
	}

	public void LoadLocal(int stage)
	{
		w = 0; h = 0;
		data = Resources.Load("map/"+stage, typeof(TextAsset)) as TextAsset;

		// A missing asset leaves w and h at 0 and sends no gameInit.
		if(data == null){
			return;
		}

		using (StringReader reader = new StringReader(data.text))
		{
			bool isLine = false; int readNum = 0;
			while(isLine == false)
			{
				string line = reader.ReadLine();
				if (line == null || line.Length < 3)
				{
					isLine = true;
					reader.Close();

					if(GameObject.Find("GameManager")){
						GameObject.Find("GameManager").SendMessage("gameInit");
					}
					if(GameObject.Find("OneShotManager")){
						GameObject.Find("OneShotManager").SendMessage("gameInit");
					}
					if(GameObject.Find("ClassicManager")){
						GameObject.Find("ClassicManager").SendMessage("gameInit");
					}
			  		if(GameObject.Find("MultiManager")){
						GameObject.Find("MultiManager").SendMessage("gameInit");
					}

					break;
				}

				// Same format and stopping rule as the remote parser above.
				if(readNum == 0)
				{
					JsonData jsonData = JsonMapper.ToObject(line);
					w = int.Parse(jsonData["w"].ToString());
					h = int.Parse(jsonData["h"].ToString());
					showLine = int.Parse(jsonData["show"].ToString());
					if(showLine > h){ showLine = h;}
					cubes = new int[11, h];
					startLine = h - showLine;

					if(line.Contains("startBall")){
						startBall = int.Parse(jsonData["startBall"].ToString());
					}else{
						startBall = 50;
					}
				}else if(readNum == 1)
				{
					JsonData jsonData = JsonMapper.ToObject(line);
					star_1 = int.Parse(jsonData["star_1"].ToString());
					star_2 = int.Parse(jsonData["star_2"].ToString());
					star_3 = int.Parse(jsonData["star_3"].ToString());
				} else {
					string[] lineArr = line.Split(","[0]);
					for( int i = 0; i < lineArr.Length - 1 ; i ++){
						cubes[i, readNum-2] = int.Parse(lineArr[i]);
					}
				}
				readNum ++;
		   	}
		}
	}
}
