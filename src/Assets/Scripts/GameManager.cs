/*
 * Runs one stage of a brick-breaking game: it builds an 11 by 14 brick grid from level data, turns
 * a drag on screen into a launch angle, fires a stream of pooled balls, and after every fired ball
 * is back drops bricks one row and brings in the next level row. The grid lives in the shared
 * Vars.bricksArr, indexed [column,row], while brickArr holds only the bricks that count toward
 * clearing. Outside code reports hits and returns through removeBrick, removeBall, inHole, addBall
 * and ballAdd. A turn runs shot(), then removeBall until all fired balls are back, then resetShot,
 * then moveBricks after a delay, and isShot blocks aiming for that whole cycle. Paid items, undo,
 * continuing after a loss and the purchase shop spend Vars.coin or item counts saved with
 * PlayerPrefs, and many methods are reached by name through Invoke strings, so renaming them
 * silently breaks those calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Bricks that count toward clearing and toward the colour range; item types 11 to 16 and type
    /// 25 are kept out, so a stage clears when this list is empty and startLine is 0.
    /// </summary>
    private List<GameObject> brickArr = new List<GameObject>();
    /// <summary>
    /// Grid size is 11 columns by 14 rows; Vars.bricksArr uses these bounds and bomb treats column
    /// 10 as the right edge.
    /// </summary>
    private int gridX = 11;
    private int gridY = 14;
    /// <summary>
    /// Local position of cell (0,0); cells are 65 units apart, x growing right and rows growing
    /// downward, so cell (3,2) sits at (-325 + 195, 310 - 130) = (-130, 180).
    /// </summary>
    private float startX = -325f;
    private float startY = 310f;
    private Vector2 touchPos = new Vector2(0f, 0f);
    /// <summary>
    /// Balls fired per shot; makeStage resets it from the level's startBall, ballAdd raises it by
    /// one and add30 raises it by 30 for a single shot.
    /// </summary>
    private int curBallCount = 50;
    /// <summary>
    /// Balls launched in the current shot that are not back yet; removeBall drops each one on
    /// return, and callBall, undo and changeDay walk this list.
    /// </summary>
    private List<BallScript> ballList = new List<BallScript>();
    /// <summary>
    /// Launch point saved when a shot starts; undo puts the ball marker back here.
    /// </summary>
    private Vector3 makeBallPos = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Pickups created by addBall during a shot; resetShot sends each toward the new launch point
    /// and undo destroys them.
    /// </summary>
    private List<GameObject> addBallList = new List<GameObject>();
    /// <summary>
    /// Shop tab that shopInit shows: 1 is the coin list, 2 is the pack list.
    /// </summary>
    private int shopType = 1;

    /// <summary>
    /// When nonzero, this value replaces the aimed angle in touchMove and so also skips the 7 to
    /// 173 clamp.
    /// </summary>
    public float aaa;

    private int score;

    /// <summary>
    /// Bonus that grows by 10 for each brick removed; shot start and gameInit set it back to 0, so
    /// three bricks broken in one shot add 10 + 20 + 30 = 60 to score.
    /// </summary>
    private int combo;

    public GameObject reviewPanel;

    public GameObject gamePanel;

    public GameObject framePanel;

    public GameObject uipanel;

    public GameObject ballPrefab;

    public GameObject speedUp;

    public GameObject resultPanel;

    public GameObject pausePanel;

    public GameObject shopPanel;

    public GameObject danger;

    public GameObject bg;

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

    public UILabel stageTxt;

    public UILabel resetBallCount;

    public StarObj starObj;

    public GameObject[] popEffect;

    public GameObject item_hpDown;

    public GameObject item_addBall;

    public GameObject item_powerUp;

    public GameObject callBallBtn;

    public GameObject undoBtn;

    public GameObject remailLine;

    /// <summary>
    /// Index of the next level row to bring in; makeStage reads it from the level, moveBricks
    /// decrements it once per turn, and 0 means no rows remain to come.
    /// </summary>
    private int startLine;

    /// <summary>
    /// Scratch values reused while instantiating a brick; each build loop nulls the object
    /// references after the brick is placed.
    /// </summary>
    private GameObject makeBrick;

    private BRICK _makeBrick;

    private int makeType;

    private int makeHp;

    public GameObject point;

    public GameObject ballPos;

    public GuideLine guide;

    /// <summary>
    /// Launch angle in degrees from the positive x axis; touchMove keeps it between 7 and 173 so
    /// shots never go flat.
    /// </summary>
    private float shotAngle;

    /// <summary>
    /// Touch position converted into the 720 by 1280 layout space used by the panels.
    /// </summary>
    private float px;

    private float py;

    /// <summary>
    /// True from the moment a shot fires until moveBricks or undo clears it, and set again by
    /// stageClear; while true, aiming is frozen and the item buttons do nothing.
    /// </summary>
    private bool isShot;

    /// <summary>
    /// Running shot() coroutine; shot() nulls it after the last launch and callBall and undo null
    /// it when stopping early, and removeBall only ends the turn once it is null.
    /// </summary>
    private Coroutine shotRoutine;

    /// <summary>
    /// Number of balls planned for this shot; firedBallCount below is the number actually launched,
    /// which is lower when the shot is cut short.
    /// </summary>
    private int shotBallCount;

    private int firedBallCount;

    private GameObject makeBall;

    /// <summary>
    /// Speed-up steps already applied this shot, from 0 to 2.
    /// </summary>
    private int speedUpTime;

    /// <summary>
    /// Balls back so far this shot; compared with firedBallCount to detect the end of the turn.
    /// </summary>
    private int removeBallCount;

    /// <summary>
    /// First ball to come back this shot; it marks where the next shot starts and later returning
    /// balls roll to it.
    /// </summary>
    private GameObject firstBall;

    /// <summary>
    /// Counts pickups created by addBall.
    /// </summary>
    private int addBallNum;

    public UISprite itemEffect;

    /// <summary>
    /// isPowerUp and isAdd30 mark items bought for the current shot only; resetShot undoes their
    /// effect and clears them.
    /// </summary>
    private bool isPowerUp;

    public GameObject hpDownEffect;

    private bool isAdd30;

    public GameObject result_star;

    public GameObject result_continue;

    public GameObject result_fail;

    public UILabel gameResultTxt;

    /// <summary>
    /// Seconds left to accept a continue after a loss; Update counts it down only while the shop is
    /// closed.
    /// </summary>
    private float continueTimer;

    /// <summary>
    /// Continues already bought on this stage; each one raises the next cost by 100.
    /// </summary>
    private int continueTime;

    public UILabel continueCostTxt;

    public UISprite continueGauge;

    /// <summary>
    /// Set once the stage is lost or cleared; blocks touches and pause and changes what Escape
    /// does.
    /// </summary>
    private bool gameEnd;

    /// <summary>
    /// Set when the last counted brick is removed and no level rows remain.
    /// </summary>
    private bool isClear;

    private bool isPause;

    public UISprite dayImg;

    private bool isShop;

    /// <summary>
    /// True while a store purchase is in progress; blocks Escape and touches until closeResult
    /// runs.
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
    /// Product being bought, read from the button name or fixed to 9 for the double offer;
    /// puchaseComplete picks the reward from it.
    /// </summary>
    private int buyIdx;

    private bool isReview;

    /// <summary>
    /// Stage numbers of the first and second failures recorded by continueClose; stageClear zeroes
    /// both.
    /// </summary>
    private int firstFailedStageNum;

    private int secondFailedStageNum;

    public GameObject doubleChanceObj;

    public UILabel doubleChanceCostTxt;

    public UISprite shopResultImg;

    /// <summary>
    /// Localized sprites; index 4 heads the stage label, index 14 heads the result label, and the
    /// first three are enlarged for Korean and Japanese.
    /// </summary>
    public UISprite[] localImgs;

    /// <summary>
    /// Loads shared settings when the screen width factor has not been set yet, registers this
    /// object as the active manager and scales the panels to the screen.
    /// </summary>
    private void Awake()
    {
        if (Vars.screenWid == 0f)
        {
            Singleton<LoadVars>.Instance.Init();
        }
        Application.targetFrameRate = 120;
        Vars.gameManager = GetComponent<GameManager>();
        // Nulling the other mode managers leaves this one as the only manager shared code reaches
        // through Vars.
        Vars.oneShotManager = null;
        Vars.classicManager = null;
        Vars.multiManager = null;
        bg.transform.localScale = new Vector3(Vars.screenWid, 1f, 1f);
        // A width factor above 1 stretches the panels horizontally only; at 1 or below they shrink
        // evenly on both axes so the layout keeps its proportions.
        if (Vars.screenWid > 1f)
        {
            gamePanel.transform.localScale = new Vector3(Vars.screenWid, 1f, 1f);
            framePanel.transform.localScale = new Vector3(Vars.screenWid, 1f, 1f);
            uipanel.transform.localScale = new Vector3(Vars.screenWid, 1f, 1f);
        }
        else
        {
            gamePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1f);
            framePanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1f);
            uipanel.transform.localScale = new Vector3(Vars.screenWid, Vars.screenWid, 1f);
        }
        SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendView("STAGE");
        reviewPanel.SetActive(false);
    }

    /// <summary>
    /// Initializes the ball pool first, since shot() pops balls from it, then applies the guide
    /// colour and localized sprites before asking Levels to load the selected stage.
    /// </summary>
    private void Start()
    {
        Singleton<ObjectPool>.Instance.init();
        setDay();
        setLocal();
        loadStage();
        setItem();
    }

    private void loadStage()
    {
        // Stage 0 means none was chosen, so stage 555 is loaded instead.
        if (Vars.selectStage == 0)
        {
            Vars.selectStage = 555;
        }
        Singleton<Levels>.Instance.Load(Vars.selectStage);
    }

    /// <summary>
    /// Puts the stage back to its opening state: hides every overlay, stops any running shot,
    /// rebuilds the bricks through makeStage and restores item and button positions; replay calls
    /// it by name 0.5 seconds after its ad logic.
    /// </summary>
    private void gameInit()
    {
        remailLine.SetActive(false);
        resultPanel.SetActive(false);
        pausePanel.SetActive(false);
        shopPanel.SetActive(false);
        danger.SetActive(false);
        // Continue pricing starts over for each attempt, so the first continue costs 100 again.
        continueTime = 0;
        gameOverCoinTxt.text = Vars.coin.ToString();
        isPause = false;
        Vars.pause = false;
        isClear = false;
        // Stopping the old coroutine keeps balls from a previous attempt from being fired into the
        // new one.
        if (shotRoutine != null)
        {
            StopCoroutine(shotRoutine);
        }
        // y -496 is the launch row; resetShot and callBall use the same value.
        ballPos.transform.localPosition = new Vector2(0f, -496f);
        firstBall = null;
        gameEnd = false;
        isShot = false;
        guide.checkHide();
        combo = 0;
        score = 0;
        scoreTxt.text = score.ToString();
        makeStage();
        starObj.set();
        // Power 1 is normal strength; powerUp sets 2, and shot() paints balls red while it holds.
        Vars.power = 1;
        item_powerUp.GetComponent<UISprite>().alpha = 1f;
        ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        item_addBall.GetComponent<UISprite>().alpha = 1f;
        // Item buttons start at y -576, the shown position, while the call and undo buttons start
        // at -876, the hidden position that btnHide and btnShow also use.
        item_powerUp.transform.localPosition = new Vector3(200f, -576f, 0f);
        item_hpDown.transform.localPosition = new Vector3(-200f, -576f, 0f);
        item_addBall.transform.localPosition = new Vector3(0f, -576f, 0f);
        callBallBtn.transform.localPosition = new Vector3(0f, -876f, 0f);
        undoBtn.transform.localPosition = new Vector3(284f, -876f, 0f);
        doubleChanceObj.SetActive(false);
    }

    /// <summary>
    /// Builds the opening grid from the loaded level: level rows startLine through startLine +
    /// showLine - 1 become grid rows 0 upward, so with startLine 5 and showLine 8, level rows 5 to
    /// 12 fill grid rows 0 to 7 and five rows wait to come in later.
    /// </summary>
    private void makeStage()
    {
        // playTime counts stage starts; replay and nextStage compare it with thresholds to choose
        // between a full-screen ad and a banner.
        Vars.playTime++;
        foreach (Transform child in gamePanel.transform)
        {
            // Destroy takes effect at the end of the frame, so the new bricks added below briefly
            // coexist with the old children.
            Destroy(child.gameObject);
        }
        // Cancels pending resetShot, moveBricks and showSpeedUp calls left from the previous
        // attempt.
        CancelInvoke();
        resetBallCount.enabled = false;
        Time.timeScale = Vars.startTimeScale;
        // A 0.008 second physics step gives 125 steps per second of game time.
        Time.fixedDeltaTime = 0.008f;
        curBallCount = Singleton<Levels>.Instance.startBall;
        stageTxt.text = Vars.selectStage.ToString();
        // Centres image plus number: with an image 120 wide and text 60 wide, w is 180, the image
        // goes to x -90 and the text starts at -90 + 120 + 5 = 35.
        int w = localImgs[4].width + stageTxt.width;
        localImgs[4].transform.localPosition = new Vector3(-(w / 2), 483f, 0f);
        stageTxt.transform.localPosition = localImgs[4].transform.localPosition + new Vector3(localImgs[4].width + 5, 0f, 0f);
        brickArr = new List<GameObject>();
        // Shared grid read elsewhere through Vars; each cell holds the BRICK at [column,row] or
        // null.
        Vars.bricksArr = new BRICK[gridX, gridY];
        for (int i = 0; i < gridX; i++)
        {
            for (int j = 0; j < gridY; j++)
            {
                Vars.bricksArr[i, j] = null;
            }
        }
        ballCountTxt.text = "x" + curBallCount;
        startLine = Singleton<Levels>.Instance.startLine;
        for (int i = 0; i < gridX; i++)
        {
            for (int j = 0; j < Singleton<Levels>.Instance.showLine; j++)
            {
                // Each level cell packs type * 1000 + hp, so 2015 means type 2, the first triangle
                // prefab, with 15 hp; zero means an empty cell.
                if (Singleton<Levels>.Instance.cubes[i, startLine + j] > 0)
                {
                    makeType = Singleton<Levels>.Instance.cubes[i, startLine + j] / 1000;
                    makeHp = Singleton<Levels>.Instance.cubes[i, startLine + j] % 1000;
                    // Types 1 to 5 pick the square and the four triangle prefabs, 11 to 19 the
                    // item prefab and 21 to 29 the object prefab.
                    switch (makeType)
                    {
                        case 1:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_rect);
                            break;
                        case 2:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_1);
                            break;
                        case 3:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_2);
                            break;
                        case 4:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_3);
                            break;
                        case 5:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_4);
                            break;
                        default:
                            if (makeType > 10 && makeType < 20)
                            {
                                makeBrick = NGUITools.AddChild(gamePanel, brick_item);
                            }
                            else if (makeType > 20 && makeType < 30)
                            {
                                makeBrick = NGUITools.AddChild(gamePanel, brick_obj);
                            }
                            break;
                    }
                    // Position uses the grid row j, not the level row, so the first shown level
                    // row always sits at the top of the board.
                    makeBrick.transform.localPosition = new Vector2(startX + i * 65, startY - j * 65);
                    makeBrick.name = "BRICK_" + i + "," + j;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(makeHp);
                    // setItem receives the full type so one prefab can serve every type in its
                    // range.
                    _makeBrick.setItem(makeType);
                    _makeBrick.x = i;
                    _makeBrick.y = j;
                    Vars.bricksArr[i, j] = _makeBrick;
                    // Item types 11 to 16 and type 25 stay in the grid but are kept out of
                    // brickArr, so they never block a clear and never affect the colour range.
                    if (!(makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25))
                    {
                        brickArr.Add(makeBrick);
                    }
                    makeBrick = null;
                    _makeBrick = null;
                }
            }
        }
        // The colour range is recomputed only after all bricks exist, since it depends on the
        // lowest and highest hp present.
        checkColor();
        GC.Collect();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameSet"), 1f);
        // On every 15th value of checkPlay, which nextStage raises, showReview gets a chance to
        // open its one-time panel.
        if (Vars.checkPlay % 15 == 0)
        {
            showReview();
        }
        // The LINE label tells how many level rows are still to come and is hidden once none
        // remain.
        if (startLine == 0)
        {
            remailLine.SetActive(false);
        }
        else
        {
            remailLine.SetActive(true);
            remailLine.GetComponent<UILabel>().text = "LINE : " + startLine;
        }
    }

    private void startBgm()
    {
    }

    /// <summary>
    /// Brings in one level row, the one at the already decremented startLine, as grid row 0 with
    /// the BRICK_IN animation; moveBricks calls it after resetShot has moved bricks down a row.
    /// </summary>
    private void makeMoreBlock()
    {
        for (int i = 0; i < gridX; i++)
        {
            // This inner loop runs once, so j is always 0 and every new brick lands in grid row 0.
            for (int j = 0; j < 1; j++)
            {
                if (Singleton<Levels>.Instance.cubes[i, startLine] > 0)
                {
                    makeType = Singleton<Levels>.Instance.cubes[i, startLine + j] / 1000;
                    makeHp = Singleton<Levels>.Instance.cubes[i, startLine + j] % 1000;
                    switch (makeType)
                    {
                        case 1:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_rect);
                            break;
                        case 2:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_1);
                            break;
                        case 3:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_2);
                            break;
                        case 4:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_3);
                            break;
                        case 5:
                            makeBrick = NGUITools.AddChild(gamePanel, brick_tri_4);
                            break;
                        default:
                            if (makeType > 10 && makeType < 20)
                            {
                                makeBrick = NGUITools.AddChild(gamePanel, brick_item);
                            }
                            else if (makeType > 20 && makeType < 30)
                            {
                                makeBrick = NGUITools.AddChild(gamePanel, brick_obj);
                            }
                            break;
                    }
                    makeBrick.transform.localPosition = new Vector2(startX + i * 65, startY - j * 65);
                    makeBrick.name = "BRICK_" + i + "," + j;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(makeHp);
                    _makeBrick.setItem(makeType);
                    _makeBrick.x = i;
                    _makeBrick.y = j;
                    Vars.bricksArr[i, j] = _makeBrick;
                    if (!(makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25))
                    {
                        brickArr.Add(makeBrick);
                    }
                    // Only bricks arriving mid-game play the entry animation; the opening grid in
                    // makeStage appears without it.
                    _makeBrick.brickAnim.Play("BRICK_IN");
                    makeBrick = null;
                    _makeBrick = null;
                }
            }
        }
        checkColor();
        if (startLine == 0)
        {
            remailLine.SetActive(false);
        }
        else
        {
            remailLine.SetActive(true);
            remailLine.GetComponent<UILabel>().text = "LINE : " + startLine;
        }
    }

    /// <summary>
    /// Finds the smallest and largest hp among counted bricks, stores them in ColorManager.startNum
    /// and endNum, then recolours each counted brick against that range; with hp 5, 40 and 12 the
    /// range is 5 to 40.
    /// </summary>
    private void checkColor()
    {
        // Zero means not set yet in the scan below, so the first brick seeds both ends; with no
        // counted bricks the range stays 0 to 0.
        ColorManager.startNum = 0;
        ColorManager.endNum = 0;
        ColorManager.makeColor();
        for (int i = 0; i < brickArr.Count; i++)
        {
            int hp = brickArr[i].GetComponent<BRICK>().hp;
            if (ColorManager.startNum == 0)
            {
                ColorManager.startNum = hp;
            }
            else
            {
                if (ColorManager.startNum > hp)
                {
                    ColorManager.startNum = hp;
                }
            }
            if (ColorManager.endNum == 0)
            {
                ColorManager.endNum = hp;
            }
            else
            {
                if (ColorManager.endNum < hp)
                {
                    ColorManager.endNum = hp;
                }
            }
        }
        // makeColor runs a second time so the palette is built from the real range found by the
        // scan.
        ColorManager.makeColor();
        for (int i = 0; i < brickArr.Count; i++)
        {
            brickArr[i].GetComponent<BRICK>().setColor();
        }
    }

    /// <summary>
    /// Counts down the continue timer, routes Escape to the topmost open screen, and passes touches
    /// to aiming only when no overlay or end state is active.
    /// </summary>
    private void Update()
    {
        // Time.deltaTime is scaled time, and gameOver resets the scale to startTimeScale before
        // the timer starts.
        if (continueTimer > 0f && !isShop)
        {
            continueTimer -= Time.deltaTime;
            checkContinueGuage();
        }
        // Escape order: an open purchase swallows it, then the shop closes, then an ended game
        // either declines the continue or goes home, then the prompt panel closes, and otherwise
        // pause toggles.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPuchase)
            {
                return;
            }
            if (isShop)
            {
                closeShop();
            }
            else
            {
                if (gameEnd)
                {
                    if (continueTimer > 0f)
                    {
                        continueClose();
                    }
                    else
                    {
                        home();
                    }
                }
                else
                {
                    if (isReview)
                    {
                        isReview = false;
                        reviewPanel.SetActive(false);
                    }
                    else
                    {
                        if (isPause)
                        {
                            resume();
                        }
                        else
                        {
                            pause();
                        }
                    }
                }
            }
        }
        if (!gameEnd)
        {
            if (!isShop)
            {
                if (!isPuchase)
                {
                    if (!isPause)
                    {
                        if (!isReview)
                        {
                            // On release, touchMove updates the aim from the final position before
                            // touchEnd fires, so the shot uses where the finger left the screen.
                            if (Input.GetMouseButtonUp(0))
                            {
                                touchPos.x = Input.mousePosition.x;
                                touchPos.y = Input.mousePosition.y;
                                touchMove(touchPos);
                                touchEnd(touchPos);
                            }
                            if (Input.GetMouseButton(0))
                            {
                                touchPos.x = Input.mousePosition.x;
                                touchPos.y = Input.mousePosition.y;
                                touchMove(touchPos);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts a screen position into layout space and moves the pointer there; while no shot is
    /// running and the pointer sits between the launch point and y 370, it updates the angle and
    /// the guide line.
    /// </summary>
    private void touchMove(Vector2 pos)
    {
        if (Vars.screenWid > 1f)
        {
            // Example: on a 1080 wide screen a touch at x 810 gives (810 - 540) * 720 / 1080 =
            // 180; Screen.width / 2 is integer division, so odd widths drop the half.
            px = (pos.x - Screen.width / 2) * (720f / Screen.width);
        }
        else
        {
            // For width factors of 1 or less, the layout is 720 * screenWid wide, matching the
            // uniform scaling set in Awake.
            px = (pos.x - Screen.width / 2) * (720f * Vars.screenWid / Screen.width);
        }
        // Example: on a 1920 tall screen a touch at y 1440 gives (1440 - 960) * 1280 / 1920 = 320.
        py = (pos.y - Screen.height / 2) * (1280f / Screen.height);
        point.transform.localPosition = new Vector2(px, py);
        if (!isShot)
        {
            // The band between the launch point and y 370 is the only area that aims; touches
            // outside it leave the last angle and the guide unchanged.
            if (point.transform.localPosition.y > ballPos.transform.localPosition.y)
            {
                if (point.transform.localPosition.y < 370f)
                {
                    // Angle from the launch point to the pointer; with the pointer above the
                    // launch point it falls between 0 and 180 degrees before the clamp.
                    shotAngle = Mathf.Rad2Deg * Mathf.Atan2(py - ballPos.transform.localPosition.y, px - ballPos.transform.localPosition.x);
                    // Clamping to 7 and 173 stops near-horizontal shots; a pointer almost level to
                    // the right giving 2 degrees becomes 7.
                    shotAngle = Mathf.Clamp(shotAngle, 7f, 173f);
                    if (aaa != 0f)
                    {
                        shotAngle = aaa;
                    }
                    guide.checkShow();
                    // The guide gets the launch x as well as the angle, since the launch point
                    // moves from turn to turn.
                    guide.setAngle(shotAngle, ballPos.transform.localPosition.x);
                }
            }
        }
    }

    /// <summary>
    /// Fires only when the release point passes the same band check as aiming, so a release below
    /// the launch point or above y 370 ends the drag without shooting; the check reads the pointer
    /// position that touchMove set just before.
    /// </summary>
    private void touchEnd(Vector2 pos)
    {
        py = (pos.y - Screen.height / 2) * (1280f / Screen.height);
        if (point.transform.localPosition.y > ballPos.transform.localPosition.y)
        {
            if (point.transform.localPosition.y < 370f)
            {
                shotBall();
            }
        }
    }

    /// <summary>
    /// isShot keeps a second shot coroutine from starting before the first shot's cycle has ended.
    /// </summary>
    private void shotBall()
    {
        if (!isShot)
        {
            isShot = true;
            guide.checkHide();
            shotRoutine = StartCoroutine(shot());
        }
    }

    /// <summary>
    /// Fires curBallCount balls one by one from the pool, Vars.timeStep apart, then hides the
    /// launch marker and schedules the first speed-up; undo data is captured here, before any ball
    /// moves, so undo can restore the grid as it was at launch.
    /// </summary>
    private IEnumerator shot()
    {
        // Swaps the item buttons out for the call-back and undo buttons for the duration of the
        // shot.
        btnHide(item_powerUp);
        btnHide(item_hpDown);
        btnHide(item_addBall);
        btnShow(callBallBtn);
        btnShow(undoBtn);
        combo = 0;
        firedBallCount = 0;
        // The count is fixed at launch, so balls gained by ballAdd during the shot only join the
        // next shot.
        shotBallCount = curBallCount;
        makeUndoData();
        removeBallCount = 0;
        ballList = new List<BallScript>();
        addBallList = new List<GameObject>();
        firstBall = null;
        makeBallPos = ballPos.transform.localPosition;
        for (int i = 0; i < shotBallCount; i++)
        {
            // Firing waits while paused; WaitForSeconds runs on scaled time.
            while (isPause)
            {
                yield return new WaitForSeconds(0.01f);
            }
            makeBall = Singleton<ObjectPool>.Instance.popBall();
            makeBall.name = "BALL_" + i;
            makeBall.transform.localPosition = makeBallPos;
            // Every ball gets the same angle and starting point, so the stream follows one path
            // until collisions split it.
            makeBall.GetComponent<BallScript>().setVelocity(shotAngle);
            ballList.Add(makeBall.GetComponent<BallScript>());
            // The counter shows balls still to fire: with 50 balls it reads x49 after the first
            // launch.
            ballCountTxt.text = "x" + (curBallCount - (i + 1)).ToString();
            if (Vars.power == 2)
            {
                makeBall.GetComponent<UISprite>().color = Color.red;
            }
            else
            {
                makeBall.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
            }
            // Counted after the ball is set up, so removeBall compares returns only against balls
            // that were really launched.
            firedBallCount++;
            yield return new WaitForSeconds(Vars.timeStep);
        }
        // y 2000 moves the marker off screen until resetShot places it at the first returned ball.
        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000f);
        speedUpTime = 0;
        // Invoke counts scaled time, so 3 * Time.timeScale keeps the wait near three real seconds
        // at the current scale.
        Invoke("showSpeedUp", 3f * Time.timeScale);
        // Nulling shotRoutine tells removeBall that no more balls are coming, so the turn can end
        // when the last one returns.
        shotRoutine = null;
        makeBall = null;
    }

    /// <summary>
    /// Raises the time scale in two steps during a long shot: the first call sets
    /// firstSpeedUpTimeScale and schedules itself 4 scaled-up seconds later, the second sets
    /// secondSpeedUTimeScale and stops; resetShot and undo cancel pending calls and restore
    /// startTimeScale.
    /// </summary>
    private void showSpeedUp()
    {
        if (speedUpTime != 2)
        {
            speedUp.GetComponent<UISprite>().enabled = true;
            speedUp.GetComponent<Animation>().Play("SpeedUp");
            speedUpTime++;
            if (speedUpTime == 1)
            {
                Time.timeScale = Vars.firstSpeedUpTimeScale;
                Invoke("showSpeedUp", 4f * Time.timeScale);
            }
            else
            {
                if (speedUpTime == 2)
                {
                    Time.timeScale = Vars.secondSpeedUTimeScale;
                }
            }
        }
    }

    /// <summary>
    /// Ends a turn once every fired ball is back: restores the time scale and buttons, clears
    /// one-shot items, moves the launch point to where the first ball landed, then either starts
    /// stageClear or drops bricks one row; moveBricks follows 0.5 scaled seconds later to bring in
    /// the next level row and allow aiming again.
    /// </summary>
    private void resetShot()
    {
        Time.timeScale = Vars.startTimeScale;
        // After a clear the item buttons stay hidden, since no further shot is possible.
        if (!isClear)
        {
            btnShow(item_powerUp);
            btnShow(item_hpDown);
            btnShow(item_addBall);
        }
        btnHide(callBallBtn);
        btnHide(undoBtn);
        if (isPowerUp)
        {
            isPowerUp = false;
            Vars.power = 1;
            item_powerUp.GetComponent<UISprite>().alpha = 1f;
            ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        }
        if (isAdd30)
        {
            isAdd30 = false;
            // Takes back the 30 extra balls, so 50 raised to 80 for the shot becomes 50 again,
            // plus any that ballAdd added meanwhile.
            curBallCount -= 30;
            item_addBall.GetComponent<UISprite>().alpha = 1f;
        }
        Vars.power = 1;
        CancelInvoke();
        resetBallCount.enabled = false;
        // The next shot starts from the x where the first ball came to rest; firstBall is sent
        // remove only after its position is read.
        ballPos.transform.localPosition = new Vector2(firstBall.transform.localPosition.x, -496f);
        ballCountTxt.text = "x" + curBallCount;
        bool isDanger = false;
        danger.SetActive(false);
        firstBall.SendMessage("remove");
        if (isClear)
        {
            StartCoroutine(stageClear());
        }
        else
        {
            for (int i = 0; i < gridX; i++)
            {
                // Rows are scanned bottom-up from 13 so a brick moved into row + 1 is already
                // behind the scan and is not moved twice in one turn.
                for (int row = 13; row >= 0; row--)
                {
                    if (Vars.bricksArr[i, row] != null)
                    {
                        // Types 22 and 26 get setOpen every turn, before the used and move checks.
                        if (Vars.bricksArr[i, row].type == 22 || Vars.bricksArr[i, row].type == 26)
                        {
                            Vars.bricksArr[i, row].setOpen();
                        }
                        // Bricks flagged isUsed are taken out of the grid here instead of moving.
                        if (Vars.bricksArr[i, row].isUsed)
                        {
                            removeItem(Vars.bricksArr[i, row].gameObject);
                            Vars.bricksArr[i, row] = null;
                        }
                        else
                        {
                            // A brick drops only when the cell below is empty, and types 24, 25
                            // and 26 never drop.
                            if (Vars.bricksArr[i, row + 1] == null)
                            {
                                if (Vars.bricksArr[i, row].type == 24 || Vars.bricksArr[i, row].type == 25 || Vars.bricksArr[i, row].type == 26)
                                {
                                    continue;
                                }
                                // A brick leaving row 10 lands in row 11, one step from the losing
                                // row, which turns on the danger warning.
                                if (Vars.bricksArr[i, row].y == 10)
                                {
                                    isDanger = true;
                                }
                                Vars.bricksArr[i, row].move();
                                Vars.bricksArr[i, row + 1] = Vars.bricksArr[i, row];
                                Vars.bricksArr[i, row + 1].y++;
                                Vars.bricksArr[i, row] = null;
                                // Reaching row 12 destroys an item brick of types 11 to 19, but
                                // calls gameOver for any other kind.
                                if (Vars.bricksArr[i, row + 1].y == 12)
                                {
                                    if (Vars.bricksArr[i, row + 1].type > 10 && Vars.bricksArr[i, row + 1].type < 20)
                                    {
                                        Destroy(Vars.bricksArr[i, row + 1].gameObject);
                                        Vars.bricksArr[i, row + 1] = null;
                                    }
                                    else
                                    {
                                        gameOver();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        if (isDanger)
        {
            danger.SetActive(true);
        }
        // Pickups collected this shot travel to the new launch point, each with a soft sound;
        // after a clear they are left where they are.
        for (int i = 0; i < addBallList.Count; i++)
        {
            if (!isClear)
            {
                Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shotSet"), 0.2f);
                addBallList[i].SendMessage("getMove", ballPos.transform.localPosition);
            }
        }
        // The delay gives the brick move animation time to play before the new row appears.
        Invoke("moveBricks", 0.5f * Time.timeScale);
        GC.Collect();
    }

    /// <summary>
    /// Clears isShot so aiming works again, then brings in the next level row if any remain
    /// (startLine 3 becomes 2 and level row 2 is placed), or else just refreshes colours.
    /// </summary>
    private void moveBricks()
    {
        isShot = false;
        if (startLine > 0)
        {
            startLine--;
            makeMoreBlock();
        }
        else
        {
            checkColor();
        }
    }

    /// <summary>
    /// Called when a ball reaches the bottom; the first one becomes firstBall and places the
    /// returned-count label at its x, and later ones are sent to roll to it.
    /// </summary>
    public void removeBall(GameObject ballObj)
    {
        removeBallCount++;
        ballList.Remove(ballObj.GetComponent<BallScript>());
        if (firstBall == null)
        {
            resetBallCount.enabled = true;
            resetBallCount.transform.localPosition = new Vector3(ballObj.transform.localPosition.x, resetBallCount.transform.localPosition.y, 0f);
            firstBall = ballObj;
        }
        else
        {
            ballObj.GetComponent<BallScript>().move(firstBall.transform.localPosition);
        }
        resetBallCount.text = "x" + removeBallCount;
        // The turn ends only when returns match launched balls and shot() has finished or been
        // stopped; otherwise a ball returning mid-stream would end the turn while others are still
        // being fired.
        if (removeBallCount == firedBallCount && shotRoutine == null)
        {
            // Cancels the pending speed-up so it cannot change the time scale after the turn ends.
            CancelInvoke();
            Invoke("resetShot", 0.3f * Time.timeScale);
        }
    }

    /// <summary>
    /// A ball that falls into a hole is placed straight at the first returned ball, or at the
    /// launch marker if none has returned, then counted like any other return.
    /// </summary>
    public void inHole(GameObject ballObj)
    {
        if (firstBall == null)
        {
            ballObj.transform.localPosition = ballPos.transform.localPosition;
        }
        else
        {
            ballObj.transform.localPosition = firstBall.transform.localPosition;
        }
        removeBall(ballObj);
    }

    /// <summary>
    /// Clears the grid cell, plays the pop effect, drops the brick from brickArr and adds the combo
    /// to score; when that was the last counted brick and no level rows remain, isClear is set for
    /// resetShot or the calling item to act on.
    /// </summary>
    public void removeBrick(GameObject obj)
    {
        BRICK brick = obj.GetComponent<BRICK>();
        Vars.bricksArr[brick.x, brick.y] = null;
        GameObject effect = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
        effect.transform.localPosition = obj.transform.localPosition;
        brickArr.Remove(obj);
        if (brickArr.Count == 0 && startLine == 0)
        {
            isClear = true;
        }
        // Combo is raised before it is added, so the first brick of a shot scores 10.
        combo += 10;
        score += combo;
        scoreTxt.text = score.ToString();
        // starObj receives the running score so its star display stays current.
        starObj.getScore(score);
        GameObject scoreObj = NGUITools.AddChild(gamePanel, scoreEff);
        scoreObj.transform.localPosition = obj.transform.localPosition;
        // The floating score shows this brick's combo, not the total.
        scoreObj.SendMessage("setScore", combo);
        Destroy(obj);
    }

    public void removeItem(GameObject obj)
    {
        Destroy(obj);
    }

    /// <summary>
    /// Ends a shot early: stops firing, so firedBallCount stays at the balls already launched, and
    /// calls every ball in flight home.
    /// </summary>
    public void callBall()
    {
        if (isShot)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1f);
            if (shotRoutine != null)
            {
                StopCoroutine(shotRoutine);
                shotRoutine = null;
            }
            for (int i = 0; i < ballList.Count; i++)
            {
                if (firstBall != null)
                {
                    ballList[i].callHome(firstBall.transform.localPosition);
                }
                else
                {
                    // With no ball back yet the target is the marker's x on the launch row; the y
                    // is set to -496 because the marker may already be parked off screen at 2000.
                    ballList[i].callHome(new Vector3(ballPos.transform.localPosition.x, -496f, 0f));
                }
            }
        }
    }

    /// <summary>
    /// Spawns a pickup at the hit item's position; it waits in addBallList until resetShot sends it
    /// to the launch point.
    /// </summary>
    public void addBall(GameObject obj)
    {
        GameObject addObj = NGUITools.AddChild(gamePanel, addBallPrefab);
        addObj.transform.localPosition = obj.transform.localPosition;
        addBallList.Add(addObj);
        addBallNum++;
    }

    /// <summary>
    /// Adds one ball for future shots and refreshes the counter.
    /// </summary>
    public void ballAdd()
    {
        curBallCount++;
        ballCountTxt.text = "x" + curBallCount;
    }

    /// <summary>
    /// Calls remove(1) on every brick in row y, across all 11 columns.
    /// </summary>
    public void Lazer_V(int y)
    {
        for (int i = 0; i < gridX; i++)
        {
            if (Vars.bricksArr[i, y] != null)
            {
                Vars.bricksArr[i, y].remove(1);
            }
        }
    }

    /// <summary>
    /// Calls remove(1) on every brick in column x, through all 14 rows.
    /// </summary>
    public void Lazer_H(int x)
    {
        for (int i = 0; i < gridY; i++)
        {
            if (Vars.bricksArr[x, i] != null)
            {
                Vars.bricksArr[x, i].remove(1);
            }
        }
    }

    /// <summary>
    /// Gathers the bricks around cell (x, y), treating columns 0 and 10 and row 0 as edges, then
    /// calls remove(1) on each; gathering first keeps grid changes made by remove from affecting
    /// which neighbours are found.
    /// </summary>
    public void bomb(int x, int y)
    {
        List<BRICK> bombBrick = new List<BRICK>();
        if (x == 0)
        {
            if (y == 0)
            {
                // BRICK references use Unity's object truth test, which is false for null and for
                // destroyed objects.
                if (Vars.bricksArr[x, y + 1])
                {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x + 1, y])
                {
                    bombBrick.Add(Vars.bricksArr[x + 1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1])
                {
                    bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
            else
            {
                if (Vars.bricksArr[x, y - 1])
                {
                    bombBrick.Add(Vars.bricksArr[x, y - 1]);
                }
                if (Vars.bricksArr[x, y + 1])
                {
                    bombBrick.Add(Vars.bricksArr[x, y + 1]);
                }
                if (Vars.bricksArr[x + 1, y - 1])
                {
                    bombBrick.Add(Vars.bricksArr[x + 1, y - 1]);
                }
                if (Vars.bricksArr[x + 1, y])
                {
                    bombBrick.Add(Vars.bricksArr[x + 1, y]);
                }
                if (Vars.bricksArr[x + 1, y + 1])
                {
                    bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
        }
        else
        {
            if (x == 10)
            {
                if (y == 0)
                {
                    if (Vars.bricksArr[x, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y + 1]);
                    }
                    if (Vars.bricksArr[x - 1, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y]);
                    }
                    if (Vars.bricksArr[x - 1, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                }
                else
                {
                    if (Vars.bricksArr[x, y - 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y - 1]);
                    }
                    if (Vars.bricksArr[x, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y + 1]);
                    }
                    if (Vars.bricksArr[x - 1, y - 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y - 1]);
                    }
                    if (Vars.bricksArr[x - 1, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y]);
                    }
                    if (Vars.bricksArr[x - 1, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                }
            }
            else
            {
                if (y == 0)
                {
                    if (Vars.bricksArr[x - 1, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y]);
                    }
                    if (Vars.bricksArr[x - 1, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                    // In the middle-column branches the list also takes the cell (x, y) itself,
                    // which the column 0 and column 10 branches leave out.
                    if (Vars.bricksArr[x, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y]);
                    }
                    if (Vars.bricksArr[x, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y + 1]);
                    }
                    if (Vars.bricksArr[x + 1, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x + 1, y]);
                    }
                    if (Vars.bricksArr[x + 1, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                    }
                }
                else
                {
                    if (Vars.bricksArr[x - 1, y - 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y - 1]);
                    }
                    if (Vars.bricksArr[x - 1, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y]);
                    }
                    if (Vars.bricksArr[x - 1, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                    if (Vars.bricksArr[x, y - 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y - 1]);
                    }
                    if (Vars.bricksArr[x, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y]);
                    }
                    if (Vars.bricksArr[x, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x, y + 1]);
                    }
                    if (Vars.bricksArr[x + 1, y - 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x + 1, y - 1]);
                    }
                    if (Vars.bricksArr[x + 1, y])
                    {
                        bombBrick.Add(Vars.bricksArr[x + 1, y]);
                    }
                    if (Vars.bricksArr[x + 1, y + 1])
                    {
                        bombBrick.Add(Vars.bricksArr[x + 1, y + 1]);
                    }
                }
            }
        }
        for (int i = 0; i < bombBrick.Count; i++)
        {
            bombBrick[i].remove(1);
        }
    }

    /// <summary>
    /// Before a shot, spends a stored power-up or, if none are left, 100 coins, then doubles ball
    /// strength for the next shot only; without enough coins the shop opens and nothing is applied,
    /// and a second press while active only plays the sound.
    /// </summary>
    private void powerUp(GameObject obj)
    {
        if (!isShot)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
            if (!isPowerUp)
            {
                if (Vars.powerUp > 0)
                {
                    Vars.powerUp--;
                    // Item counts and coins are written to PlayerPrefs at once so the change
                    // survives a quit.
                    PlayerPrefs.SetInt("powerUp", Vars.powerUp);
                    // setItem refreshes the button labels, which switch to the coin price once the
                    // stored count reaches 0.
                    setItem();
                }
                else
                {
                    if (Vars.coin >= 100)
                    {
                        Vars.coin -= 100;
                        PlayerPrefs.SetInt("coin", Vars.coin);
                        Singleton<LoadVars>.Instance.useCoin();
                    }
                    else
                    {
                        shopInit();
                        return;
                    }
                }
                isPowerUp = true;
                Vars.power = 2;
                obj.GetComponent<UISprite>().alpha = 0.5f;
                // The marker turns red to show the next shot is powered; resetShot restores its
                // theme colour.
                ballPos.GetComponent<UISprite>().color = Color.red;
                itemEffect.color = Color.red;
                itemEffect.GetComponent<Animation>().Play("addBall");
                SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM ", "STAGE", "POWER UP", 1L);
            }
        }
    }

    /// <summary>
    /// Cuts every counted brick's hp by a third, with at least 3 damage: hp 20 loses 6 and keeps
    /// 14, hp 7 loses 3 and keeps 4, hp 3 drops to 0 and is removed; unlike the other items it has
    /// no active flag, so it can be used again before the next shot.
    /// </summary>
    private void hpDown()
    {
        if (!isShot)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
            if (Vars.hpDown > 0)
            {
                Vars.hpDown--;
                PlayerPrefs.SetInt("hpDown", Vars.hpDown);
                setItem();
            }
            else
            {
                if (Vars.coin >= 100)
                {
                    Vars.coin -= 100;
                    PlayerPrefs.SetInt("coin", Vars.coin);
                    Singleton<LoadVars>.Instance.useCoin();
                }
                else
                {
                    shopInit();
                    return;
                }
            }
            NGUITools.AddChild(framePanel, hpDownEffect);
            int count = brickArr.Count;
            // Bricks reaching 0 are gathered first because removeBrick edits brickArr, which the
            // damage loop is still indexing by a count taken beforehand.
            List<GameObject> hpDownRemoveArr = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                int damage = brickArr[i].GetComponent<BRICK>().hp / 3;
                if (damage < 3)
                {
                    damage = 3;
                }
                brickArr[i].GetComponent<BRICK>().hp -= damage;
                brickArr[i].GetComponent<BRICK>().hpTxt.text = brickArr[i].GetComponent<BRICK>().hp.ToString();
                brickArr[i].GetComponent<BRICK>().setColor();
                if (brickArr[i].GetComponent<BRICK>().hp <= 0)
                {
                    hpDownRemoveArr.Add(brickArr[i]);
                }
            }
            foreach (GameObject obj in hpDownRemoveArr)
            {
                removeBrick(obj);
            }
            // This item acts between shots, so a clear caused here starts stageClear directly
            // instead of waiting for resetShot.
            if (brickArr.Count == 0 && startLine == 0)
            {
                isClear = true;
                StartCoroutine(stageClear());
            }
            gamePanel.GetComponent<Animation>().Play("hpDown");
            SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM ", "STAGE", "HP DOWN", 1L);
        }
    }

    /// <summary>
    /// Adds 30 balls to the next shot only, paid from stored items or 100 coins; resetShot
    /// subtracts them after that shot, and without coins the shop opens instead.
    /// </summary>
    private void add30(GameObject obj)
    {
        if (!isShot)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
            if (!isAdd30)
            {
                if (Vars.addBall > 0)
                {
                    Vars.addBall--;
                    PlayerPrefs.SetInt("addBall", Vars.addBall);
                    setItem();
                }
                else
                {
                    if (Vars.coin >= 100)
                    {
                        Vars.coin -= 100;
                        PlayerPrefs.SetInt("coin", Vars.coin);
                        Singleton<LoadVars>.Instance.useCoin();
                    }
                    else
                    {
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
                SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM ", "STAGE", "PLUS BALL", 1L);
            }
        }
    }

    /// <summary>
    /// Stores the whole grid in UNDO_DATA as type * 1000 + hp per cell, 0 for empty, so a type 1
    /// brick with 12 hp is saved as 1012; open bricks of type 22 and 26 are saved as 23 and 27 so
    /// undo rebuilds them in their open form.
    /// </summary>
    private void makeUndoData()
    {
        UNDO_DATA.ballCount = shotBallCount;
        UNDO_DATA.undoBrick = new int[gridX, gridY];
        for (int i = 0; i < gridX; i++)
        {
            for (int j = 0; j < gridY; j++)
            {
                if (Vars.bricksArr[i, j] != null)
                {
                    int type = Vars.bricksArr[i, j].type;
                    if (type == 22 && Vars.bricksArr[i, j].isOpen)
                    {
                        type = 23;
                    }
                    if (type == 26 && Vars.bricksArr[i, j].isOpen)
                    {
                        type = 27;
                    }
                    UNDO_DATA.undoBrick[i, j] = type * 1000 + Vars.bricksArr[i, j].hp;
                }
                else
                {
                    UNDO_DATA.undoBrick[i, j] = 0;
                }
            }
        }
    }

    /// <summary>
    /// During a shot, pays with a stored undo or 100 coins, then removes all balls, resets the shot
    /// state and rebuilds the grid from the snapshot taken at launch.
    /// </summary>
    private void undo()
    {
        if (isShot)
        {
            if (Vars.undo > 0)
            {
                Vars.undo--;
                PlayerPrefs.SetInt("undo", Vars.undo);
                setItem();
                SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("UNDO_free", Vars.selectStage.ToString(), "1", 1L);
            }
            else
            {
                if (Vars.coin >= 100)
                {
                    Vars.coin -= 100;
                    PlayerPrefs.SetInt("coin", Vars.coin);
                    SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("UNDO", Vars.selectStage.ToString(), "1", 1L);
                    Singleton<LoadVars>.Instance.useCoin();
                }
                else
                {
                    // Without coins the game pauses, which holds the firing loop in shot(), and
                    // opens the shop; closeShop then brings up the pause panel because Vars.pause
                    // is set.
                    Vars.pause = true;
                    isPause = true;
                    shopInit();
                    return;
                }
            }
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1f);
            if (shotRoutine != null)
            {
                StopCoroutine(shotRoutine);
                shotRoutine = null;
            }
            for (int i = 0; i < ballList.Count; i++)
            {
                ballList[i].remove();
            }
            firstBall = null;
            Time.timeScale = Vars.startTimeScale;
            btnShow(item_powerUp);
            btnShow(item_hpDown);
            btnShow(item_addBall);
            btnHide(callBallBtn);
            btnHide(undoBtn);
            // Cancels any pending speed-up, resetShot or moveBricks call, so the rebuilt board is
            // not moved afterward.
            CancelInvoke();
            resetBallCount.enabled = false;
            // makeBallPos is where the marker stood at launch, so the retry starts from the same
            // point.
            ballPos.transform.localPosition = makeBallPos;
            ballCountTxt.text = "x" + curBallCount;
            danger.SetActive(false);
            for (int i = 0; i < addBallList.Count; i++)
            {
                Destroy(addBallList[i]);
            }
            // Every child of gamePanel goes, bricks and effects alike, before the grid is rebuilt
            // from UNDO_DATA with the same type switch as makeStage.
            foreach (Transform child in gamePanel.transform)
            {
                Destroy(child.gameObject);
            }
            brickArr = new List<GameObject>();
            Vars.bricksArr = new BRICK[gridX, gridY];
            for (int i = 0; i < gridX; i++)
            {
                for (int j = 0; j < gridY; j++)
                {
                    Vars.bricksArr[i, j] = null;
                }
            }
            for (int i = 0; i < gridX; i++)
            {
                for (int j = 0; j < gridY; j++)
                {
                    if (UNDO_DATA.undoBrick[i, j] > 0)
                    {
                        makeType = UNDO_DATA.undoBrick[i, j] / 1000;
                        makeHp = UNDO_DATA.undoBrick[i, j] % 1000;
                        switch (makeType)
                        {
                            case 1:
                                makeBrick = NGUITools.AddChild(gamePanel, brick_rect);
                                break;
                            case 2:
                                makeBrick = NGUITools.AddChild(gamePanel, brick_tri_1);
                                break;
                            case 3:
                                makeBrick = NGUITools.AddChild(gamePanel, brick_tri_2);
                                break;
                            case 4:
                                makeBrick = NGUITools.AddChild(gamePanel, brick_tri_3);
                                break;
                            case 5:
                                makeBrick = NGUITools.AddChild(gamePanel, brick_tri_4);
                                break;
                            default:
                                if (makeType > 10 && makeType < 20)
                                {
                                    makeBrick = NGUITools.AddChild(gamePanel, brick_item);
                                }
                                else if (makeType > 20 && makeType < 30)
                                {
                                    makeBrick = NGUITools.AddChild(gamePanel, brick_obj);
                                }
                                break;
                        }
                        makeBrick.transform.localPosition = new Vector2(startX + i * 65, startY - j * 65);
                        makeBrick.name = "BRICK_" + i + "," + j;
                        _makeBrick = makeBrick.GetComponent<BRICK>();
                        _makeBrick.setHp(makeHp);
                        _makeBrick.setItem(makeType);
                        _makeBrick.x = i;
                        _makeBrick.y = j;
                        Vars.bricksArr[i, j] = _makeBrick;
                        if (!(makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25))
                        {
                            brickArr.Add(makeBrick);
                        }
                        makeBrick = null;
                        _makeBrick = null;
                    }
                }
            }
            checkColor();
            // Aiming is allowed again at once, since the moveBricks call that would normally clear
            // isShot was cancelled above.
            isShot = false;
            GC.Collect();
        }
    }

    /// <summary>
    /// Snaps the button to y -576 and tweens it 300 down to -876 over 0.3 seconds; any earlier
    /// tween is destroyed first so two tweens never pull on the same position.
    /// </summary>
    private void btnHide(GameObject btn)
    {
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -576f, 0f);
        if (btn.GetComponent<TweenPosition>())
        {
            Destroy(btn.GetComponent<TweenPosition>());
        }
        TweenPosition tweenPosition = btn.AddComponent<TweenPosition>();
        tweenPosition.from = btn.transform.localPosition;
        tweenPosition.to = btn.transform.localPosition + new Vector3(0f, -300f, 0f);
        tweenPosition.duration = 0.3f;
        tweenPosition.enabled = true;
    }

    /// <summary>
    /// Reverse of btnHide: snaps to -876 and tweens 300 up to -576 over 0.3 seconds.
    /// </summary>
    private void btnShow(GameObject btn)
    {
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -876f, 0f);
        if (btn.GetComponent<TweenPosition>())
        {
            Destroy(btn.GetComponent<TweenPosition>());
        }
        TweenPosition tweenPosition = btn.AddComponent<TweenPosition>();
        tweenPosition.from = btn.transform.localPosition;
        tweenPosition.to = btn.transform.localPosition + new Vector3(0f, 300f, 0f);
        tweenPosition.duration = 0.3f;
        tweenPosition.enabled = true;
    }

    /// <summary>
    /// Called from resetShot when a brick reaches row 12; the gameEnd check keeps further calls in
    /// the same turn from restarting the continue offer.
    /// </summary>
    private void gameOver()
    {
        if (!gameEnd)
        {
            Time.timeScale = Vars.startTimeScale;
            gameEnd = true;
            gameResultTxt.text = string.Empty;
            gameResultTxt.enabled = false;
            localImgs[14].enabled = false;
            Invoke("showContinuePanel", 1f * Time.timeScale);
            result_star.SetActive(false);
            result_fail.SetActive(false);
            result_continue.SetActive(true);
            continueGauge.fillAmount = 1f;
            // Continue cost is 100 plus 100 per earlier continue on this attempt, so 100, then
            // 200, then 300.
            int cost = 100 + continueTime * 100;
            continueCostTxt.text = cost.ToString();
            // Ten seconds to decide; Update counts this down and checkContinueGuage closes the
            // offer at 0.
            continueTimer = 10f;
        }
    }

    private void showContinuePanel()
    {
        Singleton<AdMobManager>.Instance.bannerShow_1();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_continue"), 0.2f);
        resultPanel.SetActive(true);
    }

    /// <summary>
    /// Pays the current continue cost, raises the next one and clears the lower rows through
    /// gameContinue; without enough coins the shop opens, and the timer stands still while it is
    /// shown.
    /// </summary>
    private void continueGame()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        int cost = 100 + continueTime * 100;
        if (Vars.coin >= cost)
        {
            Vars.coin -= cost;
            PlayerPrefs.SetInt("coin", Vars.coin);
            checkCoin();
            continueTime++;
            StartCoroutine(gameContinue());
            SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("CONTINUE", "STAGE", Vars.selectStage.ToString() + "_" + cost.ToString(), 1L);
            Singleton<LoadVars>.Instance.useCoin();
        }
        else
        {
            shopInit();
        }
    }

    private void checkContinueGuage()
    {
        // Fill is the remaining time divided by 7, so 3.5 seconds left gives 0.5.
        continueGauge.fillAmount = continueTimer / 7f;
        if (continueTimer <= 0f)
        {
            continueClose();
        }
    }

    private void closeContinuePanel()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        continueClose();
    }

    /// <summary>
    /// Turns the continue offer into the failure screen, laid out like the stage label with
    /// localImgs[14], and records the stage in the first free failure slot; once both slots hold a
    /// stage, later failures are not recorded.
    /// </summary>
    private void continueClose()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameOver"), 1f);
        continueTimer = 0f;
        gameResultTxt.text = Vars.selectStage.ToString();
        gameResultTxt.enabled = true;
        localImgs[14].enabled = true;
        int w = localImgs[14].width + gameResultTxt.width;
        localImgs[14].transform.localPosition = new Vector3(-(w / 2), -50f, 0f);
        gameResultTxt.transform.localPosition = localImgs[14].transform.localPosition + new Vector3(localImgs[14].width + 5, 0f, 0f);
        result_star.SetActive(false);
        result_fail.SetActive(true);
        result_continue.SetActive(false);
        Singleton<AdMobManager>.Instance.bannerShow_2();
        SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("STAGE RESULT", Vars.selectStage.ToString(), "FAILED ", 1L);
        if (firstFailedStageNum == 0)
        {
            firstFailedStageNum = Vars.selectStage;
        }
        else
        {
            if (secondFailedStageNum == 0)
            {
                secondFailedStageNum = Vars.selectStage;
            }
        }
    }

    /// <summary>
    /// Removes every counted brick whose y is 10 or more, then destroys any other object left in
    /// rows 10 to 13, such as items; if that empties brickArr with no level rows left the stage
    /// clears, otherwise play resumes a second later with isShot cleared so the player can aim.
    /// </summary>
    private IEnumerator gameContinue()
    {
        Singleton<AdMobManager>.Instance.bannerShow_1();
        continueTimer = 0f;
        resultPanel.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        List<GameObject> continueRemoveArr = new List<GameObject>();
        for (int i = 0; i < brickArr.Count; i++)
        {
            if (brickArr[i].GetComponent<BRICK>().y >= 10)
            {
                continueRemoveArr.Add(brickArr[i]);
                BRICK brick = brickArr[i].GetComponent<BRICK>();
                // Grid cells are cleared in this first pass so the sweep below does not destroy
                // these bricks before their pop effect is placed.
                Vars.bricksArr[brick.x, brick.y] = null;
            }
        }
        for (int i = 0; i < gridX; i++)
        {
            for (int j = 10; j < gridY; j++)
            {
                if (Vars.bricksArr[i, j] != null)
                {
                    Destroy(Vars.bricksArr[i, j].gameObject);
                    Vars.bricksArr[i, j] = null;
                }
            }
        }
        for (int i = 0; i < continueRemoveArr.Count; i++)
        {
            GameObject effect = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
            effect.transform.localPosition = continueRemoveArr[i].transform.localPosition;
            brickArr.Remove(continueRemoveArr[i]);
            Destroy(continueRemoveArr[i]);
            if (brickArr.Count == 0 && startLine == 0)
            {
                isClear = true;
                StartCoroutine(stageClear());
            }
        }
        danger.SetActive(false);
        yield return new WaitForSeconds(1f);
        if (!isClear)
        {
            gameEnd = false;
            isShot = false;
        }
    }

    /// <summary>
    /// Resets the failure record, reports achievements at stages 10, 30, 100, 150 and 200, shows
    /// the clear screen and reveals earned stars one by one; isShot and gameEnd are set so no touch
    /// or item acts on the board afterward.
    /// </summary>
    private IEnumerator stageClear()
    {
        firstFailedStageNum = 0;
        secondFailedStageNum = 0;
        switch (Vars.selectStage)
        {
            case 10:
                Singleton<NativeManager>.Instance.achivementComplete(0);
                break;
            case 30:
                Singleton<NativeManager>.Instance.achivementComplete(1);
                break;
            case 100:
                Singleton<NativeManager>.Instance.achivementComplete(2);
                break;
            case 150:
                Singleton<NativeManager>.Instance.achivementComplete(3);
                break;
            case 200:
                Singleton<NativeManager>.Instance.achivementComplete(4);
                break;
        }
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_win"), 1f);
        gameResultTxt.text = Vars.selectStage.ToString();
        gameResultTxt.enabled = true;
        localImgs[14].enabled = true;
        int length = localImgs[14].width + gameResultTxt.width;
        localImgs[14].transform.localPosition = new Vector3(-(length / 2), -50f, 0f);
        gameResultTxt.transform.localPosition = localImgs[14].transform.localPosition + new Vector3(localImgs[14].width + 5, 0f, 0f);
        Time.timeScale = Vars.startTimeScale;
        gameEnd = true;
        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000f);
        isShot = true;
        yield return new WaitForSeconds(0.1f * Time.timeScale);
        // On those milestone stages a zero entry in starArr for this stage means no stars are
        // saved yet, and the result panel then opens without the banner ad.
        if (Vars.selectStage == 10 || Vars.selectStage == 30 || Vars.selectStage == 100 || Vars.selectStage == 150 || Vars.selectStage == 200)
        {
            if (Vars.starArr[Vars.selectStage - 1] == 0)
            {
                showResultPanelWithoutAds();
            }
            else
            {
                showResultPanel();
            }
        }
        else
        {
            showResultPanel();
        }
        result_star.SetActive(true);
        result_star.transform.Find("star_1").GetComponent<UISprite>().enabled = false;
        result_star.transform.Find("star_2").GetComponent<UISprite>().enabled = false;
        result_star.transform.Find("star_3").GetComponent<UISprite>().enabled = false;
        // Next is greyed out and its collider disabled when this is the highest stage.
        if (Vars.maxStage == Vars.selectStage)
        {
            result_star.transform.Find("next").GetComponent<UISprite>().alpha = 0.5f;
            result_star.transform.Find("next").GetComponent<BoxCollider>().enabled = false;
        }
        result_continue.SetActive(false);
        result_fail.SetActive(false);
        SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("STAGE RESULT", Vars.selectStage.ToString(), "CLEAR ", 1L);
        yield return new WaitForSeconds(0.3f);
        // Stars are saved before the reveal animations; each revealed star adds a 0.3 second
        // pause.
        Singleton<LoadVars>.Instance.saveStar(starObj.getStar(score));
        if (starObj.getStar(score) > 0)
        {
            result_star.transform.Find("star_1").GetComponent<UISprite>().enabled = true;
            result_star.transform.Find("star_1").GetComponent<Animation>().Play("StarEff");
            yield return new WaitForSeconds(0.3f);
        }
        if (starObj.getStar(score) > 1)
        {
            result_star.transform.Find("star_2").GetComponent<UISprite>().enabled = true;
            result_star.transform.Find("star_2").GetComponent<Animation>().Play("StarEff");
            yield return new WaitForSeconds(0.3f);
        }
        if (starObj.getStar(score) > 2)
        {
            result_star.transform.Find("star_3").GetComponent<UISprite>().enabled = true;
            result_star.transform.Find("star_3").GetComponent<Animation>().Play("StarEff");
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void showResultPanel()
    {
        Singleton<AdMobManager>.Instance.bannerShow_2();
        resultPanel.SetActive(true);
    }

    private void showResultPanelWithoutAds()
    {
        resultPanel.SetActive(true);
    }

    /// <summary>
    /// Shows a full-screen ad once playTime reaches a threshold that shrinks as stages get later: 4
    /// up to stage 10, 3 up to 30, 2 up to 150 and 1 beyond, or a banner before that; then restarts
    /// through gameInit after 0.5 seconds.
    /// </summary>
    private void replay()
    {
        if (Vars.selectStage <= 10)
        {
            if (Vars.playTime >= 4)
            {
                Singleton<AdMobManager>.Instance.ShowInterstitialAd();
            }
            else
            {
                Singleton<AdMobManager>.Instance.bannerShow_1();
            }
        }
        else
        {
            if (Vars.selectStage <= 30)
            {
                if (Vars.playTime >= 3)
                {
                    Singleton<AdMobManager>.Instance.ShowInterstitialAd();
                }
                else
                {
                    Singleton<AdMobManager>.Instance.bannerShow_1();
                }
            }
            else
            {
                if (Vars.selectStage <= 150)
                {
                    if (Vars.playTime >= 2)
                    {
                        Singleton<AdMobManager>.Instance.ShowInterstitialAd();
                    }
                    else
                    {
                        Singleton<AdMobManager>.Instance.bannerShow_1();
                    }
                }
                else
                {
                    if (Vars.playTime >= 1)
                    {
                        Singleton<AdMobManager>.Instance.ShowInterstitialAd();
                    }
                    else
                    {
                        Singleton<AdMobManager>.Instance.bannerShow_1();
                    }
                }
            }
        }
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("gameInit", 0.5f);
    }

    /// <summary>
    /// Uses the same ad thresholds as replay, then advances selectStage, loads it after a short
    /// delay and raises checkPlay, which makeStage uses for the every-15th prompt.
    /// </summary>
    private void nextStage()
    {
        if (Vars.selectStage <= 10)
        {
            if (Vars.playTime >= 4)
            {
                Singleton<AdMobManager>.Instance.ShowInterstitialAd();
            }
            else
            {
                Singleton<AdMobManager>.Instance.bannerShow_1();
            }
        }
        else
        {
            if (Vars.selectStage <= 30)
            {
                if (Vars.playTime >= 3)
                {
                    Singleton<AdMobManager>.Instance.ShowInterstitialAd();
                }
                else
                {
                    Singleton<AdMobManager>.Instance.bannerShow_1();
                }
            }
            else
            {
                if (Vars.selectStage <= 150)
                {
                    if (Vars.playTime >= 2)
                    {
                        Singleton<AdMobManager>.Instance.ShowInterstitialAd();
                    }
                    else
                    {
                        Singleton<AdMobManager>.Instance.bannerShow_1();
                    }
                }
                else
                {
                    if (Vars.playTime >= 1)
                    {
                        Singleton<AdMobManager>.Instance.ShowInterstitialAd();
                    }
                    else
                    {
                        Singleton<AdMobManager>.Instance.bannerShow_1();
                    }
                }
            }
        }
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Vars.selectStage++;
        Invoke("loadStage", 0.5f * Time.timeScale);
        Vars.checkPlay++;
    }

    /// <summary>
    /// Button handlers like this one play the click sound and run the real action by name 0.1
    /// scaled seconds later.
    /// </summary>
    private void pauseGame()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("pause", 0.1f * Time.timeScale);
    }

    private void resumeGame()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("resume", 0.1f * Time.timeScale);
    }

    private void goHome()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Invoke("home", 0.1f * Time.timeScale);
    }

    /// <summary>
    /// Ignored after the game ends or while the shop is open; isPause holds the firing loop in
    /// shot(), and Vars.pause is shared with other code.
    /// </summary>
    private void pause()
    {
        if (!gameEnd)
        {
            if (!isShop)
            {
                Singleton<AdMobManager>.Instance.bannerShow_2();
                Vars.pause = true;
                isPause = true;
                pausePanel.SetActive(true);
            }
        }
    }

    private void resume()
    {
        Singleton<AdMobManager>.Instance.bannerShow_1();
        Vars.pause = false;
        isPause = false;
        pausePanel.SetActive(false);
    }

    /// <summary>
    /// Shows a full-screen ad and loads the STAGE scene.
    /// </summary>
    private void home()
    {
        Singleton<AdMobManager>.Instance.ShowInterstitialAd();
        SceneManager.LoadScene("STAGE");
    }

    /// <summary>
    /// Steps to the next colour theme, wrapping at the number of themes (with 3 themes, 2 goes to
    /// 0), saves it and repaints bricks, guide, marker and balls in flight.
    /// </summary>
    private void changeDay()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Vars.colorNum++;
        if (Vars.colorNum == ColorManager.minColor.Length)
        {
            Vars.colorNum = 0;
        }
        PlayerPrefs.SetInt("colorNum", Vars.colorNum);
        ColorManager.makeColor();
        for (int i = 0; i < brickArr.Count; i++)
        {
            brickArr[i].GetComponent<BRICK>().setColor();
        }
        setDay();
        ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        for (int i = 0; i < ballList.Count; i++)
        {
            ballList[i].GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        }
    }

    private void setDay()
    {
        guide.setColor();
    }

    /// <summary>
    /// For each of the four items a stored count shows as xN; with none left the coin icon appears
    /// with the price 100, shifted 15 units right to make room for the icon.
    /// </summary>
    private void setItem()
    {
        if (Vars.hpDown > 0)
        {
            item_hpDown.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_hpDown.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.hpDown;
            item_hpDown.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        }
        else
        {
            item_hpDown.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_hpDown.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_hpDown.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }
        if (Vars.addBall > 0)
        {
            item_addBall.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_addBall.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.addBall;
            item_addBall.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        }
        else
        {
            item_addBall.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_addBall.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_addBall.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }
        if (Vars.powerUp > 0)
        {
            item_powerUp.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            item_powerUp.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.powerUp;
            item_powerUp.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        }
        else
        {
            item_powerUp.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            item_powerUp.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            item_powerUp.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }
        if (Vars.undo > 0)
        {
            undoBtn.transform.Find("coinImg").GetComponent<UISprite>().enabled = false;
            undoBtn.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "x" + Vars.undo;
            undoBtn.transform.Find("itemCountTxt").transform.localPosition = new Vector3(0f, -29f, 0f);
        }
        else
        {
            undoBtn.transform.Find("coinImg").GetComponent<UISprite>().enabled = true;
            undoBtn.transform.Find("itemCountTxt").GetComponent<UILabel>().text = "100";
            undoBtn.transform.Find("itemCountTxt").transform.localPosition = new Vector3(15f, -29f, 0f);
        }
    }

    private void shopOpen()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        shopInit();
    }

    /// <summary>
    /// Opens the shop on the current tab and fills its price labels from Vars.iapCost, entries 0 to
    /// 5 for the coin tab and 6 and 7 for the pack tab; each tab panel is activated before the
    /// lookups because GameObject.Find only returns active objects.
    /// </summary>
    private void shopInit()
    {
        isShop = true;
        shopPanel.SetActive(true);
        if (shopType == 1)
        {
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
        else
        {
            if (shopType == 2)
            {
                coinBtn.alpha = 0.7f;
                packBtn.alpha = 1f;
                coinPanel.SetActive(false);
                packPanel.SetActive(true);
                GameObject.Find("buyBtn_7_cost").GetComponent<UILabel>().text = Vars.iapCost[6];
                GameObject.Find("buyBtn_8_cost").GetComponent<UILabel>().text = Vars.iapCost[7];
            }
        }
        checkCoin();
        shopResultPanel.SetActive(false);
    }

    private void setCoin()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        if (shopType != 1)
        {
            shopType = 1;
            shopInit();
        }
    }

    private void setPack()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        if (shopType != 2)
        {
            shopType = 2;
            shopInit();
        }
    }

    /// <summary>
    /// If the game was paused before the shop opened, as undo does when coins run short, closing
    /// the shop brings up the pause panel.
    /// </summary>
    private void closeShop()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        isShop = false;
        shopPanel.SetActive(false);
        if (Vars.pause)
        {
            pauseGame();
        }
    }

    /// <summary>
    /// The product number is the single character at index 7 of the button name, so a button named
    /// buyBtn_3 buys product 3.
    /// </summary>
    private void buyCoin(GameObject obj)
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        buyIdx = int.Parse(obj.name.Substring(7, 1));
        // isPuchase blocks Escape and touches until closeResult resets it.
        isPuchase = true;
        Singleton<NativeManager>.Instance.Puchase(buyIdx, gameObject);
    }

    /// <summary>
    /// Adds the coins for the bought product; products 7 and 8 also add 3 or 15 of each of the
    /// three items, and product 9 sets buyDouble so viewDoubleChance stops offering it; an index
    /// outside 1 to 9 adds nothing, and the result panel closes after 2 seconds.
    /// </summary>
    private void puchaseComplete()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
        int addCoin = 0;
        switch (buyIdx)
        {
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
            case 9:
                addCoin = 2300;
                PlayerPrefs.SetInt("buyDouble", 1);
                break;
        }
        Vars.coin += addCoin;
        PlayerPrefs.SetInt("coin", Vars.coin);
        checkCoin();
        if (buyIdx == 7)
        {
            Vars.addBall += 3;
            Vars.hpDown += 3;
            Vars.powerUp += 3;
            PlayerPrefs.SetInt("hpDown", Vars.hpDown);
            PlayerPrefs.SetInt("powerUp", Vars.powerUp);
            PlayerPrefs.SetInt("addBall", Vars.addBall);
            setItem();
        }
        else
        {
            if (buyIdx == 8)
            {
                Vars.addBall += 15;
                Vars.hpDown += 15;
                Vars.powerUp += 15;
                PlayerPrefs.SetInt("hpDown", Vars.hpDown);
                PlayerPrefs.SetInt("powerUp", Vars.powerUp);
                PlayerPrefs.SetInt("addBall", Vars.addBall);
                setItem();
            }
        }
        doubleChanceObj.SetActive(false);
        shopResultPanel.SetActive(true);
        resultTxt.text = "PUCHASE\nCOMPLETED!!";
        shopResultImg.spriteName = "puchase01";
        shopResultImg.MakePixelPerfect();
        // Korean and Japanese players get a localized result sprite, named with the lower-cased
        // country code appended.
        string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
        if (countryCode.Contains("kr"))
        {
            shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }
        else
        {
            if (countryCode.Contains("jp"))
            {
                shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
                shopResultImg.MakePixelPerfect();
            }
        }
        Invoke("closeResult", 2f);
    }

    private void puchaseFailed()
    {
        doubleChanceObj.SetActive(false);
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
        shopResultPanel.SetActive(true);
        resultTxt.text = "PUCHASE\nFAILED!!\n\nTRY AGAIN";
        shopResultImg.spriteName = "puchase03";
        shopResultImg.MakePixelPerfect();
        string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
        if (countryCode.Contains("kr"))
        {
            shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }
        else
        {
            if (countryCode.Contains("jp"))
            {
                shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
                shopResultImg.MakePixelPerfect();
            }
        }
        Invoke("closeResult", 2f);
    }

    private void puchaseCancel()
    {
        doubleChanceObj.SetActive(false);
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
        shopResultPanel.SetActive(true);
        resultTxt.text = "PUCHASE\nCANCEL!!";
        shopResultImg.spriteName = "puchase02";
        shopResultImg.MakePixelPerfect();
        string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
        if (countryCode.Contains("kr"))
        {
            shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }
        else
        {
            if (countryCode.Contains("jp"))
            {
                shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
                shopResultImg.MakePixelPerfect();
            }
        }
        Invoke("closeResult", 2f);
    }

    /// <summary>
    /// Closes the result panel and frees the shop for another purchase.
    /// </summary>
    private void closeResult()
    {
        shopResultPanel.SetActive(false);
        isPuchase = false;
        buyIdx = 0;
    }

    private void checkCoin()
    {
        shopCoinTxt.text = Vars.coin.ToString();
        gameOverCoinTxt.text = Vars.coin.ToString();
    }

    /// <summary>
    /// The PlayerPrefs flag is set as soon as the panel appears, so it is offered at most once.
    /// </summary>
    private void showReview()
    {
        if (PlayerPrefs.GetInt("review") <= 0)
        {
            PlayerPrefs.SetInt("review", 1);
            isReview = true;
            reviewPanel.SetActive(true);
        }
    }

    private void closeReview()
    {
        reviewPanel.SetActive(false);
        isReview = false;
    }

    /// <summary>
    /// Opens the app's store page through Application.OpenURL and closes the panel shortly after.
    /// </summary>
    private void reviewYes()
    {
        PlayerPrefs.SetInt("review", 1);
        Invoke("closeReview", 0.3f);
        Application.OpenURL("market://details?id=com.lormelin.newbricks2");
    }

    private void reviewNo()
    {
        Invoke("closeReview", 0.3f);
    }

    /// <summary>
    /// Shows the double offer from stage 20 on, at most 5 times in total, and never once it has
    /// been bought; the counter is saved so the limit holds across sessions.
    /// </summary>
    private void viewDoubleChance()
    {
        int viewCount = PlayerPrefs.GetInt("viewDoubleCount");
        int buyDouble = PlayerPrefs.GetInt("buyDouble");
        if (buyDouble <= 0)
        {
            if (Vars.selectStage >= 20)
            {
                if (viewCount < 5)
                {
                    viewCount++;
                    PlayerPrefs.SetInt("viewDoubleCount", viewCount);
                    doubleChanceObj.SetActive(true);
                    doubleChanceCostTxt.text = Vars.iapCost[8];
                    // Scale starts at 0 so the doubleChance animation can grow the offer into
                    // view.
                    doubleChanceObj.transform.localScale = new Vector3(0f, 0f, 1f);
                    doubleChanceObj.GetComponent<Animation>().Play("doubleChance");
                }
            }
        }
    }

    /// <summary>
    /// Opens the shop underneath, then starts buying product 9, which puchaseComplete rewards with
    /// 2300 coins.
    /// </summary>
    private void buyDoubleChance()
    {
        shopInit();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        buyIdx = 9;
        isPuchase = true;
        Singleton<NativeManager>.Instance.Puchase(buyIdx, gameObject);
    }

    /// <summary>
    /// Starts an Android share intent with the game title and a store link.
    /// </summary>
    private void share()
    {
        AndroidSocialGate.StartShareIntent("BRICKS BREAK KING", "https://play.google.com/store/apps/details?id=com.lormelin.newbricks2", string.Empty);
    }

    /// <summary>
    /// For Korean or Japanese country codes, switches every localized sprite to its suffixed
    /// version, resizes it to its pixel size and scales the first three by 1.2; other codes keep
    /// the default sprites.
    /// </summary>
    private void setLocal()
    {
        string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
        if (countryCode.Contains("kr"))
        {
            for (int i = 0; i < localImgs.Length; i++)
            {
                localImgs[i].spriteName = localImgs[i].spriteName + "_" + countryCode;
                localImgs[i].MakePixelPerfect();
                if (i < 3)
                {
                    localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                }
            }
            Debug.Log("SET KR");
        }
        else
        {
            if (countryCode.Contains("jp"))
            {
                for (int i = 0; i < localImgs.Length; i++)
                {
                    localImgs[i].spriteName = localImgs[i].spriteName + "_" + countryCode;
                    localImgs[i].MakePixelPerfect();
                    if (i < 3)
                    {
                        localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                    }
                }
                Debug.Log("SET JP");
            }
        }
    }
}
