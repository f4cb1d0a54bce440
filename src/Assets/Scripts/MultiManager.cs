using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SA.Common.Pattern;

/// <summary>
/// Two-player race on one shared stage over Google Play real-time multiplayer. Each side clears its
/// own copy and sends its removed count. The higher count at 120 seconds wins, unless a side clears
/// or loses first.
/// </summary>
public class MultiManager : MonoBehaviour {
	
	public GameObject gamePanel;
	public GameObject framePanel;
	public GameObject bg;
	public GameObject uipanel;
	public GameObject ballPrefab;
	public GameObject resultPanel;
	public GameObject pausePanel;
	public GameObject danger;
	public GameObject connectPanel;
	public GameObject loading;
	public GameObject brick_rect;
	public GameObject brick_tri_1;
	public GameObject brick_tri_2;
	public GameObject brick_tri_3;
	public GameObject brick_tri_4;
	public GameObject brick_item;
	public GameObject brick_obj;
	public GameObject addBallPrefab;
	
	public UILabel ballCountTxt;
	public UILabel resetBallCount;
	public UISprite dayImg;
	public GameObject[] popEffect;
	public GameObject callBallBtn;
	public GameObject info_me1;
	public GameObject info_me2;
	public GameObject info_me3;
	public GameObject info_you1;
	public GameObject info_you2;
	public GameObject info_you3;
	
	/// <summary>
	/// Each is 1..24, with 0 meaning not yet picked or received.
	/// </summary>
	private int myNum;
	private int youNum;
	private bool gameStarted;
	
	public UILabel callballPriceTxt;
	public UISprite callballPriceImg;
	/// <summary>
	/// 1 while this match's free recall is unused.
	/// </summary>
	private int callBallFree=1;
	
	private List<GameObject> brickArr = new List<GameObject>();
	/// <summary>
	/// Cell (i,n) is drawn at (startX+65i, startY-65n), so (10,13) sits at (325,-535).
	/// </summary>
	private int gridX=11;
	private int gridY=14;
	private int startLine;
	private float startX = -325;
	private float startY = 310;
	private GameObject makeBrick;
	private BRICK _makeBrick;
	private int makeType;
	private int makeHp;
	private int totalBlockCount;
	private int totalRemoveBlockCount;
	private int totalYouRemoveBlockCount;
	
	
	/// <summary>
	/// Seconds left in the match. The gauge shows gameTime/120.
	/// </summary>
	private float gameTime = 120;
	public GameObject point;
	public GameObject ballPos;
	private Vector2 touchPos = new Vector2(0, 0);
	private float shotAngle;
	private float px;
	private float py;
	public GuideLine guide;
	private bool isShot;
	private Coroutine shotRoutine; //코루틴
	private int shotBallCount;//발사되는 공 갯수
	private int firedBallCount; //발사된 공 갯수
	private GameObject makeBall;
	
	private int curBallCount = 50;
	private List<BallScript> ballList =  new List<BallScript>();
	private int removeBallCount =0; //내려온수
	private GameObject firstBall;
	private List<GameObject> addBallList =  new List<GameObject>();

	
	public GameObject notEnouge;
	public GameObject replayBtn;
	public UILabel gameResultTxt;
	public UILabel winLoseTxt;
	
	private bool gameEnd;
	private bool isClear;
	
	public UISprite timeGauge;
	public UISprite replayImg;
	
	private bool isSendReceive;
	private bool isReplayReceive;
	private bool isPause;
	private bool isActive=false;
	public bool isFindMatch=false;
	
	public UISprite titleImg;
	public UISprite resultTxtImg;
	public UISprite[] localImgs;
	
	void Awake(){
		
		// screenWid 0 is treated as uninitialised shared state and initialised before the scaling
		// below.
		if(Vars.screenWid==0){
			Singleton<LoadVars>.Instance.Init ();
		}
		
		Application.targetFrameRate = 60;
		
		Vars.gameManager = null;
		Vars.oneShotManager = null;
		Vars.classicManager = null;
		Vars.multiManager = GetComponent<MultiManager>();
		
		bg.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
		// Wider screens stretch only horizontally. Otherwise both axes shrink by screenWid.
		if(Vars.screenWid>1){
			gamePanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
			framePanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
			uipanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
		}else{
			gamePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
			framePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
			uipanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
		}
		
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendView("MULTI");
		
	}
	
	/// <summary>
	/// setRTM runs before setMyInfo starts matchmaking, so room and data events are already
	/// subscribed.
	/// </summary>
	void Start () {
		Singleton<ObjectPool>.Instance.init();
		connectPanel.SetActive(true);
		resultPanel.SetActive(false);
		pausePanel.SetActive(false);
		danger.SetActive(false);
		setRTM();            
		
		setMyInfo();
		guide.setColor();
		
		setLocal();
	}
	
	void setMyInfo(){
		
		info_you1.SetActive(false);
		info_you2.SetActive(false);
		
		if(GooglePlayManager.Instance.player != null){
			
			string userName = GooglePlayManager.Instance.player.name;
			// Names over 6 characters are cut to 6 plus "...", so "Player123" becomes "Player...".
			if(userName.Length>6){
				userName = userName.Substring (0, 6)+"...";
			}
			
			info_me1.transform.Find("name").GetComponent<UILabel>().text = userName;
			info_me2.transform.Find("name").GetComponent<UILabel>().text = userName;
			info_me3.transform.Find("name").GetComponent<UILabel>().text = userName;
			
			if(GooglePlayManager.Instance.player.hasIconImage == true){
				StartCoroutine(loadMyIcon(GooglePlayManager.Instance.player.iconImageUrl));
			}
		}
		
		info_me1.transform.Find("country").GetComponent<UISprite>().spriteName = NativeManager.Instance.countryCode.ToLower()+"-hd";
		info_me2.transform.Find("country").GetComponent<UISprite>().spriteName = NativeManager.Instance.countryCode.ToLower()+"-hd";
		info_me3.transform.Find("country").GetComponent<UISprite>().spriteName = NativeManager.Instance.countryCode.ToLower()+"-hd";
		
		findMatch();
		
		
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("MULTI ", NativeManager.Instance.countryCode , "1", 1);
		
	}
	
	
	IEnumerator loadMyIcon(string url){
		WWW www = new WWW(url);
		yield return www;
		info_me1.transform.GetComponent<UITexture>().mainTexture = www.texture;
		info_me2.transform.GetComponent<UITexture>().mainTexture = www.texture;
		info_me3.transform.GetComponent<UITexture>().mainTexture = www.texture;
	}
	
	/// <summary>
	/// Sends USER$name^country^num^iconUrl, or NULL in place of the URL. It repeats every second
	/// until the peer's number is known, and once known it schedules the stage load.
	/// </summary>
	void sendMyInfo(){
		// Keeps an already picked number so every resend carries the same value.
		if(myNum == 0){
			myNum = Random.Range(1, 25);
		}
		
		string info = "USER$"+GooglePlayManager.Instance.player.name+"^"+NativeManager.Instance.countryCode+"^"+myNum+"^";
		
		if(GooglePlayManager.Instance.player.hasIconImage == true){
			info += GooglePlayManager.Instance.player.iconImageUrl;
		}else{
			info += "NULL";
		}
		
		if(youNum == 0){
			Invoke("sendMyInfo", 1);
		}
		
		sendMessage(info);
		if(youNum != 0){
			loadStage();
		}
	}
	
	/// <summary>
	/// Takes the text after '$'. Only the first valid USER message is accepted. Fewer than 4 fields
	/// or a number outside 1..24 are ignored.
	/// </summary>
	void setYouInfo(string youInfo){
		if(youNum == 0){
			string[] arr = youInfo.Split('^');
			int num;
			if(arr.Length < 4 || !int.TryParse(arr[2], out num) || num < 1 || num > 24){
				return;
			}
			info_you1.SetActive(true);
			info_you2.SetActive(true);
			loading.SetActive(false);
			string userName = arr[0];
			if(userName.Length>6){
				userName = userName.Substring (0, 6)+"...";
			}
			info_you1.transform.Find("name").GetComponent<UILabel>().text = userName;
			info_you2.transform.Find("name").GetComponent<UILabel>().text = userName;
			info_you3.transform.Find("name").GetComponent<UILabel>().text = userName;
			info_you1.transform.Find("country").GetComponent<UISprite>().spriteName = arr[1]+"-hd";
			info_you2.transform.Find("country").GetComponent<UISprite>().spriteName = arr[1]+"-hd";
			info_you3.transform.Find("country").GetComponent<UISprite>().spriteName = arr[1]+"-hd";
			
			// An icon field of 5 characters or fewer, such as NULL, loads no image.
			if(arr[3].Length>5){
				StartCoroutine(loadYouIcon(arr[3]));
			}
			
			youNum = num;
			loadStage();
		}
	}
	
	IEnumerator loadYouIcon(string url){
		WWW www = new WWW(url);
		yield return www;
		info_you1.transform.GetComponent<UITexture>().mainTexture = www.texture;
		info_you2.transform.GetComponent<UITexture>().mainTexture = www.texture;
		info_you3.transform.GetComponent<UITexture>().mainTexture = www.texture;
	}
	
	/// <summary>
	/// Requests automatic matching with one opponent.
	/// </summary>
	void findMatch(){
		GooglePlayRTM.Instance.FindMatch(1, 1);
	}
	
	void loadStage(){
		Invoke ("loadMap", 1.5f);
	}
	
	/// <summary>
	/// Both peers add the same two numbers, so they load the same map. For example, 7 and 15 load
	/// stage 22.
	/// </summary>
	void loadMap(){
		int mapNum = myNum+youNum;
		Singleton<Levels>.Instance.Load(mapNum);
	}
	
	/// <summary>
	/// Sent by Levels after a map is parsed. Resets per-match state, then builds the stage.
	/// </summary>
	void gameInit(){
		
		totalBlockCount = 0;
		totalRemoveBlockCount = 0;
		totalYouRemoveBlockCount = 0;
		isReplayReceive = false;
		isSendReceive = false;
		
		replayBtn.GetComponent<BoxCollider>().enabled = true;
		replayBtn.GetComponent<UISprite>().alpha = 1;
		replayImg.enabled = false;
		
		callBallFree = 1;
		callballPriceTxt.text = "FREE 1";
		callballPriceTxt.transform.localPosition = new Vector3(0, -60, 0);
		callballPriceImg.enabled = false;
		callBallBtn.GetComponent<BoxCollider>().enabled = true;
		callBallBtn.GetComponent<UISprite>().alpha = 1;
		
		connectPanel.SetActive(false);
		resultPanel.SetActive(false);
		pausePanel.SetActive(false);
		danger.SetActive(false);
		notEnouge.SetActive(false);
		
		isPause = false;
		Vars.pause = false;
		isClear = false;
		
		// Stops a volley still firing from the previous match.
		if(shotRoutine != null){
			StopCoroutine(shotRoutine);
		}
		ballPos.transform.localPosition = new Vector2(0, -496);
		firstBall = null;
		
		gameEnd = false;
		isShot = false;
		
		guide.checkHide();
		
		makeStage();
		Vars.power = 1;
		ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
		callBallBtn.transform.localPosition = new Vector3(0, -876, 0);
		
	}
	
	/// <summary>
	/// Counts every non-empty cell of the whole map, not just visible rows. Types 11-16 and 25 are
	/// excluded. This total is the clear target, and both players' counts are shown against it.
	/// </summary>
	void makeStage(){
		
		for (int i = 0; i < Singleton<Levels>.Instance.w; i++){
			for (int n = 0; n < Singleton<Levels>.Instance.h; n++){
				if(Singleton<Levels>.Instance.cubes[i,n] > 0){
					int val = Singleton<Levels>.Instance.cubes[i,n] / 1000;
					if(val == 11 || val == 12 || val == 13 || val == 14 || val == 15 || val == 16){
						
					}else if(val == 25){
						
					}else{
						totalBlockCount++;
					}
				}
			}
		}
		
		Vars.playTime++;
		// Destroys everything under gamePanel from the previous match.
		foreach (Transform t in gamePanel.transform) {
			Destroy(t.gameObject);
		}
		
		// Drops every pending Invoke on this object, including resetShot, moveBricks and
		// sendMyInfo retries.
		CancelInvoke();
		resetBallCount.enabled = false;
		Time.timeScale = Vars.startTimeScale;
		
		curBallCount = Singleton<Levels>.Instance.startBall;
		
		brickArr = new List<GameObject>();
		Vars.bricksArr = new BRICK[gridX, gridY];
		for (int i = 0; i < gridX; i++){
			for(int n=0;n<gridY;n++){
				Vars.bricksArr[i,n] = null;
			}
		}
		ballCountTxt.text = "x"+curBallCount.ToString ();
		
		startLine = Singleton<Levels>.Instance.startLine;
		// Only showLine rows starting at map row startLine are built here. Map rows above it enter
		// one per turn through makeMoreBlock.
		for (int i = 0; i < gridX; i++){
			for(int n=0;n<Singleton<Levels>.Instance.showLine;n++){
				if(Singleton<Levels>.Instance.cubes[i,startLine+n] > 0){
					// A cell value of 2015 gives type 2 with 15 hp.
					makeType = Singleton<Levels>.Instance.cubes[i,startLine+n] / 1000;
					makeHp = Singleton<Levels>.Instance.cubes[i,startLine+n] % 1000;
					
					
					// Types 1-5 are the rectangle and four triangles, 11-19 items, and 21-29
					// objects.
					if(makeType == 1){
						makeBrick = NGUITools.AddChild(gamePanel, brick_rect);
					}else if(makeType == 2){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_1);
					}else if(makeType == 3){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_2);
					}else if(makeType == 4){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_3);
					}else if(makeType == 5){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_4);
					}else if(makeType > 10 && makeType < 20){
						makeBrick = NGUITools.AddChild(gamePanel, brick_item);
					}else if(makeType > 20 && makeType < 30){
						makeBrick = NGUITools.AddChild(gamePanel, brick_obj);
					}
					
					
					makeBrick.transform.localPosition = new Vector2(startX+(i*65), startY-(n*65));
					makeBrick.name="BRICK_"+i+","+n;
					
					_makeBrick = makeBrick.GetComponent<BRICK>();
					_makeBrick.setHp(makeHp);
					_makeBrick.setItem(makeType);
					_makeBrick.x = i;
					_makeBrick.y = n;
					Vars.bricksArr[i,n] = _makeBrick;
					
					// Matches the exclusions in totalBlockCount. Items 11-16 and type 25 stay out
					// of brickArr and so out of the colour range.
					if(makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16){
						
					}else if(makeType == 25){
						
					}else{
						brickArr.Add(makeBrick);
					}
					makeBrick = null;
					_makeBrick = null;
					
				}
			}
		}
		
		checkColor();
		
		System.GC.Collect ();
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameSet"), 1);
		
		info_me2.transform.Find("count").GetComponent<UILabel>().text = totalRemoveBlockCount+"/"+totalBlockCount;
		info_you2.transform.Find("count").GetComponent<UILabel>().text = totalYouRemoveBlockCount+"/"+totalBlockCount;
		gameStarted = true;
		
		// The timer restarts full, with the gauge at 1.
		gameTime = 120;
		timeGauge.fillAmount = gameTime/120f;
		
		
	}
	
	/// <summary>
	/// Brings map row startLine in as grid row 0 with an entry animation. It runs after resetShot
	/// has shifted bricks down and moveBricks has decremented startLine.
	/// </summary>
	void makeMoreBlock() {
		for (int i = 0; i < gridX; i++){
			for(int n=0;n<1;n++){
				if(Singleton<Levels>.Instance.cubes[i,startLine] > 0){
					makeType = Singleton<Levels>.Instance.cubes[i,startLine+n] / 1000;
					makeHp = Singleton<Levels>.Instance.cubes[i,startLine+n] % 1000;
					
					if(makeType == 1){
						makeBrick = NGUITools.AddChild(gamePanel, brick_rect);
					}else if(makeType == 2){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_1);
					}else if(makeType == 3){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_2);
					}else if(makeType == 4){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_3);
					}else if(makeType == 5){
						makeBrick = NGUITools.AddChild(gamePanel, brick_tri_4);
					}else if(makeType > 10 && makeType < 20){
						makeBrick = NGUITools.AddChild(gamePanel, brick_item);
					}else if(makeType > 20 && makeType < 30){
						makeBrick = NGUITools.AddChild(gamePanel, brick_obj);
					}
					
					makeBrick.transform.localPosition = new Vector2(startX+(i*65), startY-(n*65));
					makeBrick.name="BRICK_"+i+","+n;
					
					_makeBrick = makeBrick.GetComponent<BRICK>();
					_makeBrick.setHp(makeHp);
					_makeBrick.setItem(makeType);
					_makeBrick.x = i;
					_makeBrick.y = n;
					Vars.bricksArr[i,n] = _makeBrick;
					
					if(makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16){
						
					}else if(makeType == 25){
						
					}else{
						brickArr.Add(makeBrick);
					}
					_makeBrick.brickAnim.Play("BRICK_IN");
					makeBrick = null;
					_makeBrick = null;
				}
			}
		}
		checkColor();
	}
	
	
	/// <summary>
	/// Takes the lowest and highest hp in brickArr and rebuilds the gradient so the strongest brick
	/// shows maxColor. 0 means unset, so hp 0 never sets a bound. For hp 3..40, endNum is 40.
	/// </summary>
	void checkColor(){
		ColorManager.startNum = 0;
		ColorManager.endNum = 0;
		ColorManager.makeColor();
		for (int i = 0; i < brickArr.Count; i++){
			int num = brickArr[i].GetComponent<BRICK>().hp;
			if(ColorManager.startNum == 0){
				ColorManager.startNum = num;
			}else if(ColorManager.startNum > num){
				ColorManager.startNum = num;
			}
			
			if(ColorManager.endNum == 0){
				ColorManager.endNum = num;
			}else if(ColorManager.endNum < num){
				ColorManager.endNum = num;
			}
		}
		
		ColorManager.makeColor();
		for (int i = 0; i < brickArr.Count; i++){
			brickArr[i].GetComponent<BRICK>().setColor();
		}
		
	}
	
	/// <summary>
	/// Escape works while paused or after the match ends. The timer and aiming below run only
	/// during live play.
	/// </summary>
	void Update () {
		
		if(!gameStarted){
			return;
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(gameEnd){
				home();
			}else{
				if(isPause){
					resume();
				}else{
					pause();
				}
			}
		}
		
		
		if(gameEnd){
			return;
		}
		if(isPause){
			return;
		}
		
		if(gameTime > 0){
			timeCheck();
		}
		
		// On release, touchMove runs first so the shot uses the release point's angle.
		if(Input.GetMouseButtonUp(0)) {
			touchPos.x = Input.mousePosition.x;
			touchPos.y = Input.mousePosition.y;
			touchMove(touchPos);
			touchEnd(touchPos);
		}
		if(Input.GetMouseButton(0)) {
			touchPos.x = Input.mousePosition.x;
			touchPos.y = Input.mousePosition.y;
			touchMove(touchPos);
		}
		
	}
	
	/// <summary>
	/// Maps screen pixels to a 720x1280 canvas centred on the origin. On 1080x1920, a touch at
	/// (810,1440) becomes (180,320).
	/// </summary>
	void touchMove(Vector2 pos){
		if(Vars.screenWid>1){ 
			px = (pos.x - Screen.width/2) * (720f / Screen.width);
		}else{
			px = (pos.x - Screen.width/2) * (720*Vars.screenWid / Screen.width);
		}
		
		py = (pos.y - Screen.height/2) * (1280f / Screen.height);
		point.transform.localPosition = new Vector2(px, py);
		
		
		if(!isShot){
			// Aiming works only above the launcher and below y 410. The angle is clamped to 7..173
			// degrees, so shots are never flat.
			if(point.transform.localPosition.y > ballPos.transform.localPosition.y){
				if(point.transform.localPosition.y < 410){
					shotAngle = Mathf.Rad2Deg * Mathf.Atan2(py - ballPos.transform.localPosition.y, px - ballPos.transform.localPosition.x);
					shotAngle = Mathf.Clamp(shotAngle, 7, 173);
					guide.checkShow();
					guide.setAngle(shotAngle,ballPos.transform.localPosition.x);
				}
			}
		}
	}
	
	void touchEnd(Vector2 pos){
		py = (pos.y - Screen.height/2) * (1280f / Screen.height);
		if(point.transform.localPosition.y > ballPos.transform.localPosition.y){
			if(point.transform.localPosition.y < 410){
				shotBall();
			}
		}
	}
	
	
	/// <summary>
	/// isShot blocks a new volley until moveBricks clears it after the balls return.
	/// </summary>
	void shotBall(){
		
		if(isShot){
			return;
		}
		
		isShot =true;
		guide.checkHide();
		shotRoutine = StartCoroutine(shot());
	}
	
	
	/// <summary>
	/// Fires curBallCount balls, one every Vars.timeStep, holding while paused. shotRoutine stays
	/// set until the last ball leaves. removeBall ends the turn only after it is null.
	/// </summary>
	IEnumerator shot() {
		
		btnShow(callBallBtn);
		firedBallCount = 0;
		shotBallCount = curBallCount;
		removeBallCount = 0;
		ballList = new List<BallScript>();
		addBallList = new List<GameObject>();
		firstBall = null;
		for (int i = 0; i < shotBallCount; i++) { 
			while(isPause){  
				yield return new WaitForSeconds(0.01f); //루프 정지
				
			}
			
			
			makeBall = Singleton<ObjectPool>.Instance.popBall();
			makeBall.name="BALL_"+i;
			makeBall.transform.localPosition = ballPos.transform.localPosition;
			makeBall.GetComponent<BallScript>().setVelocity(shotAngle);
			ballList.Add(makeBall.GetComponent<BallScript>());
			ballCountTxt.text = "x"+(curBallCount-(i+1)).ToString ();
			if(Vars.power == 2){
				makeBall.GetComponent<UISprite>().color = Color.red;
			}else{
				makeBall.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
			}
			firedBallCount++;
			
			yield return new WaitForSeconds(Vars.timeStep); //루프 정지
			
		}
		// Parks the launcher off-screen until resetShot moves it to the first landed ball.
		ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000);
		shotRoutine = null;
		makeBall = null;
	}
	
	
	/// <summary>
	/// Runs once every fired ball is back. Rows are scanned bottom-up so a lower brick moves out
	/// before the one above is checked.
	/// </summary>
	void resetShot() {
		btnHide(callBallBtn);
		CancelInvoke();
		resetBallCount.enabled = false;
		ballPos.transform.localPosition = new Vector2(firstBall.transform.localPosition.x, -496);
		ballCountTxt.text = "x"+curBallCount.ToString ();
		bool isDanger = false;
		danger.SetActive(false);
		firstBall.SendMessage("remove");
		if(isClear){
			gameWin();
		}else{
			for(int z=0;z<gridX;z++){
				for(int i=13;i>=0;i--){
					if(Vars.bricksArr[z,i] != null){
						// Types 22 and 26 get setOpen every turn, whether or not they move.
						if(Vars.bricksArr[z,i].type == 22 || Vars.bricksArr[z,i].type == 26){
							Vars.bricksArr[z,i].setOpen();
						}
						// Used items are destroyed only here, at turn end.
						if(Vars.bricksArr[z,i].isUsed){
							removeItem(Vars.bricksArr[z,i].gameObject);
							Vars.bricksArr[z,i] = null;
						}else{
							if(Vars.bricksArr[z,i+1] == null){
								// Types 24-26 never descend.
								if(Vars.bricksArr[z,i].type == 24 || Vars.bricksArr[z,i].type == 25 || Vars.bricksArr[z,i].type == 26){
									
								}else{
									// A brick leaving row 10 lands on row 11, one step before the
									// losing row 12, so the warning shows.
									if(Vars.bricksArr[z,i].y == 10){
										isDanger = true;
									}
									Vars.bricksArr[z,i].move();
									Vars.bricksArr[z,i+1] = Vars.bricksArr[z,i];
									Vars.bricksArr[z,i+1].y += 1;
									Vars.bricksArr[z,i] = null;
									
									if(Vars.bricksArr[z,i+1].y == 12){
										gameLose();
									}
								}
							}
						}
					}
				}
			}
		}
		
		if(isDanger){
			danger.SetActive(true);
		}
		
		for(int i=0;i<addBallList.Count;i++){
			if(!isClear){
				addBallList[i].SendMessage("getMove", ballPos.transform.localPosition);
			}
		}
		
		// Invoke counts scaled time, so multiplying by timeScale keeps the wait at 0.5 real
		// seconds. At timeScale 2 it waits 1.0 scaled seconds.
		Invoke ("moveBricks", 0.5f*Time.timeScale);
		
		System.GC.Collect ();
	}
	
	void moveBricks(){
		isShot = false;
		if(startLine > 0){
			startLine--;
			makeMoreBlock ();
		}else{
			checkColor();
		}
	}
	
	/// <summary>
	/// The first ball to land becomes the gathering point and shows the count. Later balls move to
	/// it.
	/// </summary>
	public void removeBall(GameObject ballObj){
		removeBallCount++;
		ballList.Remove(ballObj.GetComponent<BallScript>());
		if(firstBall == null){
			resetBallCount.enabled = true;
			resetBallCount.transform.localPosition = new Vector3(ballObj.transform.localPosition.x, resetBallCount.transform.localPosition.y, 0);
			firstBall = ballObj;
		}else{
			ballObj.GetComponent<BallScript>().move(firstBall.transform.localPosition);
		}
		resetBallCount.text = "x"+removeBallCount;
		// Both checks are needed, because balls can land before the volley finishes firing.
		if(removeBallCount == firedBallCount && shotRoutine == null){
			// Keeps only one resetShot pending.
			CancelInvoke();
			Invoke ("resetShot", 0.3f*Time.timeScale);
		}
	}
	
	/// <summary>
	/// Places the ball at the gathering point, or at the launcher if none exists yet, then counts
	/// it as landed.
	/// </summary>
	public void inHole(GameObject ballObj){
		if(firstBall == null){
			ballObj.transform.localPosition = ballPos.transform.localPosition;
		}else{
			ballObj.transform.localPosition = firstBall.transform.localPosition;
		}
		removeBall(ballObj);
	}
	
	
	
	/// <summary>
	/// The null check makes a second call for the same cell a no-op, so each brick counts once.
	/// Each counted removal sends the new total to the peer.
	/// </summary>
	public void removeBrick(GameObject obj) {
		BRICK brick = obj.GetComponent<BRICK>();
		
		if(Vars.bricksArr[brick.x, brick.y] != null){
			Vars.bricksArr[brick.x, brick.y] = null;
			totalRemoveBlockCount++;
			GameObject go = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
			go.transform.localPosition = obj.transform.localPosition;
			brickArr.Remove(obj);
			Destroy (obj);
			// Clearing only sets a flag. The win is applied in resetShot after the balls return.
			if(totalRemoveBlockCount == totalBlockCount){
				isClear = true;
			}
			info_me2.transform.Find("count").GetComponent<UILabel>().text = totalRemoveBlockCount+"/"+totalBlockCount;
			sendMessage("REMOVE$"+totalRemoveBlockCount);
		}
	}
	
	/// <summary>
	/// Drops counts that fail to parse, are negative, or exceed this side's total.
	/// </summary>
	void receiveRemoveBlock(string str){
		int count;
		if(!int.TryParse(str, out count) || count < 0 || count > totalBlockCount){
			return;
		}
		totalYouRemoveBlockCount = count;
		info_you2.transform.Find("count").GetComponent<UILabel>().text = totalYouRemoveBlockCount+"/"+totalBlockCount;
	}
	
	public void removeItem(GameObject obj) {
		Destroy (obj);
	}
	
	/// <summary>
	/// Recalls balls only during a turn. The first use per match is free. Later uses deduct 100
	/// coins when the balance allows, and the button is disabled once the balance is below 100.
	/// </summary>
	public void callBall(){
		if(!isShot){
			return;
		}
		
		if(callBallFree > 0){
			callBallFree = 0;
			callballPriceTxt.text = "100";
			callballPriceTxt.transform.localPosition = new Vector3(20, -60, 0);
			callballPriceImg.enabled = true;
			if(Vars.coin < 100){
				callBallBtn.GetComponent<BoxCollider>().enabled = false;
				callBallBtn.GetComponent<UISprite>().alpha = 0.6f;
			}
			
			SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM", "MULTI", "CALL BALL FREE", 1);
		}else{
			if(Vars.coin >= 100){
				Vars.coin -= 100;
				PlayerPrefs.SetInt("coin", Vars.coin);
				if(Vars.coin < 100){
					callBallBtn.GetComponent<BoxCollider>().enabled = false;
					callBallBtn.GetComponent<UISprite>().alpha = 0.6f;
				}
				SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM", "MULTI" , "CALL BALL", 1);
				
				Singleton<LoadVars>.Instance.useCoin();
			}
		}
		
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1);
		// Stopping the volley keeps unlaunched balls from firing and clears shotRoutine, so
		// removeBall can end the turn.
		if(shotRoutine != null){
			StopCoroutine(shotRoutine);
			shotRoutine = null;
		}
		for(int i=0;i<ballList.Count;i++){
			// Before any ball has landed, balls head to the launcher's x on the base line y -496.
			if(firstBall != null){
				ballList[i].callHome(firstBall.transform.localPosition);
			}else{
				ballList[i].callHome(new Vector3(ballPos.transform.localPosition.x, -496,0));
			}
		}
		
		//Hide over
		callBallBtn.transform.localPosition = new Vector3(0, -876, 0);
	}
	
	public void addBall(GameObject obj){
		GameObject go = NGUITools.AddChild(gamePanel, addBallPrefab);
		go.transform.localPosition = obj.transform.localPosition;
		addBallList.Add(go);
	}
	
	/// <summary>
	/// Takes effect on the next volley, because shot copies curBallCount when it starts.
	/// </summary>
	public void ballAdd(){
		curBallCount++;
		ballCountTxt.text = "x"+curBallCount.ToString ();
	}
	
	/// <summary>
	/// Hits every brick in row y for 1.
	/// </summary>
	public void Lazer_V(int y){
		for(int i=0;i<gridX;i++){
			if(Vars.bricksArr[i,y] != null){
				Vars.bricksArr[i,y].remove(1);
			}
		}
	}
	
	/// <summary>
	/// Hits every brick in column x for 1.
	/// </summary>
	public void Lazer_H(int x){
		for(int i=0;i<gridY;i++){
			if(Vars.bricksArr[x,i] != null){
				Vars.bricksArr[x,i].remove(1);
			}
		}
	}
	
	/// <summary>
	/// Hits occupied neighbours of (x,y) for 1, with branches for columns 0 and 10 and row 0.
	/// Unity's bool test on BRICK also skips destroyed bricks.
	/// </summary>
	public void bomb(int x, int y){
		List<BRICK> bricks = new List<BRICK>();
		//pop bricks list start
		
		if(x == 0){
			if(y == 0){
				if(Vars.bricksArr[x,y+1]){
					bricks.Add(Vars.bricksArr[x,y+1]);
				}if(Vars.bricksArr[x+1,y]){
					bricks.Add(Vars.bricksArr[x+1,y]);
				}if(Vars.bricksArr[x+1,y+1]){
					bricks.Add(Vars.bricksArr[x+1,y+1]);
				}
			}else{
				if(Vars.bricksArr[x,y-1]){
					bricks.Add(Vars.bricksArr[x,y-1]);
				}if(Vars.bricksArr[x,y+1]){
					bricks.Add(Vars.bricksArr[x,y+1]);
				}if(Vars.bricksArr[x+1,y-1]){
					bricks.Add(Vars.bricksArr[x+1,y-1]);
				}if(Vars.bricksArr[x+1,y]){
					bricks.Add(Vars.bricksArr[x+1,y]);
				}if(Vars.bricksArr[x+1,y+1]){
					bricks.Add(Vars.bricksArr[x+1,y+1]);
				}
			}
		}else if(x == 10){
			if(y == 0){
				if(Vars.bricksArr[x,y+1]){
					bricks.Add(Vars.bricksArr[x,y+1]);
				}if(Vars.bricksArr[x-1,y]){
					bricks.Add(Vars.bricksArr[x-1,y]);
				}if(Vars.bricksArr[x-1,y+1]){
					bricks.Add(Vars.bricksArr[x-1,y+1]);
				}
			}else{
				if(Vars.bricksArr[x,y-1]){
					bricks.Add(Vars.bricksArr[x,y-1]);
				}if(Vars.bricksArr[x,y+1]){
					bricks.Add(Vars.bricksArr[x,y+1]);
				}if(Vars.bricksArr[x-1,y-1]){
					bricks.Add(Vars.bricksArr[x-1,y-1]);
				}if(Vars.bricksArr[x-1,y]){
					bricks.Add(Vars.bricksArr[x-1,y]);
				}if(Vars.bricksArr[x-1,y+1]){
					bricks.Add(Vars.bricksArr[x-1,y+1]);
				}
			}
		}else if(y == 0){
			if(Vars.bricksArr[x-1,y]){
				bricks.Add(Vars.bricksArr[x-1,y]);
			}if(Vars.bricksArr[x-1,y+1]){
				bricks.Add(Vars.bricksArr[x-1,y+1]);
			}if(Vars.bricksArr[x,y]){
				bricks.Add(Vars.bricksArr[x,y]);
			}if(Vars.bricksArr[x,y+1]){
				bricks.Add(Vars.bricksArr[x,y+1]);
			}if(Vars.bricksArr[x+1,y]){
				bricks.Add(Vars.bricksArr[x+1,y]);
			}if(Vars.bricksArr[x+1,y+1]){
				bricks.Add(Vars.bricksArr[x+1,y+1]);
			}
		}else{
			if(Vars.bricksArr[x-1,y-1]){
				bricks.Add(Vars.bricksArr[x-1,y-1]);
			}if(Vars.bricksArr[x-1,y]){
				bricks.Add(Vars.bricksArr[x-1,y]);
			}if(Vars.bricksArr[x-1,y+1]){
				bricks.Add(Vars.bricksArr[x-1,y+1]);
			}if(Vars.bricksArr[x,y-1]){
				bricks.Add(Vars.bricksArr[x,y-1]);
			}if(Vars.bricksArr[x,y]){
				bricks.Add(Vars.bricksArr[x,y]);
			}if(Vars.bricksArr[x,y+1]){
				bricks.Add(Vars.bricksArr[x,y+1]);
			}if(Vars.bricksArr[x+1,y-1]){
				bricks.Add(Vars.bricksArr[x+1,y-1]);
			}if(Vars.bricksArr[x+1,y]){
				bricks.Add(Vars.bricksArr[x+1,y]);
			}if(Vars.bricksArr[x+1,y+1]){
				bricks.Add(Vars.bricksArr[x+1,y+1]);
			}
		}
		
		
		// remove bricks
		for (int i = 0; i < bricks.Count; i++) { 
			// Cells are collected before any hit, so removals during this loop cannot change which
			// cells are hit.
			bricks[i].remove(1);
		}
		
	}
	
	
	
		/// <summary>
		/// Replaces any running tween so two tweens never drive the position. Slides down 316 from
		/// the current spot.
		/// </summary>
		void btnHide(GameObject btn){
			if(btn.GetComponent<TweenPosition>()){
				Destroy (btn.GetComponent<TweenPosition>());
			}
			TweenPosition tweenPosition=btn.AddComponent<TweenPosition>();
			tweenPosition.from = btn.transform.localPosition;
			tweenPosition.to = btn.transform.localPosition + new Vector3(0, -316, 0);
			tweenPosition.duration = 0.3f;
			tweenPosition.enabled = true;
		}
		
		/// <summary>
		/// Starts at y -876 and slides up 316 to y -560.
		/// </summary>
		void btnShow(GameObject btn){
			btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -876, 0);
			if(btn.GetComponent<TweenPosition>()){
				Destroy (btn.GetComponent<TweenPosition>());
			}
			TweenPosition tweenPosition=btn.AddComponent<TweenPosition>();
			tweenPosition.from = btn.transform.localPosition;
			tweenPosition.to = btn.transform.localPosition + new Vector3(0, 316, 0);
			tweenPosition.duration = 0.3f;
			tweenPosition.enabled = true;
		}
	
	#region game
	
	/// <summary>
	/// Tells the peer first. The peer treats END$LOSE as its own win.
	/// </summary>
	void gameLose(){
		sendMessage("END$LOSE");
		gameOver();
	}
	
	/// <summary>
	/// The gameEnd guard lets local and peer end events apply only once.
	/// </summary>
	void gameOver(){
		if(gameEnd){
			return;
		}
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_win"), 1);
		Time.timeScale = 1;
		gameEnd = true;
		
		
		
		
			gameResultTxt.text = "RESULT";
			gameResultTxt.enabled = false;
			winLoseTxt.text = "LOSE";
			resultTxtImg.spriteName = "lose";
			
			string lang = NativeManager.Instance.countryCode.ToLower();
			if(lang.Contains("kr")){
				resultTxtImg.spriteName = resultTxtImg.spriteName+"_"+lang;
				resultTxtImg.MakePixelPerfect();
			}else if(lang.Contains("jp")){
				resultTxtImg.spriteName = resultTxtImg.spriteName+"_"+lang;
				resultTxtImg.MakePixelPerfect();
			}
		
		
		
		
		
		Invoke ("showResultPanel",0.5f);
		
		// Clearing both numbers makes the next match pick fresh ones and wait for new peer info.
		myNum = 0;
		youNum = 0;
	}
	
	void gameWin(){
		sendMessage("END$WIN");
		stageClear();
	}
	
	/// <summary>
	/// Only a win raises and saves multiPoint.
	/// </summary>
	void stageClear(){
		if(gameEnd){
			return;
		}
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_win"), 1);
			gameResultTxt.text = "RESULT";
			gameResultTxt.enabled = false;
			winLoseTxt.text = "WIN";
			resultTxtImg.spriteName = "win";
			
			string lang = NativeManager.Instance.countryCode.ToLower();
			if(lang.Contains("kr")){
				resultTxtImg.spriteName = resultTxtImg.spriteName+"_"+lang;
				resultTxtImg.MakePixelPerfect();
			}else if(lang.Contains("jp")){
				resultTxtImg.spriteName = resultTxtImg.spriteName+"_"+lang;
				resultTxtImg.MakePixelPerfect();
			}
		
		gameEnd = true;
		ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000);
		// isShot set true blocks further shots after the match ends.
		isShot = true;
		showResultPanel ();
		
		Vars.multiPoint++;
		PlayerPrefs.SetInt ("multiPoint", Vars.multiPoint);
		
		myNum = 0;
		youNum = 0;
	}
	
	void showResultPanel(){
		resultPanel.SetActive(true);
	}
	
	/// <summary>
	/// The payload is the peer's own outcome, so it is inverted: their WIN is this side's loss.
	/// </summary>
	void receiveGameEnd(string result){
		
		Vars.pause = true;
		
		if(result.Contains("WIN")){
			gameOver();
		}else if(result.Contains("LOSE")){
			stageClear();
		}
		
	}
	
	void drawGame(){
		if(gameEnd){
			return;
		}
		
		Vars.pause = true;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_win"), 1);
			gameResultTxt.text = "RESULT";
			gameResultTxt.enabled = false;
			winLoseTxt.text = "DRAW";
			resultTxtImg.spriteName = "draw";
			
			string lang = NativeManager.Instance.countryCode.ToLower();
			if(lang.Contains("kr")){
				resultTxtImg.spriteName = resultTxtImg.spriteName+"_"+lang;
				resultTxtImg.MakePixelPerfect();
			}else if(lang.Contains("jp")){
				resultTxtImg.spriteName = resultTxtImg.spriteName+"_"+lang;
				resultTxtImg.MakePixelPerfect();
			}
		
		gameEnd = true;
		ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000);
		isShot = true;
		showResultPanel ();
		
		myNum = 0;
		youNum = 0;
	}
	
	
	/// <summary>
	/// At 0 the higher removed count wins and equal counts draw. Each end path sets gameEnd, so
	/// Update stops calling this.
	/// </summary>
	void timeCheck(){
		gameTime -= Time.deltaTime;
		timeGauge.fillAmount = gameTime/120f;
		if(gameTime <= 0){
			Vars.pause = true;
			if(totalRemoveBlockCount > totalYouRemoveBlockCount){
				stageClear();
			}else if(totalRemoveBlockCount < totalYouRemoveBlockCount){
				gameOver();
			}else{
				drawGame();
			}
		}
	}
	
	/// <summary>
	/// A rematch needs both sides. Whichever of replay and receiveReplay runs second clears the
	/// board and restarts the info exchange.
	/// </summary>
	void replay(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1);
		replayBtn.GetComponent<BoxCollider>().enabled = false;
		replayBtn.GetComponent<UISprite>().alpha = 0.5f;
		
		sendMessage("REPLAY$1");
		
		isSendReceive = true;
		if(isReplayReceive){
			foreach (Transform t in gamePanel.transform) {
				Destroy(t.gameObject);
			}
			resultPanel.SetActive(false);
			connectPanel.SetActive(true);
			Invoke ("sendMyInfo", 1f);
		}
		
	}
	
	void receiveReplay(){
		replayImg.enabled = true;
		
		isReplayReceive = true;
		if(isSendReceive){
			foreach (Transform t in gamePanel.transform) {
				Destroy(t.gameObject);
			}
			resultPanel.SetActive(false);
			connectPanel.SetActive(true);
			Invoke ("sendMyInfo", 1f);
		}
	}
	
	/// <summary>
	/// A peer leaving mid-match counts as a win here. Replay is disabled.
	/// </summary>
	void peerLeft(){ //end
		Vars.pause = true;
		replayBtn.GetComponent<BoxCollider>().enabled = false;
		replayBtn.GetComponent<UISprite>().alpha = 0.5f;
		stageClear ();
		gameResultTxt.text = "PEER LEFT";
		gameResultTxt.enabled = true;
	}
	
	void peersDisconnected(){ //end
		Vars.pause = true;
		replayBtn.GetComponent<BoxCollider>().enabled = false;
		replayBtn.GetComponent<UISprite>().alpha = 0.5f;
		stageClear ();
		gameResultTxt.text = "PEER LEFT";
		gameResultTxt.enabled = true;
	}	
	#endregion
	
	#region pause
	
	void pauseGame(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1);
		Invoke ("pause", 0.1f*Time.timeScale);
	}
	
	void resumeGame(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1);
		Invoke ("resume", 0.1f*Time.timeScale);
	}
	
	void goHome(){
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1);
		Invoke ("home", 0.1f*Time.timeScale);
	}
	
	/// <summary>
	/// shot waits on isPause, so pausing also holds a volley in progress.
	/// </summary>
	void pause(){
		
		Singleton<AdMobManager>.Instance.bannerShow_2();
		
		Vars.pause = true;
		isPause = true;
		pausePanel.SetActive(true);
	}
	
	void resume(){
		Singleton<AdMobManager>.Instance.bannerShow_1();
		Vars.pause = false;
		isPause = false;
		pausePanel.SetActive(false);
	}
	
	void home(){
		GooglePlayRTM.Instance.LeaveRoom();
		
		Singleton<AdMobManager>.Instance.ShowInterstitialAd();
		SceneManager.LoadScene("TITLE");
	}
	#endregion
	
	#region google play realtime
	
	/// <summary>
	/// These events are static, so OnDestroy removes the same handlers to stop calls into a
	/// destroyed manager.
	/// </summary>
	void setRTM(){
		GooglePlayRTM.ActionLeftRoom += OnRoomLeft;
		GooglePlayRTM.ActionRoomCreated += OnRoomCreated;
		GooglePlayRTM.ActionDataRecieved += OnGCDataReceived;
		GooglePlayRTM.ActionRoomUpdated += OnRoomUpdate;
		
		GooglePlayRTM.ActionPeerLeft += OnPeerLeft;
		GooglePlayRTM.ActionPeersDisconnected += OnPeersDisconnected;
	}
	
	
	
	void OnDestroy() {
		
		GooglePlayRTM.ActionLeftRoom -= OnRoomLeft;
		GooglePlayRTM.ActionRoomCreated -= OnRoomCreated;
		GooglePlayRTM.ActionDataRecieved -= OnGCDataReceived;
		GooglePlayRTM.ActionRoomUpdated -= OnRoomUpdate;
		
		GooglePlayRTM.ActionPeerLeft -= OnPeerLeft;
		GooglePlayRTM.ActionPeersDisconnected -= OnPeersDisconnected;
	}
	
	#region GP_RTM_Actions
	private void OnRoomLeft(GP_RTM_Result package) {
		
	}
	
	private void OnRoomCreated(GP_GamesStatusCodes code) {
		
	}			
	
	/**								PEER 							**/
	void OnPeerLeft(string[] ids){
		// Only an active room turns a departure into a result.
		if(GooglePlayRTM.Instance.currentRoom.status == GP_RTM_RoomStatus.ACTIVE){
			peerLeft();
		}else{
			//wait room 상대방이 나갔어도 나는 연결된다.
		}
	}
	
	void OnPeersDisconnected(string[] id){
		if(GooglePlayRTM.Instance.currentRoom.status == GP_RTM_RoomStatus.ACTIVE){
			peersDisconnected();
		}else{
			//wait room
		}
	}
	/**								PEER 									**/
	
	private void OnRoomUpdate(GP_RTM_Room room) {
		
		
		// isActive makes the switch to ACTIVE send info once. Any other status resets it so a
		// later activation sends again.
		if(room.status == GP_RTM_RoomStatus.ACTIVE){
			if(isActive){
				return;
			}
			sendMyInfo();
			isFindMatch = false;
			isActive = true;
		}else{
			
			if(room.status == GP_RTM_RoomStatus.BROADCASTING_INVINATION){
				isFindMatch = true;
			}
			
			isActive = false;
			if(room.status == GP_RTM_RoomStatus.DELETED){
				//room delete
			}
		}
	}
	#endregion
	
	#region send and receive
	public void sendMessage(string str){
		SendData(str);
	}
	
	/// <summary>
	/// Every message is UTF-8 text TAG$payload, sent reliably to all peers.
	/// </summary>
	void SendData(string str) {
		UTF8Encoding encoding = new UTF8Encoding ();
		byte[] dataArray = encoding.GetBytes (str);
		GooglePlayRTM.Instance.SendDataToAll(dataArray, GP_RTM_PackageType.RELIABLE);
	}
	
	
	private void OnGCDataReceived(GP_RTM_Network_Package package) {
		
		UTF8Encoding encoding = new UTF8Encoding ();
		string str = encoding.GetString(package.buffer);
		
		
		// Data arriving outside an active room is dropped.
		if(GooglePlayRTM.Instance.currentRoom.status != GP_RTM_RoomStatus.ACTIVE){
			return;
		}
		
		// Tags are matched by Contains in this order, so USER is tried before REMOVE, END and
		// REPLAY.
		if(str.Contains("USER")){
			string[] arr = str.Split('$');
			if(arr.Length > 1){
				setYouInfo(arr[1]);
			}
		} else if(str.Contains("REMOVE")){ //서버에서 메시지 받기
			string[] arr = str.Split('$');
			if(arr.Length > 1){
				receiveRemoveBlock(arr[1]);
			}
		}else if(str.Contains("END")){
			string[] arr = str.Split('$');
			if(arr.Length > 1){
				receiveGameEnd(arr[1]);
			}
		}else if(str.Contains("REPLAY")){
			receiveReplay();
		}
	}
	#endregion
	#endregion
	
	
	/// <summary>
	/// Country codes containing kr or jp switch the title and localImgs to the _kr or _jp sprites,
	/// enlarging the first three to 1.2. Otherwise the title image stays hidden.
	/// </summary>
	void setLocal(){
		titleImg.enabled = false;
		string lang = NativeManager.Instance.countryCode.ToLower();
		if(lang.Contains("kr")){
			titleImg.spriteName = titleImg.spriteName+"_"+lang;
			titleImg.MakePixelPerfect();
			titleImg.enabled = true;
			
			for(int i=0;i<localImgs.Length;i++){
				localImgs[i].spriteName = localImgs[i].spriteName+"_"+lang;
				localImgs[i].MakePixelPerfect();
				
				if(i<3){
					localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1);
				}
				
			}
			Debug.Log ("SET KR");
		}else if(lang.Contains("jp")){
			titleImg.spriteName = titleImg.spriteName+"_"+lang;
			titleImg.MakePixelPerfect();
			titleImg.enabled = true;
			
			for(int i=0;i<localImgs.Length;i++){
				localImgs[i].spriteName = localImgs[i].spriteName+"_"+lang;
				localImgs[i].MakePixelPerfect();
				
				if(i<3){
					localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1);
				}
				
			}
			Debug.Log ("SET JP");
		}
	}
}
