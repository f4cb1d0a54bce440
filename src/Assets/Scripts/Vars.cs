/*
 * Static globals shared across scenes: settings, currencies, item counts, stage progress, manager
 * references and time scales. LoadVars.Init fills most of them from PlayerPrefs. UNDO_DATA and
 * TRIGGER_VARS hold further static values for undo and for ball and brick positions.
 */
using UnityEngine;

class Vars
{
	public static float screenWid = 0.0f;

	public static SoundSource soundSource = null;

	public static bool offerwallReady = false;
	public static int getCurrency = 0;

	public static int snd = 0;
	public static int bgm = 0;

	public static int colorNum = 0;

	public static bool pause = false;

	public static int coin = 0;

	public static int addBall = 0;
	public static int powerUp = 0;
	public static int hpDown = 0;
	public static int undo = 0;
	
	public static int selectStage = 0;
	/// <summary>
	/// This sets the length of starArr and caps how many saved star entries are read.
	/// </summary>
	public static int maxStage = 660;

	public static int oneShotBest = 0;
	public static int classicBest = 0;
	public static int multiPoint = 0;

	/// <summary>
	/// A one-element placeholder until LoadVars.Init resizes it to maxStage.
	/// </summary>
	public static int[] starArr = new int[1];
	public static int starCount = 0;

	public static int power = 1;

	public static float startTimeScale = 1.0f;
	public static float firstSpeedUpTimeScale = 1.6f;
	public static float secondSpeedUTimeScale = 2.2f;

	public static GameManager gameManager = null;
	public static OneShotManager oneShotManager = null;
	public static ClassicManager classicManager = null;
	public static MultiManager multiManager = null;
		
	public static string[] iapCost = {"$ 2.9", "$ 4.9", "$ 9.9", "$ 29.9", "$ 49.9", "$ 99.9", "$ 9.9", "$ 29.9", "$ 29.9"};

	public static int playTime = 0;
	public static int checkPlay = 0;

	public static float timeStep = 0.06f;

	public static BRICK[,] bricksArr = new BRICK[1, 1];

	/// <summary>
	/// When true, Levels.Load fetches levels over the network instead of from Resources.
	/// </summary>
	public static bool isTest = false;
	public static int testStage = 1000;
}

class UNDO_DATA
{
	public static int ballCount = 0;
	public static int[,] undoBrick = new int[1, 1];
}

class TRIGGER_VARS
{
	public static float ballx;
	public static float bally;
	public static float brickx;
	public static float bricky;
	public static float gap = 30.0f;
	public static float gap_tri = 30.0f;
}
