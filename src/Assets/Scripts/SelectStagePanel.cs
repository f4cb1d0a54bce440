/*
 * Builds the stage-select grid: Start spawns one StageBtn per stage in rows of four, styles each
 * from Vars.starArr, then scrolls the spring panel toward the current stage. setStage stores the
 * chosen stage and loads the game scene, and Escape returns to the title.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class SelectStagePanel : MonoBehaviour {
	
	public GameObject btns;
	public GameObject btnPrefab;
	public GameObject bg;
	
	public SpringPanel spring;

	public UISprite dragBg;

	public UISprite titleImg;

	private StageBtn[] stagebtns = new StageBtn[1];

	void Awake() {
		// Shared values are loaded first, because the background's x scale depends on
		// Vars.screenWid.
		if(Vars.screenWid == 0) {
		 	Singleton<LoadVars>.Instance.Init ();
		}
		bg.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
	}

	void Start () {

		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		

		if(countryCode.Contains ("kr")) {
			titleImg.spriteName = titleImg.spriteName + "_" + countryCode;
			titleImg.MakePixelPerfect();
		} else if(countryCode.Contains ("jp")) {
			titleImg.spriteName = titleImg.spriteName + "_" + countryCode;
			titleImg.MakePixelPerfect();
		}
				

		foreach (Transform child in btns.transform) {
			GameObject.Destroy(child.gameObject);
		}
		if(Vars.isTest) {
			Vars.maxStage = Vars.testStage;		
		}
		stagebtns = new StageBtn[Vars.maxStage];

		float stPosX = -240f;
		float stPosY = 320f;
		float gap = 160f;

		bool isSelect = false;
		int curStage = 0;

		// This value is kept only when every stage is starred; otherwise the loop sets it.
		if(Vars.isTest) {
			curStage = 500;
		} else {
			curStage = 45;
		}

		for(int i = 0 ; i < Vars.maxStage ; i++) {
			GameObject btn = NGUITools.AddChild (btns, btnPrefab);
			btn.name = "STAGE " + (i+1).ToString();
			StageBtn stageBtn = btn.GetComponent<StageBtn>();
			stageBtn.stageNum = (i+1);

			stagebtns [i] = stageBtn;

			int _star = 0;

			if(i < Vars.starArr.Length) {
				_star = Vars.starArr[i];
			}

			// A starred stage resets isSelect, so stars 3,0,2,0,0 make stages 2 and 4 current and
			// stage 5 locked, with curStage ending at 4.
			if(_star>0) {
				isSelect = false;
				stageBtn.stageSet(_star, false , false);
			} else if(!isSelect) {
				isSelect = true;
				curStage = (i+1);
				stageBtn.stageSet(_star, false , true);
			} else {
				stageBtn.stageSet(_star, true , false);
			}
			if(i > 0 && i%4 == 0) {
				stPosY -= 170;
			}

			// Columns sit at -240, -80, 80 and 240, and each row is 170 lower than the one before.
			stageBtn.transform.localPosition = new Vector3(stPosX + i%4 * gap, stPosY, 0);
		}

		dragBg.height = (((Vars.maxStage+3)/4)*170);
		Debug.Log ("totalY " + (((Vars.maxStage+3)/4)*170));
		// The scroll target is the current stage's row, capped at the last screen: stage 37 of 40
		// gives 1530-20, which is capped to 1700-1020 = 680.
		float posForY = (curStage-1)/4*170;
		if(curStage > 4) posForY -= 20;
		if(posForY > (((Vars.maxStage+3)/4)*170)-1020) posForY = (((Vars.maxStage+3)/4)*170)-1020;

		spring.target.y = posForY;
		spring.enabled = true;
		



	}

	void setStage(int stageNum) {
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_btn"), 1f);

		Vars.selectStage = stageNum;
		
		SceneManager.LoadScene ("GAME");
	}


	void backMenu() {
		Singleton<AudioManager>.Instance.PlayBounce (Vars.soundSource.getSnd ("snd_btn"), 1f);
		SceneManager.LoadScene ("TITLE");
	}

	
	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			backMenu();
		}
		
	}

}
