/*
 * Runs a single-shot brick-breaking round: a random level layout is loaded, its bricks are placed
 * into the shared grid Vars.bricksArr and the local list brickArr, and pointer input aims a guide
 * line from the ball launcher. Releasing the pointer starts a coroutine that fires the whole ball
 * stock one ball at a time, and ball and brick objects report back through removeBall, inHole,
 * removeBrick and the item-effect methods. When every fired ball has come back, the round ends and
 * the best score is saved. Before the shot, the player may use three items, paid from stock or 100
 * coins, or else the in-app shop opens. The flags gameEnd, isShop, isPuchase and isPause decide
 * which input Update still handles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SA.Common.Pattern;

public class OneShotManager : MonoBehaviour {
    /// <summary>
    /// When nonzero, this value replaces the aimed angle in touchMove, so every shot goes at this
    /// fixed angle whatever the pointer position.
    /// </summary>
    public float aaa;

    /// <summary>
    /// Bricks that can be damaged and recoloured; makeStage leaves item-type bricks (types 11–15
    /// and 25) out of it, so hpDown, checkColor's recolouring and changeDay skip them.
    /// </summary>
    List<GameObject> brickArr = new List<GameObject>();
    public GameObject gamePanel;
    public GameObject framePanel;
    public GameObject uipanel;
    public GameObject ballPrefab;

    public GameObject speedUp;

    public GameObject resultPanel;

    public GameObject pausePanel;
    public GameObject shopPanel;    //판매중 패널

    public GameObject bg;

    /// <summary>
    /// Grid size in cells, 11 columns by 14 rows, used to size Vars.bricksArr; the bomb method
    /// treats column 10 as the right edge.
    /// </summary>
    int gridX = 11;
    int gridY = 14;

    public GameObject brick_rect;
    public GameObject brick_tri_1;
    public GameObject brick_tri_2;
    public GameObject brick_tri_3;
    public GameObject brick_tri_4;
    public GameObject brick_item;
    public GameObject brick_obj;

    /// <summary>
    /// Local position of cell (0,0); cells are 65 units apart, so column 10 sits at x = -325 + 650
    /// = 325 and rows go downward from y = 310.
    /// </summary>
    float startX = -325;
    float startY = 310;

    public GameObject scoreEff;
    public GameObject addBallPrefab;
    int score;
    int combo;
    public UILabel ballCountTxt,scoreTxt;
    public UILabel resetBallCount;
    

    public GameObject[] popEffect;

    Vector2 touchPos = new Vector2(0, 0);
    /// <summary>
    /// Balls left to fire; makeStage overwrites this with 100, add30 raises it by 30 and ballAdd by
    /// 1.
    /// </summary>
    int curBallCount = 50;

    public GameObject item_hpDown;
    public GameObject item_addBall;
    public GameObject item_powerUp;

    public GameObject callBallBtn;

    int mapNum;

    /// <summary>
    /// Scratch references reused for each brick that makeStage creates.
    /// </summary>
    GameObject makeBrick;
    BRICK _makeBrick;
    int startLine;
    int makeType,makeHp;

    public GameObject point;
    public GameObject ballPos;

    public GuideLine guide;
    float shotAngle;
    int shotTime;

    float px, py;

    /// <summary>
    /// True from the release that starts firing; it blocks aiming, a second shot and every item
    /// button.
    /// </summary>
    bool isShot;
    Coroutine shotRoutine;
    /// <summary>
    /// shotBallCount is how many balls the coroutine plans to fire; firedBallCount is how many have
    /// actually left, which stays lower if callBall stops firing early and is the count removeBall
    /// waits for.
    /// </summary>
    int shotBallCount,firedBallCount;
    GameObject makeBall;
    List<BallScript> ballList = new List<BallScript>();

    int speedUpTime;
    List<GameObject> addBallList = new List<GameObject>();
    int removeBallCount;

    /// <summary>
    /// First ball to come back during this shot; later returning balls are sent to its position.
    /// </summary>
    GameObject firstBall;

    BRICK makeRemoveBrick;

    GameObject scoreObj,breakimg;
    public UITexture itemEffect;

    bool isPowerUp,isAdd30;
    public UILabel bestTxt,curTxt;
    bool gameEnd;
    bool isPause;
    public UISprite dayImg;

    List<BRICK> bombArr = new List<BRICK>();

    /// <summary>
    /// isPuchase is set while a store purchase is pending and cleared by closeResult; it blocks all
    /// Update input, including Escape.
    /// </summary>
    bool isShop,isPuchase;
    public GameObject coinPanel, packPanel, shopResultPanel;
    public UISprite coinBtn, packBtn;

    public UILabel resultTxt,shopCoinTxt;
    /// <summary>
    /// Product number taken from the pressed buy button's name, read by puchaseComplete to choose
    /// the reward.
    /// </summary>
    int buyIdx;

    /// <summary>
    /// Shop tab, 1 for the coin list (products 1–6) and 2 for the pack list (products 7–8).
    /// </summary>
    int shopType = 1;

    public UISprite titleImg, shopResultImg;
    public UISprite[] localImgs;

    /// <summary>
    /// Registers this component as the active mode manager and clears the other manager references
    /// in Vars, so code that goes through Vars reaches only this mode.
    /// </summary>
    void Awake() {
        // A zero screen width means the shared settings are not loaded yet, so LoadVars
        // initialises them before they are used for scaling below.
        if (Vars.screenWid == 0){
			Singleton<LoadVars>.Instance.Init();
		}
        
        Application.targetFrameRate = 60;
        Vars.gameManager = null;
        Vars.oneShotManager = GetComponent<OneShotManager>();
        Vars.classicManager = null;
        Vars.multiManager = null;

        
        bg.transform.localScale = new Vector3(Vars.screenWid, 1, 1);

        // A width factor above 1 stretches the panels only horizontally; otherwise they are shrunk
        // evenly on both axes so the layout keeps its proportions.
        if (Vars.screenWid > 1)
        {
            gamePanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
            framePanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
            uipanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
        }
        else
        {
            gamePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
            framePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
            uipanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
        }
        

        AndroidGoogleAnalytics.Instance.SendView("ONE SHOT");
    }

    
    /// <summary>
    /// The object pool must exist before the first shot pops balls from it; loadStage then picks a
    /// random layout.
    /// </summary>
    void Start() {
        Singleton<ObjectPool>.Instance.init();
        setDay();
        loadStage();
        setItem();
        
        setLocal();
    }


    void loadStage() {
        // Random.Range with int bounds excludes the upper one, so the map number is 1001 to 1007.
        mapNum = 1000 + Random.Range(1, 8);
        Singleton<Levels>.Instance.Load(mapNum);
    }

    /// <summary>
    /// Resets panels, flags, score, item state and button positions for a new round, stops any
    /// firing coroutine and rebuilds the bricks through makeStage. Item buttons are placed at y
    /// -576 (visible) and the call button at y -876 (hidden), the two positions btnHide and btnShow
    /// move between.
    /// </summary>
    void gameInit() {
        resultPanel.SetActive(false);
        pausePanel.SetActive(false);
        shopPanel.SetActive(false);
        isPause = false;
        Vars.pause = false;
        if (shotRoutine!=null) {
            StopCoroutine(shotRoutine);
        }
        ballPos.transform.localPosition = new Vector2(0, -496);
        firstBall = null;
        gameEnd = false;
        isShot = false;
        guide.checkHide();
        combo = 0;
        score = 0;
        scoreTxt.text = score.ToString();
        makeStage();
        
        Vars.power = 1;
        isPowerUp = false;
        isAdd30 = false;
        item_powerUp.GetComponent<UISprite>().alpha = 1f;
        ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        item_addBall.GetComponent<UISprite>().alpha = 1f;

        item_powerUp.transform.localPosition = new Vector3(200, -576, 0);
        item_hpDown.transform.localPosition = new Vector3(-200, -576, 0);
        item_addBall.transform.localPosition = new Vector3(0, -576, 0);
        callBallBtn.transform.localPosition = new Vector3(0, -876, 0);
    }

    /// <summary>
    /// CancelInvoke drops any pending showSpeedUp or result call from a previous round, and the
    /// time scale returns to the start value.
    /// </summary>
    void makeStage() {
        CancelInvoke();
        
        resetBallCount.enabled = false;
        Time.timeScale = Vars.startTimeScale;
        curBallCount = 100;
        brickArr = new List<GameObject>();
        Vars.bricksArr = new BRICK[gridX, gridY];
        for (int a = 0; a < gridX; a++) {
            for (int b = 0; b < gridY; b++) {
                Vars.bricksArr[a, b] = null;
            }
        }
        // Every child of gamePanel is destroyed, which removes old bricks and any effects or
        // added-ball objects parented there.
        foreach (Transform g in gamePanel.transform) {
            Destroy(g.gameObject);
        }

        ballCountTxt.text = "x" + curBallCount.ToString();

        startLine = Singleton<Levels>.Instance.startLine;

        // Reads showLine rows of the level, starting at its startLine, into grid rows 0 and up, so
        // a level row startLine+b becomes grid row b.
        for (int i = 0; i < gridX; i++) {//cols
            for (int b = 0; b < Singleton<Levels>.Instance.showLine; b++) {
                if (Singleton<Levels>.Instance.cubes[i, startLine + b] > 0) {
                    // Each cell value packs type and hit points: 2015 gives type 2 (2015 / 1000)
                    // and hp 15 (2015 % 1000); a value of 0 leaves the cell empty.
                    makeType = Singleton<Levels>.Instance.cubes[i, startLine + b] / 1000;
                    makeHp = Singleton<Levels>.Instance.cubes[i, startLine + b] % 1000;

                    //makeType/1000 > 0 : 타입, makeType%1000 : 체력
                    if (makeType==1) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_rect);
                    } else if (makeType == 2) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_tri_1);
                    } else if (makeType == 3) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_tri_2);
                    } else if (makeType == 4) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_tri_3);
                    } else if (makeType == 5) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_tri_4);
                    } else if (makeType > 10 && makeType < 20) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_item);
                    } else if (makeType > 20 && makeType < 30) {
                        makeBrick = NGUITools.AddChild(gamePanel, brick_obj);
                    } 

                    // Example: column 3, row 2 goes to (-325 + 195, 310 - 130) = (-130, 180).
                    makeBrick.transform.localPosition = new Vector2(startX + (i * 65), startY - (b * 65));
                    makeBrick.name = "BRICK_" + i + "," + b;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(makeHp);
                    _makeBrick.setItem(makeType);
                    // The brick keeps its own grid coordinates so removeBrick and the item effects
                    // can clear or find its cell later.
                    _makeBrick.x=i;
                    _makeBrick.y=b;
                    Vars.bricksArr[i,b]= makeBrick.GetComponent<BRICK>();

                    if (makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 25) {

                    } else {
                        brickArr.Add(makeBrick);
                    }
                }
            }
        }

        // Colours depend on the hp range of all placed bricks, so this runs only after the whole
        // grid is filled.
        checkColor();

        System.GC.Collect();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameSet"), 1f);
    }

    /// <summary>
    /// Finds the lowest and highest hp in the grid, then rebuilds the colour scale and recolours
    /// every brick in brickArr. Zero in startNum or endNum means "not set yet", so the first brick
    /// seeds both values; with hp 3, 15 and 40 the range becomes 3 to 40.
    /// </summary>
    void checkColor(){
        ColorManager.startNum = 0;
        ColorManager.endNum = 0;
        ColorManager.makeColor();

        for (int a = 0; a < gridX; a++)
        {
            for (int b = 0; b < gridY; b++)
            {

                if (Vars.bricksArr[a, b]!=null)
                {
                    if (ColorManager.startNum == 0){
						ColorManager.startNum = Vars.bricksArr[a, b].hp;
					}
					else{
						if (ColorManager.startNum > Vars.bricksArr[a, b].hp){
							ColorManager.startNum = Vars.bricksArr[a, b].hp;
						}
					}

					if (ColorManager.endNum == 0){
						ColorManager.endNum = Vars.bricksArr[a, b].hp;
					}
					else{
						if (ColorManager.endNum < Vars.bricksArr[a, b].hp){
							ColorManager.endNum = Vars.bricksArr[a, b].hp;
						}
					}

                }
            }
        }

		ColorManager.makeColor();

		for (int i = 0; i < brickArr.Count; i++){
			brickArr[i].GetComponent<BRICK>().setColor();
		}
	}
    

    void Update() {


        // Pressing key 2 applies the same damage rule as hpDown to every occupied grid cell, item
        // bricks included, without spending an item or coins.
        if (Input.GetKeyDown(KeyCode.Alpha2)){
            for (int a = 0; a < gridX; a++)
            {
                for (int b = 0; b < gridY; b++)
                {

                    if (Vars.bricksArr[a, b] != null)
                    {
                        // Damage is a third of the hp with a floor of 3: hp 20 loses 6, hp 7 loses
                        // 2, raised to 3.
                        int dmg = Vars.bricksArr[a, b].hp / 3;
                        if (dmg<3){
                            dmg = 3;
                        }
                        Vars.bricksArr[a, b].hp -= dmg;
                        Vars.bricksArr[a, b].hpTxt.text = Vars.bricksArr[a, b].hp.ToString();
                        Vars.bricksArr[a, b].setColor();

                        if (Vars.bricksArr[a, b].hp <= 0){
                            removeBrick(Vars.bricksArr[a, b].gameObject);
                        }
                        
                    }
                    else
                    {

                    }
                }
            }
        }

               

        // Escape is handled before the gates below so it still works in the shop, on the result
        // screen and while paused. It closes the shop first, then goes home after the game ends,
        // otherwise it toggles pause; it is ignored during a purchase.
        if (Input.GetKeyDown(KeyCode.Escape)){
			if (isPuchase){
				return;
			}
			if (isShop){
				closeShop();
			}
			else if (gameEnd){
				home();
			}
			else if (isPause){
				resume();
			}
			else{
				pause();
			}
		}
		if (gameEnd){
			return;
		}
		if (isShop){
			return;
		}
		if (isPuchase){
			return;
		}
		if (isPause){
			return;
		}

        // On the release frame the aim is updated to the final pointer position before touchEnd
        // decides whether to fire.
        if (Input.GetMouseButtonUp(0)){
            touchPos.x = Input.mousePosition.x;
            touchPos.y = Input.mousePosition.y;
            touchMove(touchPos);
            touchEnd(touchPos);

        }
        if (Input.GetMouseButton(0)) {
            touchPos.x = Input.mousePosition.x;
            touchPos.y = Input.mousePosition.y;
            touchMove(touchPos);
        }

    }

    #region touchInputMethod
    /// <summary>
    /// Converts a screen position into the panel's 720×1280 local space centred on the screen; with
    /// a 1080-wide screen, x 810 becomes (810 - 540) × 720 / 1080 = 180. Aiming happens only before
    /// the shot and only while the point is above the launcher and below y 370.
    /// </summary>
    void touchMove(Vector2 pos) {
        if (Vars.screenWid > 1)
        {
            px = (pos.x - Screen.width / 2) * (720f / Screen.width);
        }
        else
        {
            // When the panels are shrunk evenly in Awake, the horizontal range is scaled by the
            // same factor so the point stays under the finger.
            px = (pos.x - Screen.width / 2) * (720f*Vars.screenWid) / Screen.width;
        }
        
        py = (pos.y - Screen.height / 2) * (1280f / Screen.height);
        point.transform.localPosition = new Vector2(px, py);
        if (!isShot) {
            if (point.transform.localPosition.y > ballPos.transform.localPosition.y) {
                if (point.transform.localPosition.y < 370) {
                    shotAngle = Mathf.Rad2Deg * Mathf.Atan2(py - ballPos.transform.localPosition.y,
                        px - ballPos.transform.localPosition.x);
                    // The angle is kept between 7 and 173 degrees, so a shot is never flatter than
                    // 7 degrees from horizontal.
                    shotAngle = Mathf.Clamp(shotAngle, 7f, 173f);
                    
                    if (aaa!=0)
                    {
                        shotAngle = aaa;
                    }
                    guide.checkShow();
                    guide.setAngle(shotAngle, ballPos.transform.localPosition.x);
                }
            }
        }
    }

    /// <summary>
    /// Fires only when the release point, which touchMove has just placed, lies inside the same
    /// aiming band; a release below the launcher or above y 370 does nothing.
    /// </summary>
    void touchEnd(Vector2 pos) {
        py = (pos.y - Screen.height / 2) * (1280f / Screen.height);
        if (point.transform.localPosition.y > ballPos.transform.localPosition.y) {
            if (point.transform.localPosition.y < 370) {
                shotBall();
            }
        }
    }

    /// <summary>
    /// isShot makes this run once per round, so repeated releases cannot start a second firing
    /// coroutine.
    /// </summary>
    void shotBall() {
        if (isShot) {
            return;
        }
        isShot = true;
        guide.checkHide();
        shotRoutine = StartCoroutine(shot());
    }

    /// <summary>
    /// Hides the item buttons, resets the per-shot counters, then fires one pooled ball every
    /// Vars.timeStep seconds at the stored angle. It waits while paused, shows the call button
    /// after the sixth ball, and moves the launcher off-screen once the last ball has been fired.
    /// </summary>
    IEnumerator shot() {

        btnHide(item_powerUp);
        btnHide(item_hpDown);
        btnHide(item_addBall);

        combo = 0;
        firedBallCount = 0;
        // The planned count is fixed when firing starts; ballAdd raises curBallCount afterwards
        // but does not add balls to this shot.
        shotBallCount = curBallCount;
        removeBallCount = 0;
        ballList = new List<BallScript>();
        addBallList = new List<GameObject>();


        firstBall = null;
        for (int i = 0; i < shotBallCount; i++) {
            
            while (isPause)
            {
                yield return new WaitForSeconds(0.01f);
            }

            makeBall = Singleton<ObjectPool>.Instance.popBall();
            makeBall.name = "BALL_" + i;
            makeBall.transform.localPosition = ballPos.transform.localPosition;
            makeBall.GetComponent<BallScript>().setVelocity(shotAngle);
            ballList.Add(makeBall.GetComponent<BallScript>());

            // The label counts down as balls leave: with 100 balls it shows x99 after the first
            // ball.
            ballCountTxt.text = "x" + (curBallCount - (i + 1)).ToString();

            // Power 2 is set by the powerUp item, and red balls mark it during the shot.
            if (Vars.power == 2){
                makeBall.GetComponent<UISprite>().color = Color.red;
            } else {
                makeBall.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
            }

            if (i == 5) {
                btnShow(callBallBtn);
            }

            firedBallCount++;
            yield return new WaitForSeconds(Vars.timeStep);
        }

        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000);
        speedUpTime = 0;

        
        // Invoke counts scaled time, so multiplying by the current time scale makes the delay
        // about 2 real seconds at any game speed.
        Invoke("showSpeedUp", 2f*Time.timeScale);
        // A null shotRoutine tells removeBall that no more balls will be fired, so the round may
        // end once the fired ones have returned.
        shotRoutine = null;
        makeBall = null;

    }

    /// <summary>
    /// Raises the game speed in two steps: the first call sets the first speed-up scale and
    /// schedules a second call about 4 real seconds later, which sets the second scale. Once
    /// speedUpTime is 2, further calls do nothing.
    /// </summary>
    void showSpeedUp() {
        if (speedUpTime == 2){
            return;
        }

        speedUp.GetComponent<UISprite>().enabled = true;
        speedUp.GetComponent<Animation>().Play("SpeedUp");
        speedUpTime++;
        if (speedUpTime == 1) {
            Time.timeScale = Vars.firstSpeedUpTimeScale;
            Invoke("showSpeedUp", 4f * Time.timeScale);
        } else if (speedUpTime == 2) {
            Time.timeScale = Vars.secondSpeedUTimeScale;
        }
    }

    /// <summary>
    /// Called for each ball that has finished. The first one sets firstBall and places the
    /// return-count label at its x position; every later ball is moved to firstBall. When the count
    /// of returned balls equals the count fired and firing is over, pending invokes are cancelled
    /// and the round ends.
    /// </summary>
    public void removeBall(GameObject ballObj) {
        removeBallCount++;
        ballList.Remove(ballObj.GetComponent<BallScript>());
        if (firstBall == null) {
            resetBallCount.enabled = true;
            resetBallCount.transform.localPosition = new Vector3(ballObj.transform.localPosition.x, resetBallCount.transform.localPosition.y, 0f);
            setBallPos(ballObj);
        } else {
            ballObj.GetComponent<BallScript>().move(firstBall.transform.localPosition);
        }

        resetBallCount.text = "x" + removeBallCount;

        if (removeBallCount == firedBallCount){
            if (shotRoutine==null) {
                CancelInvoke();
                gameOver();
            }            
        }

    }

    /// <summary>
    /// Places the ball at the launcher, or at the first returned ball if there is one, before
    /// counting it as returned.
    /// </summary>
    public void inHole(GameObject ballObj) {
        if (firstBall == null) {
            ballObj.transform.localPosition = ballPos.transform.localPosition;
        } else {
            ballObj.transform.localPosition = firstBall.transform.localPosition;
        }

        removeBall(ballObj);
    }

    void setBallPos(GameObject obj) {
        firstBall = obj;
    }

    /// <summary>
    /// Clears the brick's grid cell, plays the break effect, drops the brick from brickArr and
    /// destroys it. Destroy takes effect at the end of the frame, so obj's position can still be
    /// read afterwards. The combo grows by 10 per brick within a shot, so three breaks score 10 +
    /// 20 + 30 = 60.
    /// </summary>
    public void removeBrick(GameObject obj) {
        makeRemoveBrick = obj.GetComponent<BRICK>();

        Vars.bricksArr[makeRemoveBrick.x, makeRemoveBrick.y] = null;
        makeRemoveBrick = null;

        breakimg = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
        breakimg.transform.localPosition = obj.transform.localPosition;
        brickArr.Remove(obj);
        Destroy(obj);

        combo += 10;
        score += combo;

        scoreTxt.text = score.ToString();
        scoreObj = NGUITools.AddChild(gamePanel, scoreEff);
        scoreObj.transform.localPosition = obj.transform.localPosition;
        scoreObj.SendMessage("setScore", combo);

    }

    public void removeItem(GameObject obj) {
        Destroy(obj);
    }

    /// <summary>
    /// Works only during a shot: stops any further firing and sends every ball still in flight to
    /// the first returned ball, or to the launcher's x at y -496 if none has returned, since the
    /// launcher itself was moved to y 2000 after firing. firedBallCount keeps its value, so the
    /// round ends when the balls already fired are back.
    /// </summary>
    public void callBall() {
        if (!isShot) {
            return;
        } else {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_call"),1f);
        }
        if (shotRoutine!=null) {
            StopCoroutine(shotRoutine);
            shotRoutine = null;
        }
        for (int i = 0; i < ballList.Count; i++) {
            if (firstBall != null) {
                ballList[i].callHome(firstBall.transform.localPosition);
            } else {
                ballList[i].callHome(new Vector3(ballPos.transform.localPosition.x, -496f, 0f));
            }
                
        }
    }

    /// <summary>
    /// Creates a pickup object at obj's position on gamePanel and records it in addBallList for
    /// this shot.
    /// </summary>
    public void addBall(GameObject obj) {
        GameObject makeObj = NGUITools.AddChild(gamePanel, addBallPrefab);
        makeObj.transform.localPosition = obj.transform.localPosition;
        addBallList.Add(makeObj);
    }

    public void ballAdd() {
        curBallCount++;
        ballCountTxt.text = "x" + curBallCount.ToString();
    }

    #endregion

    #region itemFunc
    /// <summary>
    /// Calls remove(1) on every occupied cell of grid row y, across all 11 columns.
    /// </summary>
    public void Lazer_V(int y) {
        for (int a = 0; a < gridX; a++) {
            if (Vars.bricksArr[a,y]!=null){
                Vars.bricksArr[a,y].remove(1);
            }
        }
    }

    /// <summary>
    /// Calls remove(1) on every occupied cell of grid column x, across all 14 rows.
    /// </summary>
    public void Lazer_H(int x) {
        for (int a = 0; a < gridY; a++) {
            if (Vars.bricksArr[x,a]!=null){
                Vars.bricksArr[x,a].remove(1);
            }
        }
    }

    /// <summary>
    /// Collects the bricks around (x, y) into bombArr and then calls remove(1) on each. Collecting
    /// first means every target is taken from the grid as it was before any remove call. The corner
    /// branches list up to 3 cells, the left and right edge branches up to 5 neighbours, the
    /// top-row branch up to 6 cells including (x, y), and the interior branch up to 9 including (x,
    /// y).
    /// </summary>
    public void bomb(int x, int y) {
        bombArr.Clear();
        if (x == 0) {
            if (y == 0) {
                // Unity objects convert to bool, so each test skips cells that are null or hold a
                // destroyed brick.
                if (Vars.bricksArr[x, y + 1]){
                    bombArr.Add(Vars.bricksArr[x,y+1]);
                }
                if (Vars.bricksArr[x + 1, y]){
                    bombArr.Add(Vars.bricksArr[x+1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1])
                {
                    bombArr.Add(Vars.bricksArr[x + 1, y+1]);
                }
            } else {
                if (Vars.bricksArr[x, y - 1]){
                    bombArr.Add(Vars.bricksArr[x, y - 1]);
                }
                if (Vars.bricksArr[x, y + 1]){
                    bombArr.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x + 1, y - 1]){
                    bombArr.Add(Vars.bricksArr[x + 1, y - 1]);
                }
                if (Vars.bricksArr[x + 1, y]){
                    bombArr.Add(Vars.bricksArr[x + 1, y]);
                }
                if(Vars.bricksArr[x + 1, y + 1]){
                    bombArr.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
        } else if (x == 10) {
            if (y == 0) {
                if (Vars.bricksArr[x, y + 1]){
                    bombArr.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x - 1, y]){
                    bombArr.Add(Vars.bricksArr[x - 1, y]);
                }
                if (Vars.bricksArr[x - 1, y + 1]){
                    bombArr.Add(Vars.bricksArr[x - 1, y + 1]);
                }
                
            } else {
                if (Vars.bricksArr[x, y - 1]){
                    bombArr.Add(Vars.bricksArr[x, y - 1]);
                }
                if (Vars.bricksArr[x, y + 1]){
                    bombArr.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x - 1, y - 1]){
                    bombArr.Add(Vars.bricksArr[x - 1, y - 1]);
                }
                if (Vars.bricksArr[x - 1, y]){
                    bombArr.Add(Vars.bricksArr[x - 1, y]);
                }
                if (Vars.bricksArr[x - 1, y + 1]){
                    bombArr.Add(Vars.bricksArr[x - 1, y + 1]);
                }
                
            }
        } else if (y == 0) {
            if (Vars.bricksArr[x - 1, y]){
                bombArr.Add(Vars.bricksArr[x - 1, y]);
            }
            if (Vars.bricksArr[x - 1, y + 1]){
                bombArr.Add(Vars.bricksArr[x - 1, y + 1]);
            }
            if (Vars.bricksArr[x, y]){
                bombArr.Add(Vars.bricksArr[x, y]);
            }
            if (Vars.bricksArr[x, y + 1]){
                bombArr.Add(Vars.bricksArr[x, y + 1]);
            }
            if (Vars.bricksArr[x + 1, y]){
                bombArr.Add(Vars.bricksArr[x + 1, y]);
            }
            if (Vars.bricksArr[x + 1, y + 1]){
                bombArr.Add(Vars.bricksArr[x + 1, y + 1]);
            }
        } else {
            if (Vars.bricksArr[x - 1, y - 1]){
                bombArr.Add(Vars.bricksArr[x - 1, y - 1]);
            }
            if (Vars.bricksArr[x - 1, y]){
                bombArr.Add(Vars.bricksArr[x - 1, y]);
            }
            if (Vars.bricksArr[x - 1, y + 1]){
                bombArr.Add(Vars.bricksArr[x - 1, y + 1]);
            }
            if (Vars.bricksArr[x, y - 1]){
                bombArr.Add(Vars.bricksArr[x, y - 1]);
            }
            if (Vars.bricksArr[x, y]){
                bombArr.Add(Vars.bricksArr[x, y]);
            }
            if (Vars.bricksArr[x, y + 1]){
                bombArr.Add(Vars.bricksArr[x, y + 1]);
            }
            if (Vars.bricksArr[x + 1, y - 1]){
                bombArr.Add(Vars.bricksArr[x + 1, y - 1]);
            }
            if (Vars.bricksArr[x + 1, y]){
                bombArr.Add(Vars.bricksArr[x + 1, y]);
            }
            if (Vars.bricksArr[x + 1, y + 1]){
                bombArr.Add(Vars.bricksArr[x + 1, y + 1]);
            }
        }

        for(int a=0;a<bombArr.Count;a++){
            bombArr[a].remove(1);
        }
    }

    /// <summary>
    /// Can be used only before the shot and once per round. It spends one stored power-up, or 100
    /// coins when none are stored; with neither it opens the shop and does nothing else. Power 2
    /// then colours the launcher red and turns the button half transparent.
    /// </summary>
    void powerUp(GameObject obj) {
        if (isShot){
          return;  
        } else {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
        }
        if (isPowerUp) {
            return;
        } else {
            if (Vars.powerUp>0){
                Vars.powerUp--;
                PlayerPrefs.SetInt("powerUp", Vars.powerUp);
                setItem();
            } else {
                if (Vars.coin>=100){
                    Vars.coin -= 100;
                    PlayerPrefs.SetInt("coin", Vars.coin);
                }
                else {
                    shopInit();
                    return;
                }
            }
        }
        isPowerUp = true;
        Vars.power = 2;
        obj.GetComponent<UISprite>().alpha = 0.5f;
        ballPos.GetComponent<UISprite>().color = Color.red;

        itemEffect.color = Color.red;
        itemEffect.GetComponent<Animation>().Play("addBall");

        AndroidGoogleAnalytics.Instance.SendEvent("USE ITEM ", "ONE SHOT", "POWER UP", 1);
    }

    /// <summary>
    /// Unlike the other two items, this one has no once-per-round flag and can be used again before
    /// the shot while stock or coins last. It damages every brick in brickArr by a third of its hp,
    /// at least 3.
    /// </summary>
    void hpDown() {
        if (isShot){
          return;  
        } else {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        }
        if (Vars.hpDown>0){
            Vars.hpDown--;
            PlayerPrefs.SetInt("hpDown", Vars.hpDown);
            setItem();
        } else {
            if (Vars.coin>=100){
                    Vars.coin -= 100;
                    PlayerPrefs.SetInt("coin", Vars.coin);
                }
                else {
                    shopInit();
                    return;
                }
        }
        gamePanel.GetComponent<Animation>().Play("hpDown");

        int dmg;
        int count = brickArr.Count;
        // Bricks whose hp drops to 0 or below are removed only after the loop, because removeBrick
        // takes them out of brickArr and would shift the indices being walked.
        List<GameObject> removeStandby = new List<GameObject>();
        for (int a = 0; a < count; a++) {
            dmg = brickArr[a].GetComponent<BRICK>().hp / 3;
            if (dmg<3) {
                dmg = 3;
            }
            brickArr[a].GetComponent<BRICK>().hp -= dmg;
            brickArr[a].GetComponent<BRICK>().hpTxt.text = brickArr[a].GetComponent<BRICK>().hp.ToString();
            brickArr[a].GetComponent<BRICK>().setColor();
            if (brickArr[a].GetComponent<BRICK>().hp <= 0){
                removeStandby.Add(brickArr[a]);
            }
        }

        foreach(GameObject g in removeStandby){
            removeBrick(g);
        }

        AndroidGoogleAnalytics.Instance.SendEvent("USE ITEM ", "ONE SHOT", "HP DOWN", 1);
    }

    /// <summary>
    /// Adds 30 balls to the stock once per round before the shot, paid from stock or 100 coins, or
    /// it opens the shop when neither is available.
    /// </summary>
    void add30(GameObject obj) {
        if (isShot){
          return;  
        } else {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
        }
        if (isAdd30) {
            return;
        } else {
            if (Vars.addBall>0){
                Vars.addBall--;
                PlayerPrefs.SetInt("addBall", Vars.addBall);
                setItem();
            } else {
                if (Vars.coin>=100){
                    Vars.coin -= 100;
                    PlayerPrefs.SetInt("coin", Vars.coin);
                }
                else {
                    shopInit();
                    return;
                }
            }
        }
        isAdd30 = true;
        curBallCount += 30;
        ballCountTxt.text = "x" + curBallCount.ToString();
        obj.GetComponent<UISprite>().alpha = 0.5f;
        itemEffect.color = Color.white;
        itemEffect.GetComponent<Animation>().Play("addBall");


        AndroidGoogleAnalytics.Instance.SendEvent("USE ITEM ", "ONE SHOT", "PLUS BALL", 1);
    }

    #endregion

    /// <summary>
    /// Snaps the button to y -576 and slides it 300 units down to y -876 over 0.3 seconds. Any
    /// existing TweenPosition is destroyed first so an older tween does not keep moving the button.
    /// </summary>
    void btnHide(GameObject btn){
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -576f, 0);

        if (btn.GetComponent<TweenPosition>()) {
            Destroy(btn.GetComponent<TweenPosition>());
        }

        TweenPosition tp = btn.AddComponent<TweenPosition>();

        tp.from = btn.transform.localPosition;
        tp.to = btn.transform.localPosition + new Vector3(0, -300, 0);
        tp.duration = 0.3f;
        tp.enabled = true;
    }

    /// <summary>
    /// Reverse of btnHide: starts at y -876 and slides up to y -576.
    /// </summary>
    void btnShow(GameObject btn) {
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -876, 0);

        if (btn.GetComponent<TweenPosition>()) {
            Destroy(btn.GetComponent<TweenPosition>());
        }

        TweenPosition tp = btn.AddComponent<TweenPosition>();

        tp.from = btn.transform.localPosition;
        tp.to = btn.transform.localPosition + new Vector3(0, 300, 0);
        tp.duration = 0.3f;
        tp.enabled = true;
    }

    /// <summary>
    /// The time scale is reset to 1 first, so the result panel opens about 1 second later whatever
    /// speed-up was active. A new best score is saved to PlayerPrefs.
    /// </summary>
    void gameOver() {
        Time.timeScale = 1;
        if (Vars.oneShotBest < score){
            Vars.oneShotBest = score;
            PlayerPrefs.SetInt("oneShotBest", Vars.oneShotBest);
        }
        bestTxt.text = Vars.oneShotBest.ToString();
        curTxt.text = score.ToString();

        gameEnd = true;

        Invoke("showResultPanel", 1f*Time.timeScale);
    }

    void showResultPanel() {
        Singleton<AdMobManager>.Instance.bannerShow_2();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameOver"),1f);
        resultPanel.SetActive(true);
    }

    #region uiFunc
    /// <summary>
    /// Shows an interstitial ad, then loads a new random layout after half a second.
    /// </summary>
    void replay() {
		Singleton<AdMobManager>.Instance.ShowInterstitialAd();
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		Invoke("loadStage",0.5f);
    }

    /// <summary>
    /// This and the two methods below play the button sound and delay the action by about 0.1 real
    /// seconds, since the delay is multiplied by the time scale.
    /// </summary>
    void pauseGame() {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		Invoke("pause",0.1f*Time.timeScale);
    }

    void resumeGame() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		Invoke("resume",0.1f*Time.timeScale);
    }

    void goHome() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		Invoke("home",0.1f*Time.timeScale);
    }


	#endregion

	/// <summary>
	/// Ignored once the game has ended or while the shop is open. Vars.pause is set alongside
	/// isPause, and the firing coroutine waits while isPause is true.
	/// </summary>
	void pause() {
		if (gameEnd){
			return;
		}
		if (isShop){
			return;
		}
		Singleton<AdMobManager>.Instance.bannerShow_2();
		Vars.pause = true;
		isPause = true;
		pausePanel.SetActive(true);
	}

	void resume() {
		Singleton<AdMobManager>.Instance.bannerShow_1();
		Vars.pause = false;
		isPause = false;
		pausePanel.SetActive(false);
	}

	void home() {
		Singleton<AdMobManager>.Instance.ShowInterstitialAd();
		UnityEngine.SceneManagement.SceneManager.LoadScene("TITLE");
	}

	#region setDay
	/// <summary>
	/// Moves to the next colour set, wrapping to 0 at the end of ColorManager.minColor, saves the
	/// choice, and recolours the bricks, the guide, the launcher and every ball in flight.
	/// </summary>
	void changeDay() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		Vars.colorNum++;
		if (Vars.colorNum == ColorManager.minColor.Length){
			Vars.colorNum = 0;
		}
		PlayerPrefs.SetInt("colorNum", Vars.colorNum);
		ColorManager.makeColor();
		for (int a = 0; a < brickArr.Count; a++)
		{
			brickArr[a].GetComponent<BRICK>().setColor();
		}
		setDay();
		ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
		for (int a = 0; a < ballList.Count; a++)
		{
			ballList[a].GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
		}
	}

	void setDay() {
		guide.setColor();
	}
    #endregion

    #region item
    /// <summary>
    /// For each item, shows the stored count (for example "x3") with the coin icon hidden, or the
    /// 100-coin price with the icon shown and the text moved 15 units right to make room for it.
    /// </summary>
    void setItem() {
        if (Vars.hpDown>0){
            item_hpDown.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_hpDown.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.hpDown.ToString();
            item_hpDown.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0, -29, 0);
        } else {
            item_hpDown.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_hpDown.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_hpDown.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15, -29, 0);
        }

        if (Vars.addBall>0){
            item_addBall.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_addBall.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.addBall.ToString();
            item_addBall.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0, -29, 0);
        } else {
            item_addBall.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_addBall.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_addBall.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15, -29, 0);
        }

        if (Vars.powerUp>0){
            item_powerUp.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_powerUp.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.powerUp.ToString();
            item_powerUp.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0, -29, 0);
        } else {
            item_powerUp.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_powerUp.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_powerUp.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15, -29, 0);
        }

    }
    #endregion
    

	#region shop
	/// <summary>
	/// Opens the shop on the current tab and fills in the store prices. Each panel is activated
	/// before GameObject.Find runs, because Find returns only active objects. Tab 1 uses prices 0–5
	/// and tab 2 uses prices 6–7 of Vars.iapCost.
	/// </summary>
	void shopInit() {
		isShop = true;
		shopPanel.SetActive(true);
		if (shopType == 1){
			coinBtn.alpha = 1f;
			packBtn.alpha = 0.7f;
			coinPanel.SetActive(true);
			packPanel.SetActive(false);

            GameObject.Find("buyBtn_1_cost").GetComponent<UILabel>().text = Vars.iapCost[0];
            GameObject.Find("buyBtn_2_cost").GetComponent<UILabel>().text = Vars.iapCost[1];
            GameObject.Find("buyBtn_3_cost").GetComponent<UILabel>().text = Vars.iapCost[2];
            GameObject.Find("buyBtn_4_cost").GetComponent<UILabel>().text = Vars.iapCost[3];
            GameObject.Find("buyBtn_5_cost").GetComponent<UILabel>().text = Vars.iapCost[4];
            GameObject.Find("buyBtn_6_cost").GetComponent<UILabel>().text = Vars.iapCost[5];
        }
        else if (shopType == 2)
        {
            coinBtn.alpha = 0.7f;
            packBtn.alpha = 1f;
            coinPanel.SetActive(false);
            packPanel.SetActive(true);

            GameObject.Find("buyBtn_7_cost").GetComponent<UILabel>().text = Vars.iapCost[6];
            GameObject.Find("buyBtn_8_cost").GetComponent<UILabel>().text = Vars.iapCost[7];
        }
        checkCoin();
		shopResultPanel.SetActive(false);
	}

	void setCoin() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		if (shopType == 1){
			return;
		}
		shopType = 1;
		shopInit();
	}

	void setPack() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		if (shopType == 2){
			return;
		}
		shopType = 2;
		shopInit();
	}

	void closeShop() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		isShop = false;
		shopPanel.SetActive(false);
	}

	/// <summary>
	/// The product number is the character at index 7 of the button name, right after the
	/// seven-character prefix: "buyBtn_3" gives 3, so only numbers 1–9 can be parsed. The purchase
	/// flag blocks input until closeResult runs.
	/// </summary>
	void buyCoin(GameObject obj) {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"),1f);
		buyIdx = int.Parse(obj.name.Substring(7,1));
		isPuchase = true;
		Singleton<NativeManager>.Instance.Puchase(buyIdx,gameObject);
	}

	/// <summary>
	/// Adds coins by product number; products 7 and 8 also add 3 or 15 of each item, and every
	/// change is saved to PlayerPrefs. An unknown number adds 0 coins.
	/// </summary>
	void puchaseComplete() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
		int addCoin = 0;
		switch(buyIdx){
			case 1:
			addCoin = 300;
			break;
			case 2:
			addCoin = 550;
			break;
			case 3:
			addCoin = 1150;
			break;
			case 4:
			addCoin = 3600;
			break;
			case 5:
			addCoin = 6250;
			break;
			case 6:
			addCoin = 15000;
			break;
			case 7:
			addCoin = 500;
			break;
			case 8:
			addCoin = 2000;
			break;
		}
		Vars.coin += addCoin;
		PlayerPrefs.SetInt("coin",Vars.coin);
		checkCoin();

		if (buyIdx == 7) {
			Vars.addBall += 3;
			Vars.hpDown += 3;
			Vars.powerUp += 3;
			PlayerPrefs.SetInt("hpDown", Vars.hpDown);
			PlayerPrefs.SetInt("powerUp", Vars.powerUp);
			PlayerPrefs.SetInt("addBall", Vars.addBall);
			setItem();
		} else if (buyIdx == 8) {
			Vars.addBall += 15;
			Vars.hpDown += 15;
			Vars.powerUp += 15;
			PlayerPrefs.SetInt("hpDown", Vars.hpDown);
			PlayerPrefs.SetInt("powerUp", Vars.powerUp);
			PlayerPrefs.SetInt("addBall", Vars.addBall);
			setItem();
		}

		shopResultPanel.SetActive(true);
		resultTxt.text = "PUCHASE\nCOMPLETED!!";
		shopResultImg.spriteName = "puchase01";
		shopResultImg.MakePixelPerfect();

		// For Korean and Japanese country codes, the sprite name gets a country suffix, as in
		// "puchase01_kr".
		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		if (countryCode.Contains("kr")){
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		} else if (countryCode.Contains("jp")){
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		}

		// This and the two result methods below all schedule closeResult, which is the only place
		// that clears isPuchase.
		Invoke("closeResult",2f);
	}

	void puchaseFailed() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
		shopResultPanel.SetActive(true);
		resultTxt.text = "PUCHASE\nFAILED!!\n\nTRY AGAIN";
		shopResultImg.spriteName = "puchase03";
		shopResultImg.MakePixelPerfect();

		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		if (countryCode.Contains("kr")){
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		} else if (countryCode.Contains("jp")){
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		}

		Invoke("closeResult", 2f);
	}

	void puchaseCancel() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
		shopResultPanel.SetActive(true);
		resultTxt.text = "PUCHASE\nCANCEL!!";
		shopResultImg.spriteName = "puchase02" ;
		shopResultImg.MakePixelPerfect();

		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		if (countryCode.Contains("kr")){
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		} else if (countryCode.Contains("jp")){
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		}

		Invoke("closeResult", 2f);
	}

	/// <summary>
	/// Hides the purchase result, allows input again and forgets the product number.
	/// </summary>
	void closeResult() {
		shopResultPanel.SetActive(false);
		isPuchase = false;
		buyIdx = 0;
	}

	void checkCoin() {
		shopCoinTxt.text = Vars.coin.ToString();
	}
	#endregion
	/// <summary>
	/// The title image stays hidden unless the country code contains "kr" or "jp"; in that case the
	/// title and all localImgs switch to suffixed sprites, and the first three localImgs are
	/// enlarged to 1.2 times.
	/// </summary>
	void setLocal()
	{
		titleImg.enabled = false;
		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		if (countryCode.Contains("kr"))
		{
			titleImg.spriteName = titleImg.spriteName + "_" + countryCode;
			titleImg.MakePixelPerfect();
			titleImg.enabled = true;
			for (int a = 0; a < localImgs.Length; a++)
			{
				localImgs[a].spriteName = localImgs[a].spriteName + "_" + countryCode;
				localImgs[a].MakePixelPerfect();
                if (a<3){
                    localImgs[a].transform.localScale=new Vector3(1.2f,1.2f,1f);
                }
			}
            Debug.Log("SET KR");
		} else if (countryCode.Contains("jp")){
			titleImg.spriteName = titleImg.spriteName + "_" + countryCode;
			titleImg.MakePixelPerfect();
			titleImg.enabled = true;
			for (int a = 0; a < localImgs.Length; a++)
			{
				localImgs[a].spriteName = localImgs[a].spriteName + "_" + countryCode;
				localImgs[a].MakePixelPerfect();
                if (a<3){
                    localImgs[a].transform.localScale=new Vector3(1.2f,1.2f,1f);
                }
			}
            Debug.Log("SET JP");
		}
	}
}
