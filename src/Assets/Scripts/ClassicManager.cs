/*
 * Runs a brick-breaking round in which rows of bricks sit on an 11 by 14 grid and the player aims
 * and fires a stream of balls from touch input. After every ball is back, the grid moves down one
 * row and a new top row is added. Brick placement is kept twice, in the shared Vars.bricksArr grid
 * indexed by column and row and in brickArr, which holds only the bricks that must be destroyed,
 * so both must be updated whenever a brick is created or removed. A turn runs from Update through
 * touchMove and touchEnd to shotBall and the shot coroutine. Ball callbacks into removeBall then
 * count returns until resetShot and moveBricks close the turn. Timed steps are chained with Invoke
 * by method name and all cleared together by CancelInvoke, while items, continues, undo and the
 * coin shop spend counts and coins saved in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake stores this component in Vars.classicManager and sets the other manager slots in Vars to
/// null.
/// </summary>
public class ClassicManager : MonoBehaviour {
    /// <summary>
    /// When non-zero, touchMove replaces the computed aim angle with this value in degrees, after
    /// the 7 to 173 clamp has already run, so the clamp does not limit it.
    /// </summary>
    public float aaa;

    //게임정보
    private int score;
    /// <summary>
    /// Rises by 10 for each brick destroyed and is reset to 0 when a shot starts; each brick adds
    /// the current combo to score, so three bricks in one shot give 10 + 20 + 30 = 60 points.
    /// </summary>
    private int combo;

    public GameObject gamePanel;
    public GameObject framePanel;
    public GameObject bg;
    public GameObject uipanel;
    public GameObject ballPrefab;
    public GameObject speedUp;
    public GameObject resultPanel;
    public GameObject pausePanel;
    public GameObject shopPanel;
    public GameObject danger;

    public GameObject brick_rect;
    public GameObject brick_tri_1;
    public GameObject brick_tri_2;
    public GameObject brick_tri_3;
    public GameObject brick_tri_4;
    public GameObject brick_item;
    public GameObject brick_obj;

    public GameObject scoreEff;
    public GameObject addBallPrefab;
    public UILabel ballCountTxt;
    public UILabel scoreTxt;
    public UILabel resetBallCount;
    public GameObject[] popEffect;

    public GameObject item_hpDown;
    public GameObject item_addBall;
    public GameObject item_powerUp;
    public GameObject undoBtn;
    public GameObject callBallBtn;


    //블럭그리기
    private List<int> numArr = new List<int>();
    /// <summary>
    /// Bricks whose destruction counts toward clearing the board; item bricks and type 25 go into
    /// the grid but not into this list, so coloring, hpDown and the empty-board check in
    /// gameContinue skip them.
    /// </summary>
    private List<GameObject> brickArr = new List<GameObject>();
    //그리드개념
    private int gridX = 11;
    /// <summary>
    /// Cells are addressed as [column, row]; row 0 is the top, rows grow downward as the grid
    /// shifts, and a normal brick that reaches row 12 ends the game in resetShot.
    /// </summary>
    private int gridY = 14;

    private int makeCount;
    /// <summary>
    /// Scratch references shared by makeMoreBlock and undo while one brick is built; both are set
    /// back to null after each brick.
    /// </summary>
    private GameObject makeBrick;
    private BRICK _makeBrick;
    /// <summary>
    /// Decoded parts of an encoded cell value type * 1000 + hp; for 1090 makeType is 1 and makeHp
    /// is 90, for 11000 the type is 11 with hp 0.
    /// </summary>
    private int makeType;
    private int makeHp;

    //공발사할
    public GameObject point;
    /// <summary>
    /// Launch marker; its y stays at -496 while aiming and is moved to 2000, off screen, once every
    /// ball of a shot has been fired.
    /// </summary>
    public GameObject ballPos;
    public GuideLine guide;
    /// <summary>
    /// Cell (i, j) is drawn at (startX + i * 65, startY - j * 65), so column 10 of row 0 sits at
    /// (325, 310) and each row down is 65 units lower.
    /// </summary>
    private float startX = -325; // 참조 X 좌표
    private float startY = 310; // 참조 Y 좌표

    /// <summary>
    /// Launch angle in degrees, measured from the positive x axis, so 90 fires straight up.
    /// </summary>
    private float shotAngle;
    private float px;
    private float py;

    private bool isShot;
    private Coroutine shotRoutine;

    /// <summary>
    /// shotBallCount is the number of balls planned for this shot, copied from curBallCount;
    /// firedBallCount counts the balls actually spawned, which stays lower when callBall or undo
    /// stops the shot coroutine early.
    /// </summary>
    private int shotBallCount;
    private int firedBallCount;
    private GameObject makeBall;

    /// <summary>
    /// Number of speed-up steps applied in the current shot, from 0 to 2.
    /// </summary>
    private int speedUpTime;
    /// <summary>
    /// Balls that have come back in this shot, compared against firedBallCount in removeBall to
    /// detect the end of the turn.
    /// </summary>
    private int removeBallCount;
    /// <summary>
    /// The first ball to come back; later balls gather on it and its x becomes the next launch
    /// position.
    /// </summary>
    private GameObject firstBall;

    public UITexture itemEffect;
    //itemOption
    private bool isPowerUp;
    /// <summary>
    /// One-shot item flags; resetShot reverts them after the turn, setting power back to 1 and
    /// taking the 30 added balls away again.
    /// </summary>
    private bool isAdd30;


    //gameResult
    public GameObject result_star;
    public GameObject result_continue;
    public GameObject result_fail;
    public UILabel gameResultTxt;
    public UILabel bestScoreTxt;
    public UILabel getScoreTxt;


    /// <summary>
    /// Row counter that sets the base hp of each new row; it starts at 1 in gameInit and rises by
    /// one in every moveBricks.
    /// </summary>
    private int startLine = 1;
    Vector2 touchPos = new Vector2(0, 0);
    /// <summary>
    /// Balls fired per shot; ballAdd raises it and add30 raises it by 30 for one turn only.
    /// </summary>
    private int curBallCount = 1;
    private List<BallScript> ballList = new List<BallScript>();
    /// <summary>
    /// Launch position captured when a shot starts, so undo can put the launcher back where the
    /// shot began.
    /// </summary>
    private Vector3 makeBallPos = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Pickup markers created by addBall during a shot; resetShot sends them to the new launch
    /// point and undo destroys them.
    /// </summary>
    private List<GameObject> addBallList = new List<GameObject>();

    //Continue
    public UILabel continueCostTxt;
    public UISprite continueGauge;

    /// <summary>
    /// Seconds left on the continue offer; gameOver sets it to 10 and Update counts it down unless
    /// the shop is open.
    /// </summary>
    private float continueTimer;
    /// <summary>
    /// Continues bought this game; the cost is 100 + continueTime * 100, so 100 coins, then 200,
    /// then 300.
    /// </summary>
    private int continueTime;
    private bool gameEnd;
    private bool isClear;

    //pause
    private bool isPause;

    public UISprite dayImg;
    private bool isShop;
    /// <summary>
    /// True while a purchase is pending; Update ignores all input, Escape included, until
    /// closeResult clears it.
    /// </summary>
    private bool isPuchase;

    public GameObject coinPanel;
    public GameObject packPanel;
    public GameObject shopResultPanel;
    public UISprite coinBtn;
    public UISprite packBtn;
    public UILabel resultTxt;
    public UILabel shopCoinTxt;
    public UILabel gameOverCoinTxt;

    /// <summary>
    /// Product number 1 to 8 parsed from the pressed buy button; puchaseComplete reads it to choose
    /// the reward.
    /// </summary>
    private int buyIdx;
    /// <summary>
    /// Active shop tab: 1 shows coin packages, 2 shows item packs.
    /// </summary>
    private int shopType = 1;

    public UISprite titleImg;
    public UISprite shopResultImg;
    public UISprite[] localImgs;

    private void Awake() {
        // A screenWid of 0 is taken as not yet loaded, so LoadVars fills the shared values before
        // the scaling below reads them.
        if (Vars.screenWid == 0) {
            LoadVars.Instance.Init();
        }

        Application.targetFrameRate = 60;

        Vars.gameManager = null;
        Vars.oneShotManager = null;
        Vars.classicManager = this.GetComponent<ClassicManager>();
        Vars.multiManager = null;

        bg.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
        // With screenWid above 1 only the x axis is stretched; otherwise the panels scale equally
        // on both axes so the play area keeps its proportions, while the background is always
        // stretched on x alone.
        if (Vars.screenWid > 1) {
            gamePanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
            framePanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
            uipanel.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
        } else {
            gamePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
            framePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
            uipanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1);
        }

        AndroidGoogleAnalytics.Instance.SendView ("CLASSIC");
    }

    private void Start() {
        // The ball pool must exist before any shot calls popBall; setItem runs after loadStage so
        // item buttons show the saved counts.
        ObjectPool.Instance.init();
        setDay();
        loadStage();
        setItem();
        setLocal();
    }


    /// <summary>
    /// Also the target of the delayed Invoke in nextStage; every stage load restarts the round
    /// through gameInit.
    /// </summary>
    private void loadStage() {
        gameInit();
    }

    //블럭그리기
    private void makeLine() {
        // Builds numArr, one encoded value per column (type * 1000 + hp, 0 for an empty cell) for
        // the next top row, which makeMoreBlock then places.
        numArr = new List<int>();

        //1열에 한개씩
        for (int i = 0; i < gridX; i++) {
            if (startLine > 100) {
                int ran = Random.Range(0, 2);
                if (ran == 0) {
                    numArr.Add(1000 + startLine * 20 / 10);
                } else {
                    numArr.Add(1000 + startLine);
                }
            } else if (startLine > 60) {
                int ran = Random.Range(0, 3);
                if (ran == 0) {
                    numArr.Add(1000 + startLine * 20 / 10);
                } else {
                    numArr.Add(1000 + startLine);
                }
            } else if (startLine > 30) { //더블
                int ran = Random.Range(0, 5);
                if (ran == 0) {
                    numArr.Add(1000 + startLine * 20 / 10);
                } else {
                    numArr.Add(1000 + startLine);
                }
            } else {
                numArr.Add(1000 + startLine);
            }
        }

        bool isBomb = false;

        int randomCount = Random.Range(4, 7);

        if (startLine > 100) {
            randomCount = Random.Range(2, 4);
        } else if (startLine > 60) {
            randomCount = Random.Range(2, 5);
        } else if (startLine > 30) {
            randomCount = Random.Range(3, 6);
        }

        // The first pass always writes 11000 at a random column. Later passes pick a column and
        // change it only while it still holds a plain brick below 10000, so special cells are
        // never replaced; ranItem 0 to 3 gives types 12 to 15 and 4 to 9 (six in ten) empties the
        // cell. A column picked twice makes fewer changes than randomCount.
        for (int i = 0; i < randomCount; i++) {
            if (!isBomb) {
                isBomb = true;
                numArr[Random.Range(0, numArr.Count)] = 11000;
            } else {
                int ranItem = Random.Range(0, 10);
                int rand = Random.Range(0, numArr.Count);
                if (numArr[rand] < 10000) {
                    if (ranItem == 0) {
                        numArr[rand] = 12000;
                    } else if (ranItem == 1) {
                        numArr[rand] = 13000;
                    } else if (ranItem == 2) {
                        numArr[rand] = 14000;
                    } else if (ranItem == 3) {
                        numArr[rand] = 15000;
                    } else {
                        numArr[rand] = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the whole round. makeLine must fill numArr first, and makeStage must run before
    /// makeMoreBlock, because makeStage destroys every child of gamePanel and allocates a fresh
    /// Vars.bricksArr that makeMoreBlock writes into.
    /// </summary>
    private void gameInit() {
        startLine = 1;
        makeLine();

        //UI초기화
        resultPanel.SetActive(false);
        pausePanel.SetActive(false);
        shopPanel.SetActive(false);
        danger.SetActive(false);
        continueTime = 0;
        gameOverCoinTxt.text = Vars.coin.ToString();
        isPause = false;

        Vars.pause = false;
        isClear = false;

        // Stops a shot coroutine left from the previous round so it cannot keep spawning balls
        // into the new one.
        if (shotRoutine != null) {
            StopCoroutine(shotRoutine);
        }

        ballPos.transform.localPosition = new Vector2(0f, -496f);
        firstBall = null;

        gameEnd = false;
        isShot = false;
        guide.checkHide();
        combo = 0;
        score = 0;
        scoreTxt.text = score.ToString();
        makeStage();
        makeMoreBlock();

        // Clears any power-up still active and makes the item buttons fully opaque again.
        Vars.power = 1;
        item_powerUp.GetComponent<UISprite>().alpha = 1f;
        ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        item_addBall.GetComponent<UISprite>().alpha = 1f;

        // Item buttons go back to y -576 and the recall and undo buttons to -876, the same resting
        // points that btnShow and btnHide use.
        item_powerUp.transform.localPosition = new Vector3(200f, -576f, 0);
        item_hpDown.transform.localPosition = new Vector3(-200f, -576f, 0);
        item_addBall.transform.localPosition = new Vector3(0f, -576f, 0);

        callBallBtn.transform.localPosition = new Vector3(0, -876f, 0);
        undoBtn.transform.localPosition = new Vector3(284f, -876f, 0);
    }

    private void makeStage() {
        // Counts rounds started; nextStage reads it to decide how often a full-screen ad is shown.
        Vars.playTime++;

        foreach (Transform child in gamePanel.transform) {
            Destroy(child.gameObject);
        }

        // Drops every pending Invoke, such as a queued resetShot, moveBricks or showSpeedUp, so
        // none runs against the new board.
        CancelInvoke();
        resetBallCount.enabled = false;
        Time.timeScale = Vars.startTimeScale;
        curBallCount = 1;

        brickArr = new List<GameObject>();
        // A fresh grid replaces the old one; the bricks it referenced were destroyed with the
        // panel children above.
        Vars.bricksArr = new BRICK[gridX, gridY];
        for (int i = 0; i < gridX; i++) {
            for (int j = 0; j < gridY; j++) {
                Vars.bricksArr[i, j] = null;
            }
        }

        ballCountTxt.text = "x" + curBallCount.ToString();
        System.GC.Collect();
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_gameSet"), 1f);
    }

    private void makeMoreBlock() {
        // Places numArr into row 0 only, since the inner loop runs for j = 0. A value of 0 leaves
        // the cell empty; 1 to 5 pick the square or one of four triangle prefabs, 11 to 19 the
        // item prefab and 21 to 29 the object prefab.
        for (int i = 0; i < gridX; i++) {
            for (int j = 0; j < 1; j++) {
                if (numArr[i] > 0) {
                    makeType = numArr[i] / 1000;
                    makeHp = numArr[i] % 1000;

                    if (makeType == 1) {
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

                    makeBrick.transform.localPosition = new Vector2(startX + i * 65, startY - j * 65);
                    makeBrick.name = "BRICK_" + i + "," + j;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(makeHp);
                    // setHp gets the lower three digits and setItem the type, so 12000 becomes an
                    // item brick of type 12 with hp 0.
                    _makeBrick.setItem(makeType);
                    _makeBrick.x = i;
                    _makeBrick.y = j;
                    Vars.bricksArr[i, j] = _makeBrick;

                    // Item bricks and type 25 are registered in the grid but kept out of brickArr,
                    // so they need not be destroyed to clear the board.
                    if (makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 25) {

                    } else {
                        brickArr.Add(makeBrick);
                    }

                    _makeBrick.brickAnim.Play("BRICK_IN");
                    makeBrick = null;
                    _makeBrick = null;
                }
            }
        }

        // Recolors after the row is added, since the new row can change the lowest or highest hp
        // on the board.
        checkColor();
    }

    private void checkColor() {
        // Finds the lowest and highest hp in brickArr, with 0 meaning not yet set, then rebuilds
        // the palette and repaints each brick; hps 3, 9 and 6 give startNum 3 and endNum 9. With
        // an empty brickArr both stay 0.
        ColorManager.startNum = 0;
        ColorManager.endNum = 0;
        ColorManager.makeColor();

        for (int i = 0; i < brickArr.Count; i++) {
            int checkHP = brickArr[i].GetComponent<BRICK>().hp;
            if (ColorManager.startNum == 0) {
                ColorManager.startNum = checkHP;
            } else if (ColorManager.startNum > checkHP) {
                ColorManager.startNum = checkHP;
            }

            if (ColorManager.endNum == 0) {
                ColorManager.endNum = checkHP;
            } else if (ColorManager.endNum < checkHP) {
                ColorManager.endNum = checkHP;
            }
        }

        ColorManager.makeColor();

        for(int i=0;i<brickArr.Count;i++)
        {
            brickArr[i].GetComponent<BRICK>().setColor();
        }
    }

    private void Update() {
        // Pressing the 1 key forces the game-over path directly.
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            gameOver();
        }

        // The continue countdown is frozen while the shop is open.
        if (continueTimer > 0 && !isShop) {
            continueTimer -= Time.deltaTime;
            checkContinueGuage();
        }

        // Escape is handled in priority order: nothing during a purchase, then close the shop,
        // then on an ended game either decline the continue offer or go home, then toggle pause.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (isPuchase) {
                return;
            }
            if (isShop) {
                closeShop();
            } else if (gameEnd) {
                if (continueTimer > 0) {
                    continueClose();
                } else {
                    home();
                }
            } else if (isPause) {
                resume();
            } else {
                pause();
            }
        }

        // Aiming and shooting below only run when the game is live and no shop, purchase or pause
        // is in front of it.
        if (gameEnd) {
            return;
        }

        if (isShop) {
            return;
        }

        if (isPuchase) {
            return;
        }

        if (isPause) {
            return;
        }

        // On the release frame, touchMove first updates the aim to the final touch point so
        // touchEnd fires at the release angle; while held only the aim is updated.
        if (Input.GetMouseButtonUp(0)) {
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

    private void touchMove(Vector2 pos) {
        // Maps screen pixels to a 720 by 1280 UI space centred on the screen; on a 1080 by 1920
        // screen a touch at (1080, 1920) gives px (1080 - 540) * 720 / 1080 = 360 and py (1920 -
        // 960) * 1280 / 1920 = 640. With screenWid at most 1 the x factor also includes screenWid,
        // matching the uniform scaling in Awake.
        if (Vars.screenWid > 1) {
            px = (pos.x - Screen.width / 2) * (720f / Screen.width);
        } else {
            px = (pos.x - Screen.width / 2) * (720f * Vars.screenWid / Screen.width);
        }

        py = (pos.y - Screen.height / 2) * (1280f / Screen.height);

        point.transform.localPosition = new Vector2(px, py);

        // The aim only changes between shots and only for points above the launcher and below y
        // 370. The angle from launcher to point is clamped to 7 to 173 degrees, so a point level
        // with the launcher still fires slightly upward.
        if (!isShot) {
            if (point.transform.localPosition.y > ballPos.transform.localPosition.y) {
                if (point.transform.localPosition.y < 370) {
                    shotAngle = Mathf.Rad2Deg * Mathf.Atan2(py - ballPos.transform.localPosition.y, px - ballPos.transform.localPosition.x);
                    shotAngle = Mathf.Clamp(shotAngle, 7f, 173f);

                    if (aaa != 0f) {
                        shotAngle = aaa;
                    }

                    guide.checkShow();
                    guide.setAngle(shotAngle, ballPos.transform.localPosition.x);
                }
            }
        }
    }

    private void touchEnd(Vector2 pos) {

        py = (pos.y - Screen.height / 2) * (1280f / Screen.height);

        if (point.transform.localPosition.y > ballPos.transform.localPosition.y) {
            if (point.transform.localPosition.y < 370) {
                shotBall();
            }
        }
    }

    private void shotBall() {
        // isShot stays true from here until moveBricks, gameContinue or undo clears it, so only
        // one shot coroutine runs per turn.
        if (isShot) {
            return;
        }

        isShot = true;
        guide.checkHide();
        shotRoutine = StartCoroutine(shot());
    }

    private IEnumerator shot() {
        // Swaps the item buttons for the recall and undo buttons, then spawns one ball per
        // Vars.timeStep seconds of scaled time.
        callBallBtn.GetComponent<BoxCollider>().enabled = true;
        btnHide(item_powerUp);
        btnHide(item_hpDown);
        btnHide(item_addBall);
        btnShow(callBallBtn);
        btnShow(undoBtn);
        combo = 0;
        firedBallCount = 0;

        shotBallCount = curBallCount;
        // The undo snapshot is taken before the first ball exists, so it holds brick hps from
        // before any hit.
        makeUndoData();
        removeBallCount = 0;
        ballList = new List<BallScript>();
        addBallList = new List<GameObject>();

        firstBall = null;
        makeBallPos = ballPos.transform.localPosition;

        for (int i = 0; i < shotBallCount; i++) {
            // While paused, spawning waits in 0.01 second steps; balls already in flight are not
            // held here.
            while (isPause) {
                yield return new WaitForSeconds(0.01f);
            }

            makeBall = ObjectPool.Instance.popBall();
            makeBall.name = "BALL_" + i;
            makeBall.transform.localPosition = ballPos.transform.localPosition;
            makeBall.GetComponent<BallScript>().setVelocity(shotAngle);
            ballList.Add(makeBall.GetComponent<BallScript>());
            // Shows the balls still to be fired: with 5 balls, the label reads x3 after the second
            // ball leaves.
            ballCountTxt.text = "x" + (curBallCount - (i + 1)).ToString();

            if (Vars.power == 2) {
                makeBall.GetComponent<UISprite>().color = Color.red;
            } else {
                makeBall.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
            }

            firedBallCount++;
            yield return new WaitForSeconds(Vars.timeStep);
        }

        // After the last ball the launcher is hidden and shotRoutine is set to null, which tells
        // removeBall that spawning is over.
        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000f);
        speedUpTime = 0;
        // Invoke delays run on scaled time, so multiplying by timeScale keeps the wait near 3 real
        // seconds.
        Invoke("showSpeedUp", 3 * Time.timeScale);
        shotRoutine = null;
        makeBall = null;
    }

    private void showSpeedUp() {
        // At most two speed-up steps: the first sets firstSpeedUpTimeScale and schedules the
        // second about 4 real seconds later, scaled by the timeScale just set, and the second sets
        // secondSpeedUTimeScale.
        if (speedUpTime == 2) {
            return;
        }

        speedUp.GetComponent<UISprite>().enabled = true;
        speedUp.GetComponent<Animation>().Play("SpeedUp");
        speedUpTime++;
        if (speedUpTime == 1) {
            Time.timeScale = Vars.firstSpeedUpTimeScale;
            Invoke("showSpeedUp", 4 * Time.timeScale);
        } else if (speedUpTime == 2) {
            Time.timeScale = Vars.secondSpeedUTimeScale;
        }
    }

    private void resetShot() {
        // Runs after every fired ball is back. It restores normal speed, brings the item buttons
        // back unless the board was cleared, reverts one-turn items, moves the launcher to the
        // first returned ball and shifts the grid down.
        Time.timeScale = Vars.startTimeScale;
        if (!isClear) {
            btnShow(item_powerUp);
            btnShow(item_hpDown);
            btnShow(item_addBall);
        }
        btnHide(callBallBtn);
        btnHide(undoBtn);
        

        if (isPowerUp) {
            isPowerUp = false;
            Vars.power = 1;
            item_powerUp.GetComponent<UISprite>().alpha = 1f;
            ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        }

        if (isAdd30) {
            isAdd30 = false;
            // add30 lasts one shot only: 10 balls plus the item gives 40 for the shot, then 30 are
            // taken away, while balls gained from pickups in the meantime stay.
            curBallCount -= 30;
            item_addBall.GetComponent<UISprite>().alpha = 1f;
        }
        Vars.power = 1;

        CancelInvoke();
        resetBallCount.enabled = false;
        // resetShot is scheduled from removeBall once at least one ball has come back, so
        // firstBall is set here; its x becomes the next launch point.
        ballPos.transform.localPosition = new Vector2(firstBall.transform.localPosition.x, -496f);
        ballCountTxt.text = "x" + curBallCount.ToString();

        bool isDanger = false;
        danger.SetActive(false);

        // The anchor ball is removed only after its position has been read above.
        firstBall.SendMessage("remove");

        if (isClear) {
            StartCoroutine(stageClear());
        } else {
            // Each column is scanned from the bottom row upward, so a brick moved to j + 1 is not
            // visited again in the same pass. Used items are removed, any brick with an empty cell
            // below moves down one row except types 24, 25 and 26, and types 22 and 26 are opened
            // each turn.
            for (int i = 0; i < gridX; i++) {
                for (int j = gridY - 1; j >= 0; j--) {
                    if (Vars.bricksArr[i, j] != null) {
                        if (Vars.bricksArr[i, j].type == 22 || Vars.bricksArr[i, j].type == 26) {
                            Vars.bricksArr[i, j].setOpen();
                        }
                        if (Vars.bricksArr[i, j].isUsed) {
                            removeItem(Vars.bricksArr[i, j].gameObject);
                            Vars.bricksArr[i, j] = null;
                        } else if (Vars.bricksArr[i, j + 1] == null) {
                            if (Vars.bricksArr[i, j].type == 24 || Vars.bricksArr[i, j].type == 25 || Vars.bricksArr[i, j].type == 26) continue;
                            // A brick leaving row 10 lands on row 11, one step from the losing
                            // row, so the danger warning is shown.
                            if (Vars.bricksArr[i, j].y == 10) {
                                isDanger = true;
                            }
                            Vars.bricksArr[i, j].move();
                            Vars.bricksArr[i, j + 1] = Vars.bricksArr[i, j];
                            Vars.bricksArr[i, j + 1].y += 1;
                            Vars.bricksArr[i, j] = null;

                            // Arriving on row 12 discards an item brick but ends the game for any
                            // other brick; gameOver ignores repeat calls, so several bricks
                            // arriving at once show one panel.
                            if (Vars.bricksArr[i, j + 1].y == 12) {
                                if (Vars.bricksArr[i, j + 1].type > 10 && Vars.bricksArr[i, j + 1].type < 20) {
                                    Destroy(Vars.bricksArr[i, j + 1].gameObject);
                                    Vars.bricksArr[i, j + 1] = null;
                                } else {
                                    gameOver();
                                }
                            }
                        }
                    }
                }
            }
        }

        if (isDanger) {
            danger.SetActive(true);
        }

        // Pickups collected during the shot fly to the new launch point, unless the board was
        // cleared.
        for (int i = 0; i < addBallList.Count; i++) {
            if (!isClear) {
                addBallList[i].SendMessage("getMove", ballPos.transform.localPosition);
            }
        }

        // The new row arrives after 0.5 scaled times timeScale, about half a real second.
        Invoke("moveBricks", 0.5f * Time.timeScale);
        System.GC.Collect();
    }

    private void moveBricks() {
        // Ends the turn: isShot false allows aiming again, and the higher startLine gives the new
        // row more hp; it fills row 0, which the shift has just emptied.
        isShot = false;
        startLine++;
        makeLine();
        makeMoreBlock();
        checkColor();
    }

    public void removeBall(GameObject ballObj) {
        // Called for each ball that comes back. The first becomes the anchor and shows the return
        // counter at its x; later balls move to it.
        removeBallCount++;
        ballList.Remove(ballObj.GetComponent<BallScript>());

        if (firstBall == null) {
            resetBallCount.enabled = true;
            resetBallCount.transform.localPosition = new Vector3(ballObj.transform.localPosition.x, resetBallCount.transform.localPosition.y, 0);
            firstBall = ballObj;
        } else {
            ballObj.GetComponent<BallScript>().move(firstBall.transform.localPosition);
        }

        resetBallCount.text = "x" + removeBallCount;

        // The turn ends only when every spawned ball is back and spawning has finished; 3 returns
        // with the coroutine still running are not the end. CancelInvoke first drops a pending
        // speed-up so it cannot change timeScale afterward.
        if (removeBallCount == firedBallCount && shotRoutine == null) {
            CancelInvoke();
            Invoke("resetShot", 0.3f * Time.timeScale);
        }
    }

    public void inHole(GameObject ballObj) {
        // Moves the ball straight to the anchor, or to the launcher if none exists yet, then
        // counts it like any other returning ball.
        if (firstBall == null) {
            ballObj.transform.localPosition = ballPos.transform.localPosition;
        } else {
            ballObj.transform.localPosition = firstBall.transform.localPosition;
        }

        removeBall(ballObj);
    }

    public void removeBrick(GameObject obj) {
        // The grid cell and the brickArr entry are cleared before the object is destroyed, so grid
        // scans and the count of remaining bricks no longer see it. Unity runs Destroy at the end
        // of the frame, so the brick's position is still readable below.
        BRICK _brick = obj.GetComponent<BRICK>();
        Vars.bricksArr[_brick.x, _brick.y] = null;
        GameObject effect = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
        effect.transform.localPosition = obj.transform.localPosition;
        brickArr.Remove(obj);

        Destroy(obj);
        combo += 10;
        score += combo;
        scoreTxt.text = score.ToString();
        GameObject _obj = NGUITools.AddChild(gamePanel, scoreEff);
        _obj.transform.localPosition = obj.transform.localPosition;
        _obj.SendMessage("setScore", combo);
    }

    public void removeItem(GameObject obj) {
        // Only destroys the object; callers clear the grid cell themselves, as resetShot does.
        Destroy(obj);
    }

    public void callBall() {
        // Recalls all balls. Stopping the coroutine leaves firedBallCount at the number actually
        // spawned, so removeBall can still reach the end of the turn; the button collider is
        // turned off so the recall runs once per shot.
        callBallBtn.GetComponent<BoxCollider>().enabled = false;
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1f);
        if (shotRoutine != null) {
            StopCoroutine(shotRoutine);
            shotRoutine = null;
        }
        for (int i = 0; i < ballList.Count; i++) {
            if (firstBall != null) {
                ballList[i].callHome(firstBall.transform.localPosition);
            } else {
                ballList[i].callHome(new Vector3(ballPos.transform.localPosition.x, -496, 0));
            }
        }
    }

    public void addBall(GameObject obj) {
        // Creates a pickup marker where the brick was; the ball count itself rises in ballAdd.
        GameObject _addBallObj = NGUITools.AddChild(gamePanel, addBallPrefab);
        _addBallObj.transform.localPosition = obj.transform.localPosition;
        addBallList.Add(_addBallObj);
    }

    public void ballAdd() {
        // Adds one ball for all later shots; add30 and resetShot move the count by 30 around this.
        curBallCount++;
        ballCountTxt.text = "x" + curBallCount.ToString();
    }

    //레이저구현부
    public void Lazer_V(int y) {
        // Hits every occupied cell in row y across all columns with remove(1); Lazer_H below does
        // the same for every row of column x.
        for (int i = 0; i < gridX; i++) {
            if (Vars.bricksArr[i, y] != null) {
                Vars.bricksArr[i, y].remove(1);
            }
        }
    }

    public void Lazer_H(int x) {
        for (int i = 0; i < gridY; i++) {
            if (Vars.bricksArr[x, i] != null) {
                Vars.bricksArr[x, i].remove(1);
            }
        }
    }

    public void bomb(int x, int y) {
        // Collects the occupied neighbours of (x, y) first and damages them afterwards, so
        // removals do not change the grid while it is being read. In columns 0 and 10 only the
        // side inside the grid is checked, on row 0 the row above is skipped, and in the middle
        // columns the cell itself is also included. Each if uses the Unity object check, which is
        // false for empty or destroyed entries.
        List<BRICK> bombBrick = new List<BRICK>();
        if (x == 0) {
            if (y == 0) {
                if (Vars.bricksArr[x, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x + 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            } else {
                if (Vars.bricksArr[x, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y - 1]);
                }
                if (Vars.bricksArr[x, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x + 1, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y - 1]);
                }
                if (Vars.bricksArr[x + 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
        } else if (x == 10) {
            if (y == 0) {
                if (Vars.bricksArr[x, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x - 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y]);
                }
                if (Vars.bricksArr[x - 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                }
            } else {
                if (Vars.bricksArr[x, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y - 1]);
                }
                if (Vars.bricksArr[x, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x - 1, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y - 1]);
                }
                if (Vars.bricksArr[x - 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y]);
                }
                if (Vars.bricksArr[x - 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                }
            }
        } else {
            if (y == 0) {
                if (Vars.bricksArr[x - 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y]);
                }
                if (Vars.bricksArr[x - 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                }

                if (Vars.bricksArr[x, y]) {
                    bombBrick.Add(Vars.bricksArr[x, y]);
                }
                if (Vars.bricksArr[x, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }

                if (Vars.bricksArr[x + 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            } else {
                if (Vars.bricksArr[x - 1, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y - 1]);
                }
                if (Vars.bricksArr[x - 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y]);
                }
                if (Vars.bricksArr[x - 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                }

                if (Vars.bricksArr[x, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y - 1]);
                }
                if (Vars.bricksArr[x, y]) {
                    bombBrick.Add(Vars.bricksArr[x, y]);
                }
                if (Vars.bricksArr[x, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }

                if (Vars.bricksArr[x + 1, y - 1]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y - 1]);
                }
                if (Vars.bricksArr[x + 1, y]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1]) {
                    bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
        }

        for (int i = 0; i < bombBrick.Count; i++) {
            bombBrick[i].remove(1);
        }
    }

    private void powerUp(GameObject obj) {
        // Refused during a shot. A stocked item is used first, then 100 coins; with neither, the
        // shop opens and nothing is applied.
        if (isShot) {
            return;
        }

        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

        // Only one power-up per turn; the click sound above still plays when this returns.
        if (isPowerUp) {
            return;
        }

        if (Vars.powerUp > 0) {
            Vars.powerUp--;
            PlayerPrefs.SetInt("powerUp", Vars.powerUp);
            setItem();
        } else {
            if (Vars.coin >= 100) {
                Vars.coin -= 100;
                PlayerPrefs.SetInt("coin", Vars.coin);
                LoadVars.Instance.useCoin();
            } else {
                shopInit();
                return;
            }
        }

        isPowerUp = true;

        // Power 2 makes balls fired in this shot red, and resetShot sets power back to 1
        // afterwards.
        Vars.power = 2;
        obj.GetComponent<UISprite>().alpha = 0.5f;
        ballPos.GetComponent<UISprite>().color = Color.red;

        itemEffect.color = Color.red;
        itemEffect.GetComponent<Animation>().Play("addBall");

        AndroidGoogleAnalytics.Instance.SendEvent ("USE ITEM ", "CLASSIC", "POWER UP", 1);
    }

    private void hpDown() {
        // Acts at once and can be used more than once per turn, paid like powerUp. Each brick in
        // brickArr loses hp / 3 with a minimum of 3: hp 30 drops to 20, hp 7 to 4, and hp 2 to -1,
        // which removes it.
        if (isShot) {
            return;
        }

        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

        if (Vars.hpDown > 0) {
            Vars.hpDown--;
            PlayerPrefs.SetInt("hpDown", Vars.hpDown);
            setItem();
        } else {
            if (Vars.coin >= 100) {
                Vars.coin -= 100;
                PlayerPrefs.SetInt("coin", Vars.coin);
                LoadVars.Instance.useCoin();
            } else {
                shopInit();
                return;
            }
        }

        int n = brickArr.Count;
        // Emptied bricks are collected and removed after the loop, because removeBrick takes
        // entries out of brickArr, which the loop is still indexing; each removed brick also
        // scores through the combo.
        List<GameObject> hpDownRemoveArr = new List<GameObject>();

        for (int i = 0; i < n; i++) {
            int _hpDownAmt = brickArr[i].GetComponent<BRICK>().hp / 3;
            if (_hpDownAmt < 3) {
                _hpDownAmt = 3;
            }
            brickArr[i].GetComponent<BRICK>().hp -= _hpDownAmt;
            brickArr[i].GetComponent<BRICK>().hpTxt.text = brickArr[i].GetComponent<BRICK>().hp.ToString();
            brickArr[i].GetComponent<BRICK>().setColor();
            if (brickArr[i].GetComponent<BRICK>().hp <= 0) {
                hpDownRemoveArr.Add(brickArr[i]);
            }
        }

        foreach (GameObject _obj in hpDownRemoveArr) {
            removeBrick(_obj);
        }

        gamePanel.GetComponent<Animation>().Play("hpDown");
        AndroidGoogleAnalytics.Instance.SendEvent("USE ITEM ", "CLASSIC", "HP DOWN", 1);
    }

    private void add30(GameObject obj) {

        if (isShot) {
            return;
        }

        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

        if (isAdd30) {
            return;
        }

        if (Vars.addBall > 0) {
            Vars.addBall--;
            PlayerPrefs.SetInt("addBall", Vars.addBall);
            setItem();
        } else {
            if (Vars.coin >= 100) {
                Vars.coin -= 100;
                PlayerPrefs.SetInt("coin", Vars.coin);
                LoadVars.Instance.useCoin();
            } else {
                shopInit();
                return;
            }
        }

        isAdd30 = true;
        curBallCount += 30;
        ballCountTxt.text = "x" + curBallCount.ToString();
        obj.GetComponent<UISprite>().alpha = 0.5f;

        itemEffect.color = Color.white;
        itemEffect.GetComponent<Animation>().Play("addBall");

        AndroidGoogleAnalytics.Instance.SendEvent("USE ITEM ", "CLASSIC", "PLUS BALL", 1);
    }

    private void btnHide(GameObject btn) {
        // Snaps the button to y -576 and slides it 300 down to -876 in 0.3 seconds; an existing
        // tween is destroyed first so two tweens never drive the same position.
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -576f, 0f);
        if (btn.GetComponent<TweenPosition>()) {
            Destroy(btn.GetComponent<TweenPosition>());
        }
        TweenPosition tp = btn.AddComponent<TweenPosition>();
        tp.from = btn.transform.localPosition;
        tp.to = btn.transform.localPosition + new Vector3(0, -300, 0);
        tp.duration = 0.3f;
        tp.enabled = true;
    }

    private void btnShow(GameObject btn) {
        // The reverse of btnHide: snaps to -876 and slides 300 up to the resting point at -576.
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -876f, 0f);
        if (btn.GetComponent<TweenPosition>()) {
            Destroy(btn.GetComponent<TweenPosition>());
        }
        TweenPosition tp = btn.AddComponent<TweenPosition>();
        tp.from = btn.transform.localPosition;
        tp.to = btn.transform.localPosition + new Vector3(0, 300, 0);
        tp.duration = 0.3f;
        tp.enabled = true;
    }

    private void gameOver() {
        // gameEnd stops aiming in Update and makes later calls return here; timeScale goes back to
        // 1 because the grid shift can end the game while a speed-up is active.
        if (gameEnd) {
            return;
        }
        Time.timeScale = 1f;
        gameEnd = true;
        gameResultTxt.text = "CONTINUE?";

        Invoke("showContinuePanel", 0.5f);
        result_star.SetActive(false);
        result_fail.SetActive(false);
        result_continue.SetActive(true);
        continueGauge.fillAmount = 1f;
        // The cost shown here is the same formula continueGame charges, so the label and the
        // deduction agree.
        int _continueAmt = 100 + continueTime * 100;
        continueCostTxt.text = _continueAmt.ToString();
        continueTimer = 10f;

        // A new best is saved and passed to NativeManager before the panel fills the best and
        // current score labels.
        if (Vars.classicBest < score) {
            Vars.classicBest = score;
            PlayerPrefs.SetInt("classicBest", Vars.classicBest);
            NativeManager.Instance.sendClassicScore(Vars.classicBest);
        }

        if (score > 30000) {
            AndroidGoogleAnalytics.Instance.SendEvent("CLASSIC ", "30000 UP", "1", 1);
        } else if (score > 10000) {
            AndroidGoogleAnalytics.Instance.SendEvent("CLASSIC ", "10000 UP", "1", 1);
        } else {
            AndroidGoogleAnalytics.Instance.SendEvent("CLASSIC ", "10000 DOWN", "1", 1);
        }

        bestScoreTxt.text = Vars.classicBest.ToString();
        getScoreTxt.text = score.ToString();
    }

    private void showContinuePanel() {
        AdMobManager.Instance.bannerShow_1();
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_continue"), 1f);
        resultPanel.SetActive(true);
    }

    private void continueGame() {
        // The cost is computed before continueTime rises, so the first continue costs 100 and the
        // next one 200.
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

        int _amt = 100 + continueTime * 100;
        if (Vars.coin >= _amt) {
            Vars.coin -= _amt;
            PlayerPrefs.SetInt("coin", Vars.coin);
            checkCoin();
            continueTime++;
            StartCoroutine(gameContinue());
            AndroidGoogleAnalytics.Instance.SendEvent("CONTINUE", "CLASSIC", _amt.ToString(), 1);
            LoadVars.Instance.useCoin();
        } else {
            shopInit();
        }

    }

    private void checkContinueGuage() {
        // The gauge shows timer / 7, so it is half full at 3.5 seconds left; at zero the offer
        // closes into the final game-over panel.
        continueGauge.fillAmount = continueTimer / 7;
        if (continueTimer <= 0) {
            continueClose();
        }
    }

    private void closeContinuePanel() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        continueClose();
    }

    private void continueClose() {
        // Setting the timer to 0 stops the countdown in Update and makes the next Escape go home
        // instead of declining again.
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_gameOver"), 1f);
        continueTimer = 0f;
        gameResultTxt.text = "GAME  OVER";
        result_star.SetActive(false);
        result_fail.SetActive(true);
        result_continue.SetActive(false);
        AdMobManager.Instance.bannerShow_2();
    }

    private IEnumerator gameContinue() {
        // Clears the bottom of the board, rows 10 and below. Bricks from brickArr there get a pop
        // effect, and any other object there, such as an item, is destroyed without one. The grid
        // cells of listed bricks are nulled first, so the second pass only finds the unlisted
        // ones.
        AdMobManager.Instance.bannerShow_1();
        continueTimer = 0;

        resultPanel.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        List<GameObject> continueRemoveArr = new List<GameObject>();

        for (int i = 0; i < brickArr.Count; i++) {
            if (brickArr[i].GetComponent<BRICK>().y >= 10) {
                continueRemoveArr.Add(brickArr[i]);
                BRICK _brick = brickArr[i].GetComponent<BRICK>();
                Vars.bricksArr[_brick.x, _brick.y] = null;
            }
        }

        for (int i = 0; i < gridX; i++) {
            for (int j = 10; j < gridY; j++) {
                if (Vars.bricksArr[i, j] != null) {
                    Destroy(Vars.bricksArr[i, j].gameObject);
                    Vars.bricksArr[i, j] = null;
                }
            }
        }

        for (int i = 0; i < continueRemoveArr.Count; i++) {
            GameObject effect = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
            effect.transform.localPosition = continueRemoveArr[i].transform.localPosition;
            brickArr.Remove(continueRemoveArr[i]);

            Destroy(continueRemoveArr[i]);

            // If the last counted brick was among those removed, the continue ends in a stage
            // clear.
            if (brickArr.Count == 0) {
                isClear = true;
                StartCoroutine(stageClear());
            }
        }

        danger.SetActive(false);

        // After one more second gameEnd and isShot are cleared, which lets the player aim again.
        yield return new WaitForSeconds(1f);

        gameEnd = false;
        isShot = false;
    }

    private IEnumerator stageClear() {
        // Runs at double speed: the first wait of 0.1 * 2 = 0.2 scaled seconds is 0.1 real
        // seconds, the second of 0.7 scaled seconds is 0.35 real seconds, and then normal speed
        // returns. The three stars start hidden, and a new best is saved without being sent on.
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_win"), 1f);
        gameResultTxt.text = "LEVEL " + Vars.selectStage.ToString();
        Time.timeScale = 2f;
        gameEnd = true;
        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000f);
        isShot = true;
        yield return new WaitForSeconds(0.1f * Time.timeScale);
        showResultPanel();
        result_star.SetActive(true);
        result_star.transform.Find("star_1").GetComponent<UISprite>().enabled = false;
        result_star.transform.Find("star_2").GetComponent<UISprite>().enabled = false;
        result_star.transform.Find("star_3").GetComponent<UISprite>().enabled = false;
        result_continue.SetActive(false);
        result_fail.SetActive(false);
        yield return new WaitForSeconds(0.7f);
        Time.timeScale = 1f;

        if (Vars.classicBest < score) {
            Vars.classicBest = score;
            PlayerPrefs.SetInt("classicBest", Vars.classicBest);
        }
    }

    private void showResultPanel() {
        AdMobManager.Instance.bannerShow_2();
        resultPanel.SetActive(true);
    }

    private void replay() {
        // The round restarts through gameInit half a second later.
        AdMobManager.Instance.ShowInterstitialAd();
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("gameInit", 0.5f);
    }

    private void nextStage() {
        // A full-screen ad is shown once enough rounds have been played, needing 4 rounds up to
        // stage 10, 3 up to stage 30 and 2 beyond; otherwise the banner is shown.
        if (Vars.selectStage <= 10) {
            if (Vars.playTime >= 4) {
                AdMobManager.Instance.ShowInterstitialAd();
            } else {
                AdMobManager.Instance.bannerShow_1();
            }
        } else if (Vars.selectStage <= 30) {
            if (Vars.playTime >= 3) {
                AdMobManager.Instance.ShowInterstitialAd();
            } else {
                AdMobManager.Instance.bannerShow_1();
            }
        } else {
            if (Vars.playTime >= 2) {
                AdMobManager.Instance.ShowInterstitialAd();
            } else {
                AdMobManager.Instance.bannerShow_1();
            }
        }

        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Vars.selectStage++;
        Invoke("loadStage", 0.1f * Time.timeScale);
    }

    private void pauseGame() {
        // These button handlers play the click sound, then run the real action about 0.1 real
        // seconds later.
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("pause", 0.1f * Time.timeScale);
    }

    private void resumeGame() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("resume", 0.1f * Time.timeScale);
    }

    private void goHome() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("home", 0.1f * Time.timeScale);
    }

    private void pause() {
        // Ignored once the game has ended or while the shop is open; Vars.pause is also read by
        // closeShop to return to this panel.
        if (gameEnd) {
            return;
        }

        if (isShop) {
            return;
        }

        AdMobManager.Instance.bannerShow_2();
        Vars.pause = true;
        isPause = true;
        pausePanel.SetActive(true);
    }

    private void resume() {
        AdMobManager.Instance.bannerShow_1();
        Vars.pause = false;
        isPause = false;
        pausePanel.SetActive(false);
    }

    private void home() {
        AdMobManager.Instance.ShowInterstitialAd();
        SceneManager.LoadScene("TITLE");
    }

    private void changeDay() {
        // Moves to the next color set and wraps at ColorManager.minColor.Length, so with 3 sets
        // the index goes 0, 1, 2, 0. It is saved, then bricks, the launcher and balls in flight
        // are repainted.
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

        Vars.colorNum++;

        if (Vars.colorNum == ColorManager.minColor.Length) {
            Vars.colorNum = 0;
        }

        PlayerPrefs.SetInt("colorNum", Vars.colorNum);
        ColorManager.makeColor();

        for (int i = 0; i < brickArr.Count; i++) {
            brickArr[i].GetComponent<BRICK>().setColor();
        }

        setDay();

        ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        for (int i = 0; i < ballList.Count; i++) {
            ballList[i].GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        }
    }

    private void setDay() {
        guide.setColor();
    }

    private void setItem() {
        // For each item, a stocked count shows as xN centred; with none left, the coin icon
        // appears with the price 100, the same coin cost the item handlers charge, moved 15 units
        // right.
        if (Vars.hpDown > 0) {
            item_hpDown.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_hpDown.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.hpDown;
            item_hpDown.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        } else {
            item_hpDown.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_hpDown.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_hpDown.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }

        if (Vars.addBall > 0) {
            item_addBall.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_addBall.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.addBall;
            item_addBall.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        } else {
            item_addBall.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_addBall.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_addBall.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }

        if (Vars.powerUp > 0) {
            item_powerUp.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_powerUp.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.powerUp;
            item_powerUp.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        } else {
            item_powerUp.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_powerUp.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_powerUp.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }

        if (Vars.undo > 0) {
            undoBtn.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            undoBtn.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.undo;
            undoBtn.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        } else {
            undoBtn.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            undoBtn.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            undoBtn.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }
    }

    private void shopOpen() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        shopInit();
    }

    private void shopInit() {
        // isShop blocks input and freezes the continue countdown. The panel is activated before
        // the price labels are looked up, since GameObject.Find only finds active objects; iapCost
        // entries 0 to 5 fill the coin tab and 6 and 7 the pack tab.
        isShop = true;
        shopPanel.SetActive(true);
        if (shopType == 1) {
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
        } else if (shopType == 2) {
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

    private void setCoin() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        // Switching to the tab already shown only plays the click sound; setPack below works the
        // same for tab 2.
        if (shopType == 1) {
            return;
        }

        shopType = 1;
        shopInit();
    }

    private void setPack() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        if (shopType == 2) {
            return;
        }

        shopType = 2;
        shopInit();
    }

    private void closeShop() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        // If the game was paused when the shop opened, the pause panel comes back; undo sets
        // Vars.pause before opening the shop for this reason.
        isShop = false;
        shopPanel.SetActive(false);
        if (Vars.pause) {
            pauseGame();
        }
    }

    private void buyCoin(GameObject obj) {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        // The character at index 7 of the button name is the product number, so a button named
        // buyBtn_3 gives 3.
        buyIdx = int.Parse(obj.name.Substring(7, 1));
        // isPuchase locks input until one of the result handlers runs closeResult 2 seconds after
        // the result is shown.
        isPuchase = true;
        NativeManager.Instance.Puchase(buyIdx, this.gameObject);
    }

    private void puchaseComplete() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
        int _amt = 0;
        // Coin reward per product; products 7 and 8 also add 3 or 15 of each item, and any other
        // index adds 0 coins.
        switch (buyIdx) {
            case 1:
                _amt = 300;
                break;
            case 2:
                _amt = 550;
                break;
            case 3:
                _amt = 1150;
                break;
            case 4:
                _amt = 3600;
                break;
            case 5:
                _amt = 6250;
                break;
            case 6:
                _amt = 15000;
                break;
            case 7:
                _amt = 500;
                break;
            case 8:
                _amt = 2000;
                break;
        }

        Vars.coin += _amt;
        PlayerPrefs.SetInt("coin", Vars.coin);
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
        // When the country code contains kr or jp, that code is added to the result sprite name;
        // otherwise the base sprite is kept.
        string countryCode = NativeManager.Instance.countryCode.ToLower();

        if (countryCode.Contains("kr")) {
            shopResultImg.spriteName += "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        } else if (countryCode.Contains("jp")) {
            shopResultImg.spriteName += "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }

        Invoke("closeResult", 2f);
    }

    private void puchaseFailed() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
        shopResultPanel.SetActive(true);
        resultTxt.text = "PUCHASE\nFAILED!!\n\nTRY AGAIN";

        shopResultImg.spriteName = "puchase03";
        shopResultImg.MakePixelPerfect();
        string countryCode = NativeManager.Instance.countryCode.ToLower();

        if (countryCode.Contains("kr")) {
            shopResultImg.spriteName += "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        } else if (countryCode.Contains("jp")) {
            shopResultImg.spriteName += "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }

        Invoke("closeResult", 2f);
    }

    private void puchaseCancel() {
        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
        shopResultPanel.SetActive(true);
        resultTxt.text = "PUCHASE\nCANCEL!!";

        shopResultImg.spriteName = "puchase02";
        shopResultImg.MakePixelPerfect();
        string countryCode = NativeManager.Instance.countryCode.ToLower();

        if (countryCode.Contains("kr")) {
            shopResultImg.spriteName += "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        } else if (countryCode.Contains("jp")) {
            shopResultImg.spriteName += "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }

        Invoke("closeResult", 2f);
    }

    private void closeResult() {
        // Ends the purchase lock and forgets the product number.
        shopResultPanel.SetActive(false);
        isPuchase = false;
        buyIdx = 0;
    }

    private void checkCoin() {
        // Keeps the shop and game-over coin labels in step after any coin change.
        shopCoinTxt.text = Vars.coin.ToString();
        gameOverCoinTxt.text = Vars.coin.ToString();
    }

    private void share() {
        AndroidSocialGate.StartShareIntent("BRICKS BREAK KING", "https://play.google.com/store/apps/details?id=com.lormelin.newbricks2", string.Empty);
    }

    private void makeUndoData() {
        // Stores each cell as type * 1000 + hp, or 0 for empty. Open type 22 and 26 bricks are
        // saved as 23 and 27, so the rebuild recreates them already open; a type 1 brick with hp
        // 45 is stored as 1045.
        UNDO_DATA.ballCount = shotBallCount;
        UNDO_DATA.undoBrick = new int[gridX, gridY];

        for (int i = 0; i < gridX; i++) {
            for (int j = 0; j < gridY; j++) {
                if (Vars.bricksArr[i,j] != null) {
                    int _type = Vars.bricksArr[i, j].type;
                    if (_type == 22 && Vars.bricksArr[i, j].isOpen) {
                        _type = 23;
                    }
                    if (_type == 26 && Vars.bricksArr[i, j].isOpen) {
                        _type = 27;
                    }
                    UNDO_DATA.undoBrick[i, j] = _type * 1000 + Vars.bricksArr[i, j].hp;
                } else {
                    UNDO_DATA.undoBrick[i, j] = 0;
                }
            }
        }
    }

    private void undo() {
        // Allowed only during a shot, paid with a stocked undo or 100 coins. Without coins the
        // game pauses and the shop opens, so closing the shop returns to the pause panel.
        if (!isShot) {
            return;
        }

        if (Vars.undo > 0) {
            Vars.undo--;
            PlayerPrefs.SetInt("undo", Vars.undo);
            setItem();
            AndroidGoogleAnalytics.Instance.SendEvent("UNDO_free", "CLASSIC", "1", 1);
        } else {
            if (Vars.coin >= 100) {
                Vars.coin -= 100;
                PlayerPrefs.SetInt("coin", Vars.coin);
                AndroidGoogleAnalytics.Instance.SendEvent("UNDO", "CLASSIC", "1", 1);
                LoadVars.Instance.useCoin();
            } else {
                Vars.pause = true;
                isPause = true;

                shopInit();
                return;
            }
        }
        

        AudioManager.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1f);
        // Stops spawning, removes the balls in flight and clears the anchor, then puts the speed,
        // buttons and launcher back as they were when the shot began.
        if (shotRoutine != null) {
            StopCoroutine(shotRoutine);
            shotRoutine = null;
        }

        for (int i = 0; i < ballList.Count; i++) {
            ballList[i].remove();
        }

        firstBall = null;

        Time.timeScale = Vars.startTimeScale;
        btnShow(item_powerUp);
        btnShow(item_hpDown);
        btnShow(item_addBall);
        btnHide(callBallBtn);
        btnHide(undoBtn);
        
        
        CancelInvoke();
        resetBallCount.enabled = false;
        // The launcher returns to the point saved in shot and the label shows curBallCount again,
        // since no balls were spent.
        ballPos.transform.localPosition = makeBallPos;
        ballCountTxt.text = "x" + curBallCount.ToString();

        danger.SetActive(false);

        // Pickups from the undone shot are destroyed, so they never reach the launcher.
        for (int i = 0; i < addBallList.Count; i++) {
            Destroy(addBallList[i]);
        }

        //블럭그리기
        foreach (Transform child in gamePanel.transform) {
            Destroy(child.gameObject);
        }

        brickArr = new List<GameObject>();
        Vars.bricksArr = new BRICK[gridX, gridY];
        for (int i = 0; i < gridX; i++) {
            for (int j = 0; j < gridY; j++) {
                Vars.bricksArr[i, j] = null;
            }
        }

        // Every panel child was destroyed above, so the board is rebuilt cell by cell from the
        // snapshot with the same decoding and placement as makeMoreBlock, without the intro
        // animation.
        for (int i = 0; i < gridX; i++) {
            for (int j = 0; j < gridY; j++) {
                if (UNDO_DATA.undoBrick[i,j] > 0) {
                    makeType = UNDO_DATA.undoBrick[i, j] / 1000;
                    makeHp = UNDO_DATA.undoBrick[i, j] % 1000;

                    if (makeType == 1) {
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

                    makeBrick.transform.localPosition = new Vector2(startX + i * 65, startY - j * 65);
                    makeBrick.name = "BRICK_" + i + "," + j;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(makeHp);
                    _makeBrick.setItem(makeType);
                    _makeBrick.x = i;
                    _makeBrick.y = j;
                    Vars.bricksArr[i, j] = _makeBrick;

                    // Item bricks and type 25 are again kept out of brickArr, so the rebuilt list
                    // matches the counted bricks of the snapshot.
                    if (makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25) {

                    } else {
                        brickArr.Add(makeBrick);
                    }

                    makeBrick = null;
                    _makeBrick = null;
                }
            }
        }

        checkColor();
        // isShot false lets the player aim the same turn again; startLine is unchanged, so no new
        // row is added.
        isShot = false;
        System.GC.Collect();
    }

    private void setLocal()
    {
        // The title image stays hidden unless the country code contains kr or jp. In that case the
        // code is added to the title and every localImgs sprite name, and the first three of those
        // are scaled to 1.2.
        titleImg.enabled = false;
        string countryCode = NativeManager.Instance.countryCode.ToLower();

        if (countryCode.Contains("kr"))
        {
            titleImg.spriteName += "_" + countryCode;
            titleImg.MakePixelPerfect();
            titleImg.enabled = true;
            for (int i = 0; i < localImgs.Length; i++)
            {
                localImgs[i].spriteName += "_" + countryCode;
                localImgs[i].MakePixelPerfect();
                if (i < 3)
                {
                    localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1);
                }
            }
            Debug.Log("SET KR");
        }
        else if (countryCode.Contains("jp"))
        {
            titleImg.spriteName += "_" + countryCode;
            titleImg.MakePixelPerfect();
            titleImg.enabled = true;

            for (int i = 0; i < localImgs.Length; i++)
            {
                localImgs[i].spriteName += "_" + countryCode;
                localImgs[i].MakePixelPerfect();
                if (i < 3)
                {
                    localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1);
                }
            }
            Debug.Log("SET JP");
        }
    }
}
