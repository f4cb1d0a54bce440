using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private List<GameObject> brickArr = new List<GameObject>();
    private int gridX = 11;
    private int gridY = 14;
    private float startX = -325f;
    private float startY = 310f;
    private Vector2 touchPos = new Vector2(0f, 0f);
    private int curBallCount = 50;
    private List<BallScript> ballList = new List<BallScript>();
    private Vector3 makeBallPos = new Vector3(0f, 0f, 0f);
    private List<GameObject> addBallList = new List<GameObject>();
    private int shopType = 1;

    public float aaa;

    private int score;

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

    private int startLine;

    private GameObject makeBrick;

    private BRICK _makeBrick;

    private int makeType;

    private int maekHp;

    public GameObject point;

    public GameObject ballPos;

    public GuideLine guide;

    private float shotAngle;

    private float px;

    private float py;

    private bool isShot;

    private Coroutine shotRoutine;

    private int shotBallCount;

    private int isShotCount;

    private GameObject makeBall;

    private int speedUpTime;

    private int removeBallCount;

    private GameObject firstBall;

    private int adballNum;

    public UISprite itemEffect;

    private bool isPowerUp;

    public GameObject hpDownEffect;

    private bool isAdd30;

    public GameObject result_star;

    public GameObject result_continue;

    public GameObject result_fail;

    public UILabel gameResultTxt;

    private float continueTimer;

    private int continueTime;

    public UILabel continueCostTxt;

    public UISprite continueGauge;

    private bool gameEnd;

    private bool isClear;

    private bool isPause;

    public UISprite dayImg;

    private bool isShop;

    private bool isPuchase;

    public GameObject coinPanel;

    public GameObject packPanel;

    public GameObject shopResultPanel;

    public UISprite coinBtn;

    public UISprite packBtn;

    public UILabel resultTxt;

    public UILabel shopCoinTxt;

    public UILabel gameOverCoinTxt;

    private int buyIdx;

    private bool isReview;

    private int firstFailedStageNum;

    private int secondFailedStageNum;

    public GameObject doubleChanceObj;

    public UILabel doubleChanceCostTxt;

    public UISprite shopResultImg;

    public UISprite[] localImgs;

    private void Awake()
    {
        bool flag = Vars.screenWid == 0f;
        if (flag)
        {
            Singleton<LoadVars>.Instance.Init();
        }
        Application.targetFrameRate = 120;
        Vars.gameManager = base.GetComponent<GameManager>();
        Vars.oneShotManager = null;
        Vars.classicManager = null;
        Vars.multiManager = null;
        bg.transform.localScale = new Vector3(Vars.screenWid, 1f, 1f);
        bool flag2 = Vars.screenWid > 1f;
        if (flag2)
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
        bool flag = Vars.selectStage == 0;
        if (flag)
        {
            Vars.selectStage = 555;
        }
        Singleton<Levels>.Instance.Load(Vars.selectStage);
    }

    private void gameInit()
    {
        remailLine.SetActive(false);
        resultPanel.SetActive(false);
        pausePanel.SetActive(false);
        shopPanel.SetActive(false);
        danger.SetActive(false);
        continueTime = 0;
        gameOverCoinTxt.text = Vars.coin.ToString();
        isPause = false;
        Vars.pause = false;
        isClear = false;
        bool flag = shotRoutine != null;
        if (flag)
        {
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
        starObj.set();
        Vars.power = 1;
        item_powerUp.GetComponent<UISprite>().alpha = 1f;
        ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        item_addBall.GetComponent<UISprite>().alpha = 1f;
        item_powerUp.transform.localPosition = new Vector3(200f, -576f, 0f);
        item_hpDown.transform.localPosition = new Vector3(-200f, -576f, 0f);
        item_addBall.transform.localPosition = new Vector3(0f, -576f, 0f);
        callBallBtn.transform.localPosition = new Vector3(0f, -876f, 0f);
        undoBtn.transform.localPosition = new Vector3(284f, -876f, 0f);
        doubleChanceObj.SetActive(false);
    }

    private void makeStage()
    {
        Vars.playTime++;
        foreach (Transform v in gamePanel.transform)
        {
            Destroy(v.gameObject);
        }
        CancelInvoke();
        resetBallCount.enabled = false;
        Time.timeScale = Vars.startTimeScale;
        Time.fixedDeltaTime = 0.008f;
        curBallCount = Singleton<Levels>.Instance.startBall;
        stageTxt.text = Vars.selectStage.ToString();
        int w = localImgs[4].width + stageTxt.width;
        localImgs[4].transform.localPosition = new Vector3((float)(-(w / 2)), 483f, 0f);
        stageTxt.transform.localPosition = localImgs[4].transform.localPosition + new Vector3((float)(localImgs[4].width + 5), 0f, 0f);
        brickArr = new List<GameObject>();
        Vars.bricksArr = new BRICK[gridX, gridY];
        for (int j = 0; j < gridX; j++)
        {
            for (int k = 0; k < gridY; k++)
            {
                Vars.bricksArr[j, k] = null;
            }
        }
        ballCountTxt.text = "x" + curBallCount;
        startLine = Singleton<Levels>.Instance.startLine;
        for (int l = 0; l < gridX; l++)
        {
            for (int m = 0; m < Singleton<Levels>.Instance.showLine; m++)
            {
                bool flag3 = Singleton<Levels>.Instance.cubes[l, startLine + m] > 0;
                if (flag3)
                {
                    makeType = Singleton<Levels>.Instance.cubes[l, startLine + m] / 1000;
                    maekHp = Singleton<Levels>.Instance.cubes[l, startLine + m] % 1000;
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
                    makeBrick.transform.localPosition = new Vector2(startX + (float)l * 65, startY - (float)m * 65);
                    makeBrick.name = "BRICK_" + l + "," + m;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(maekHp);
                    _makeBrick.setItem(makeType);
                    _makeBrick.x = l;
                    _makeBrick.y = m;
                    Vars.bricksArr[l, m] = _makeBrick;
                    bool flag4 = makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25;
                    if (!flag4)
                    {
                        brickArr.Add(makeBrick);
                    }
                    makeBrick = null;
                    _makeBrick = null;
                }
            }
        }
        checkColor();
        GC.Collect();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameSet"), 1f);
        bool flag5 = Vars.checkPlay % 15 == 0;
        if (flag5)
        {
            showReview();
        }
        bool flag6 = startLine == 0;
        if (flag6)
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

    private void makeMoreBlock()
    {
        for (int i = 0; i < gridX; i++)
        {
            for (int j = 0; j < 1; j++)
            {
                bool flag = Singleton<Levels>.Instance.cubes[i, startLine] > 0;
                if (flag)
                {
                    makeType = Singleton<Levels>.Instance.cubes[i, startLine + j] / 1000;
                    maekHp = Singleton<Levels>.Instance.cubes[i, startLine + j] % 1000;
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
                    makeBrick.transform.localPosition = new Vector2(startX + (float)i * 65, startY - (float)j * 65);
                    makeBrick.name = "BRICK_" + i + "," + j;
                    _makeBrick = makeBrick.GetComponent<BRICK>();
                    _makeBrick.setHp(maekHp);
                    _makeBrick.setItem(makeType);
                    _makeBrick.x = i;
                    _makeBrick.y = j;
                    Vars.bricksArr[i, j] = _makeBrick;
                    bool flag2 = makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25;
                    if (!flag2)
                    {
                        brickArr.Add(makeBrick);
                    }
                    _makeBrick.brickAnim.Play("BRICK_IN");
                    makeBrick = null;
                    _makeBrick = null;
                }
            }
        }
        checkColor();
        bool flag3 = startLine == 0;
        if (flag3)
        {
            remailLine.SetActive(false);
        }
        else
        {
            remailLine.SetActive(true);
            remailLine.GetComponent<UILabel>().text = "LINE : " + startLine;
        }
    }

    private void checkColor()
    {
        ColorManager.startNum = 0;
        ColorManager.endNum = 0;
        ColorManager.makeColor();
        for (int i = 0; i < brickArr.Count; i++)
        {
            int hp = brickArr[i].GetComponent<BRICK>().hp;
            bool flag = ColorManager.startNum == 0;
            if (flag)
            {
                ColorManager.startNum = hp;
            }
            else
            {
                bool flag2 = ColorManager.startNum > hp;
                if (flag2)
                {
                    ColorManager.startNum = hp;
                }
            }
            bool flag3 = ColorManager.endNum == 0;
            if (flag3)
            {
                ColorManager.endNum = hp;
            }
            else
            {
                bool flag4 = ColorManager.endNum < hp;
                if (flag4)
                {
                    ColorManager.endNum = hp;
                }
            }
        }
        ColorManager.makeColor();
        for (int j = 0; j < brickArr.Count; j++)
        {
            brickArr[j].GetComponent<BRICK>().setColor();
        }
    }

    private void Update()
    {
        bool flag = continueTimer > 0f && !isShop;
        if (flag)
        {
            continueTimer -= Time.deltaTime;
            checkContinueGuage();
        }
        bool flag2 = Input.GetKeyDown(KeyCode.Escape);
        if (flag2)
        {
            bool flag3 = isPuchase;
            if (flag3)
            {
                return;
            }
            bool flag4 = isShop;
            if (flag4)
            {
                closeShop();
            }
            else
            {
                bool flag5 = gameEnd;
                if (flag5)
                {
                    bool flag6 = continueTimer > 0f;
                    if (flag6)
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
                    bool flag7 = isReview;
                    if (flag7)
                    {
                        isReview = false;
                        reviewPanel.SetActive(false);
                    }
                    else
                    {
                        bool flag8 = isPause;
                        if (flag8)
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
        bool flag9 = gameEnd;
        if (!flag9)
        {
            bool flag10 = isShop;
            if (!flag10)
            {
                bool flag11 = isPuchase;
                if (!flag11)
                {
                    bool flag12 = isPause;
                    if (!flag12)
                    {
                        bool flag13 = isReview;
                        if (!flag13)
                        {
                            bool flag14 = Input.GetMouseButtonUp(0);
                            if (flag14)
                            {
                                touchPos.x = Input.mousePosition.x;
                                touchPos.y = Input.mousePosition.y;
                                touchMove(touchPos);
                                touchEnd(touchPos);
                            }
                            bool mouseButton = Input.GetMouseButton(0);
                            if (mouseButton)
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

    private void touchMove(Vector2 pos)
    {
        bool flag = Vars.screenWid > 1f;
        if (flag)
        {
            px = (pos.x - Screen.width / 2) * (720f / (float)Screen.width);
        }
        else
        {
            px = (pos.x - Screen.width / 2) * (720f * Vars.screenWid / (float)Screen.width);
        }
        py = (pos.y - Screen.height / 2) * (1280f / (float)Screen.height);
        point.transform.localPosition = new Vector2(px, py);
        bool flag2 = !isShot;
        if (flag2)
        {
            bool flag3 = point.transform.localPosition.y > ballPos.transform.localPosition.y;
            if (flag3)
            {
                bool flag4 = point.transform.localPosition.y < 370f;
                if (flag4)
                {
                    shotAngle = 57.29578f * Mathf.Atan2(py - ballPos.transform.localPosition.y, px - ballPos.transform.localPosition.x);
                    shotAngle = Mathf.Clamp(shotAngle, 7f, 173f);
                    bool flag5 = aaa != 0f;
                    if (flag5)
                    {
                        shotAngle = aaa;
                    }
                    guide.checkShow();
                    guide.setAngle(shotAngle, ballPos.transform.localPosition.x);
                }
            }
        }
    }

    private void touchEnd(Vector2 pos)
    {
        py = (pos.y - Screen.height / 2) * (1280f / (float)Screen.height);
        bool flag = point.transform.localPosition.y > ballPos.transform.localPosition.y;
        if (flag)
        {
            bool flag2 = point.transform.localPosition.y < 370f;
            if (flag2)
            {
                shotBall();
            }
        }
    }

    private void shotBall()
    {
        bool flag = isShot;
        if (!flag)
        {
            isShot = true;
            guide.checkHide();
            shotRoutine = StartCoroutine(shot());
        }
    }

    private IEnumerator shot()
    {
        btnHide(item_powerUp);
        btnHide(item_hpDown);
        btnHide(item_addBall);
        btnShow(callBallBtn);
        btnShow(undoBtn);
        combo = 0;
        isShotCount = 0;
        shotBallCount = curBallCount;
        makeUndoData();
        removeBallCount = 0;
        ballList = new List<BallScript>();
        addBallList = new List<GameObject>();
        firstBall = null;
        makeBallPos = ballPos.transform.localPosition;
        for (int i = 0; i < shotBallCount; i++)
        {
            while (isPause)
            {
                yield return new WaitForSeconds(0.01f);
            }
            makeBall = Singleton<ObjectPool>.Instance.popBall();
            makeBall.name = "BALL_" + i;
            makeBall.transform.localPosition = makeBallPos;
            makeBall.GetComponent<BallScript>().setVelocity(shotAngle);
            ballList.Add(makeBall.GetComponent<BallScript>());
            ballCountTxt.text = "x" + (curBallCount - (i + 1)).ToString();
            bool flag = Vars.power == 2;
            if (flag)
            {
                makeBall.GetComponent<UISprite>().color = Color.red;
            }
            else
            {
                makeBall.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
            }
            isShotCount++;
            yield return new WaitForSeconds(Vars.timeStep);
        }
        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000f);
        speedUpTime = 0;
        Invoke("showSpeedUp", 3f * Time.timeScale);
        shotRoutine = null;
        makeBall = null;
    }

    private void showSpeedUp()
    {
        bool flag = speedUpTime == 2;
        if (!flag)
        {
            speedUp.GetComponent<UISprite>().enabled = true;
            speedUp.GetComponent<Animation>().Play("SpeedUp");
            speedUpTime++;
            bool flag2 = speedUpTime == 1;
            if (flag2)
            {
                Time.timeScale = Vars.firstSpeedUpTimeScale;
                Invoke("showSpeedUp", 4f * Time.timeScale);
            }
            else
            {
                bool flag3 = speedUpTime == 2;
                if (flag3)
                {
                    Time.timeScale = Vars.secondSpeedUTimeScale;
                }
            }
        }
    }

    private void resetShot()
    {
        Time.timeScale = Vars.startTimeScale;
        bool flag = !isClear;
        if (flag)
        {
            btnShow(item_powerUp);
            btnShow(item_hpDown);
            btnShow(item_addBall);
        }
        btnHide(callBallBtn);
        btnHide(undoBtn);
        bool flag2 = isPowerUp;
        if (flag2)
        {
            isPowerUp = false;
            Vars.power = 1;
            item_powerUp.GetComponent<UISprite>().alpha = 1f;
            ballPos.GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        }
        bool flag3 = isAdd30;
        if (flag3)
        {
            isAdd30 = false;
            curBallCount -= 30;
            item_addBall.GetComponent<UISprite>().alpha = 1f;
        }
        Vars.power = 1;
        CancelInvoke();
        resetBallCount.enabled = false;
        ballPos.transform.localPosition = new Vector2(firstBall.transform.localPosition.x, -496f);
        ballCountTxt.text = "x" + curBallCount;
        bool flag4 = false;
        danger.SetActive(false);
        firstBall.SendMessage("remove");
        bool flag5 = isClear;
        if (flag5)
        {
            StartCoroutine(stageClear());
        }
        else
        {
            for (int i = 0; i < gridX; i++)
            {
                for (int row = 13; row >= 0; row--)
                {
                    bool flag6 = Vars.bricksArr[i, row] != null;
                    if (flag6)
                    {
                        bool flag7 = Vars.bricksArr[i, row].type == 22 || Vars.bricksArr[i, row].type == 26;
                        if (flag7)
                        {
                            Vars.bricksArr[i, row].setOpen();
                        }
                        bool isUsed = Vars.bricksArr[i, row].isUsed;
                        if (isUsed)
                        {
                            removeItem(Vars.bricksArr[i, row].gameObject);
                            Vars.bricksArr[i, row] = null;
                        }
                        else
                        {
                            bool flag8 = Vars.bricksArr[i, row + 1] == null;
                            if (flag8)
                            {
                                bool flag9 = Vars.bricksArr[i, row].type == 24 || Vars.bricksArr[i, row].type == 25 || Vars.bricksArr[i, row].type == 26;
                                if (flag9)
                                {
                                    continue;
                                }
                                bool flag10 = Vars.bricksArr[i, row].y == 10;
                                if (flag10)
                                {
                                    flag4 = true;
                                }
                                Vars.bricksArr[i, row].move();
                                Vars.bricksArr[i, row + 1] = Vars.bricksArr[i, row];
                                Vars.bricksArr[i, row + 1].y++;
                                Vars.bricksArr[i, row] = null;
                                bool flag11 = Vars.bricksArr[i, row + 1].y == 12;
                                if (flag11)
                                {
                                    bool flag12 = Vars.bricksArr[i, row + 1].type > 10 && Vars.bricksArr[i, row + 1].type < 20;
                                    if (flag12)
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
        bool flag13 = flag4;
        if (flag13)
        {
            danger.SetActive(true);
        }
        for (int j = 0; j < addBallList.Count; j++)
        {
            bool flag14 = isClear;
            if (!flag14)
            {
                Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shotSet"), 0.2f);
                addBallList[j].SendMessage("getMove", ballPos.transform.localPosition);
            }
        }
        Invoke("moveBricks", 0.5f * Time.timeScale);
        GC.Collect();
    }

    private void moveBricks()
    {
        isShot = false;
        bool flag = startLine > 0;
        if (flag)
        {
            startLine--;
            makeMoreBlock();
        }
        else
        {
            checkColor();
        }
    }

    public void removeBall(GameObject ballObj)
    {
        removeBallCount++;
        ballList.Remove(ballObj.GetComponent<BallScript>());
        bool flag = firstBall == null;
        if (flag)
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
        bool flag2 = removeBallCount == isShotCount && shotRoutine == null;
        if (flag2)
        {
            CancelInvoke();
            Invoke("resetShot", 0.3f * Time.timeScale);
        }
    }

    public void inHole(GameObject ballObj)
    {
        bool flag = firstBall == null;
        if (flag)
        {
            ballObj.transform.localPosition = ballPos.transform.localPosition;
        }
        else
        {
            ballObj.transform.localPosition = firstBall.transform.localPosition;
        }
        removeBall(ballObj);
    }

    public void removeBrick(GameObject obj)
    {
        BRICK brick = obj.GetComponent<BRICK>();
        Vars.bricksArr[brick.x, brick.y] = null;
        GameObject effect = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
        effect.transform.localPosition = obj.transform.localPosition;
        brickArr.Remove(obj);
        bool flag = brickArr.Count == 0 && startLine == 0;
        if (flag)
        {
            isClear = true;
        }
        combo += 10;
        score += combo;
        scoreTxt.text = score.ToString();
        starObj.getScore(score);
        GameObject scoreObj = NGUITools.AddChild(gamePanel, scoreEff);
        scoreObj.transform.localPosition = obj.transform.localPosition;
        scoreObj.SendMessage("setScore", combo);
        Destroy(obj);
    }

    public void removeItem(GameObject obj)
    {
        Destroy(obj);
    }

    public void callBall()
    {
        bool flag = !isShot;
        if (!flag)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1f);
            bool flag2 = shotRoutine != null;
            if (flag2)
            {
                StopCoroutine(shotRoutine);
                shotRoutine = null;
            }
            for (int i = 0; i < ballList.Count; i++)
            {
                bool flag3 = firstBall != null;
                if (flag3)
                {
                    ballList[i].callHome(firstBall.transform.localPosition);
                }
                else
                {
                    ballList[i].callHome(new Vector3(ballPos.transform.localPosition.x, -496f, 0f));
                }
            }
        }
    }

    public void addBall(GameObject obj)
    {
        GameObject addObj = NGUITools.AddChild(gamePanel, addBallPrefab);
        addObj.transform.localPosition = obj.transform.localPosition;
        addBallList.Add(addObj);
        adballNum++;
    }

    public void ballAdd()
    {
        curBallCount++;
        ballCountTxt.text = "x" + curBallCount;
    }

    public void Lazer_V(int y)
    {
        for (int i = 0; i < gridX; i++)
        {
            bool flag = Vars.bricksArr[i, y] != null;
            if (flag)
            {
                Vars.bricksArr[i, y].remove(1);
            }
        }
    }

    public void Lazer_H(int x)
    {
        for (int i = 0; i < gridY; i++)
        {
            bool flag = Vars.bricksArr[x, i] != null;
            if (flag)
            {
                Vars.bricksArr[x, i].remove(1);
            }
        }
    }

    public void bomb(int x, int y)
    {
        List<BRICK> list = new List<BRICK>();
        bool flag = x == 0;
        if (flag)
        {
            bool flag2 = y == 0;
            if (flag2)
            {
                bool flag3 = Vars.bricksArr[x, y + 1];
                if (flag3)
                {
                    list.Add(Vars.bricksArr[x, y + 1]);
                }
                bool flag4 = Vars.bricksArr[x + 1, y];
                if (flag4)
                {
                    list.Add(Vars.bricksArr[x + 1, y]);
                }
                bool flag5 = Vars.bricksArr[x + 1, y + 1];
                if (flag5)
                {
                    list.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
            else
            {
                bool flag6 = Vars.bricksArr[x, y - 1];
                if (flag6)
                {
                    list.Add(Vars.bricksArr[x, y - 1]);
                }
                bool flag7 = Vars.bricksArr[x, y + 1];
                if (flag7)
                {
                    list.Add(Vars.bricksArr[x, y + 1]);
                }
                bool flag8 = Vars.bricksArr[x + 1, y - 1];
                if (flag8)
                {
                    list.Add(Vars.bricksArr[x + 1, y - 1]);
                }
                bool flag9 = Vars.bricksArr[x + 1, y];
                if (flag9)
                {
                    list.Add(Vars.bricksArr[x + 1, y]);
                }
                bool flag10 = Vars.bricksArr[x + 1, y + 1];
                if (flag10)
                {
                    list.Add(Vars.bricksArr[x + 1, y + 1]);
                }
            }
        }
        else
        {
            bool flag11 = x == 10;
            if (flag11)
            {
                bool flag12 = y == 0;
                if (flag12)
                {
                    bool flag13 = Vars.bricksArr[x, y + 1];
                    if (flag13)
                    {
                        list.Add(Vars.bricksArr[x, y + 1]);
                    }
                    bool flag14 = Vars.bricksArr[x - 1, y];
                    if (flag14)
                    {
                        list.Add(Vars.bricksArr[x - 1, y]);
                    }
                    bool flag15 = Vars.bricksArr[x - 1, y + 1];
                    if (flag15)
                    {
                        list.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                }
                else
                {
                    bool flag16 = Vars.bricksArr[x, y - 1];
                    if (flag16)
                    {
                        list.Add(Vars.bricksArr[x, y - 1]);
                    }
                    bool flag17 = Vars.bricksArr[x, y + 1];
                    if (flag17)
                    {
                        list.Add(Vars.bricksArr[x, y + 1]);
                    }
                    bool flag18 = Vars.bricksArr[x - 1, y - 1];
                    if (flag18)
                    {
                        list.Add(Vars.bricksArr[x - 1, y - 1]);
                    }
                    bool flag19 = Vars.bricksArr[x - 1, y];
                    if (flag19)
                    {
                        list.Add(Vars.bricksArr[x - 1, y]);
                    }
                    bool flag20 = Vars.bricksArr[x - 1, y + 1];
                    if (flag20)
                    {
                        list.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                }
            }
            else
            {
                bool flag21 = y == 0;
                if (flag21)
                {
                    bool flag22 = Vars.bricksArr[x - 1, y];
                    if (flag22)
                    {
                        list.Add(Vars.bricksArr[x - 1, y]);
                    }
                    bool flag23 = Vars.bricksArr[x - 1, y + 1];
                    if (flag23)
                    {
                        list.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                    bool flag24 = Vars.bricksArr[x, y];
                    if (flag24)
                    {
                        list.Add(Vars.bricksArr[x, y]);
                    }
                    bool flag25 = Vars.bricksArr[x, y + 1];
                    if (flag25)
                    {
                        list.Add(Vars.bricksArr[x, y + 1]);
                    }
                    bool flag26 = Vars.bricksArr[x + 1, y];
                    if (flag26)
                    {
                        list.Add(Vars.bricksArr[x + 1, y]);
                    }
                    bool flag27 = Vars.bricksArr[x + 1, y + 1];
                    if (flag27)
                    {
                        list.Add(Vars.bricksArr[x + 1, y + 1]);
                    }
                }
                else
                {
                    bool flag28 = Vars.bricksArr[x - 1, y - 1];
                    if (flag28)
                    {
                        list.Add(Vars.bricksArr[x - 1, y - 1]);
                    }
                    bool flag29 = Vars.bricksArr[x - 1, y];
                    if (flag29)
                    {
                        list.Add(Vars.bricksArr[x - 1, y]);
                    }
                    bool flag30 = Vars.bricksArr[x - 1, y + 1];
                    if (flag30)
                    {
                        list.Add(Vars.bricksArr[x - 1, y + 1]);
                    }
                    bool flag31 = Vars.bricksArr[x, y - 1];
                    if (flag31)
                    {
                        list.Add(Vars.bricksArr[x, y - 1]);
                    }
                    bool flag32 = Vars.bricksArr[x, y];
                    if (flag32)
                    {
                        list.Add(Vars.bricksArr[x, y]);
                    }
                    bool flag33 = Vars.bricksArr[x, y + 1];
                    if (flag33)
                    {
                        list.Add(Vars.bricksArr[x, y + 1]);
                    }
                    bool flag34 = Vars.bricksArr[x + 1, y - 1];
                    if (flag34)
                    {
                        list.Add(Vars.bricksArr[x + 1, y - 1]);
                    }
                    bool flag35 = Vars.bricksArr[x + 1, y];
                    if (flag35)
                    {
                        list.Add(Vars.bricksArr[x + 1, y]);
                    }
                    bool flag36 = Vars.bricksArr[x + 1, y + 1];
                    if (flag36)
                    {
                        list.Add(Vars.bricksArr[x + 1, y + 1]);
                    }
                }
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].remove(1);
        }
    }

    private void powerUp(GameObject obj)
    {
        bool flag = isShot;
        if (!flag)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
            bool flag2 = isPowerUp;
            if (!flag2)
            {
                bool flag3 = Vars.powerUp > 0;
                if (flag3)
                {
                    Vars.powerUp--;
                    PlayerPrefs.SetInt("powerUp", Vars.powerUp);
                    setItem();
                }
                else
                {
                    bool flag4 = Vars.coin >= 100;
                    if (flag4)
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
                ballPos.GetComponent<UISprite>().color = Color.red;
                itemEffect.color = Color.red;
                itemEffect.GetComponent<Animation>().Play("addBall");
                SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM ", "STAGE", "POWER UP", 1L);
            }
        }
    }

    private void hpDown()
    {
        bool flag = isShot;
        if (!flag)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
            bool flag2 = Vars.hpDown > 0;
            if (flag2)
            {
                Vars.hpDown--;
                PlayerPrefs.SetInt("hpDown", Vars.hpDown);
                setItem();
            }
            else
            {
                bool flag3 = Vars.coin >= 100;
                if (flag3)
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
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                int damage = brickArr[i].GetComponent<BRICK>().hp / 3;
                bool flag4 = damage < 3;
                if (flag4)
                {
                    damage = 3;
                }
                brickArr[i].GetComponent<BRICK>().hp -= damage;
                brickArr[i].GetComponent<BRICK>().hpTxt.text = brickArr[i].GetComponent<BRICK>().hp.ToString();
                brickArr[i].GetComponent<BRICK>().setColor();
                bool flag5 = brickArr[i].GetComponent<BRICK>().hp <= 0;
                if (flag5)
                {
                    list.Add(brickArr[i]);
                }
            }
            foreach (GameObject obj in list)
            {
                removeBrick(obj);
            }
            bool flag6 = brickArr.Count == 0 && startLine == 0;
            if (flag6)
            {
                isClear = true;
                StartCoroutine(stageClear());
            }
            gamePanel.GetComponent<Animation>().Play("hpDown");
            SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("USE ITEM ", "STAGE", "HP DOWN", 1L);
        }
    }

    private void add30(GameObject obj)
    {
        bool flag = isShot;
        if (!flag)
        {
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
            bool flag2 = isAdd30;
            if (!flag2)
            {
                bool flag3 = Vars.addBall > 0;
                if (flag3)
                {
                    Vars.addBall--;
                    PlayerPrefs.SetInt("addBall", Vars.addBall);
                    setItem();
                }
                else
                {
                    bool flag4 = Vars.coin >= 100;
                    if (flag4)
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

    private void makeUndoData()
    {
        UNDO_DATA.ballCount = shotBallCount;
        UNDO_DATA.undoBrick = new int[gridX, gridY];
        for (int i = 0; i < gridX; i++)
        {
            for (int j = 0; j < gridY; j++)
            {
                bool flag = Vars.bricksArr[i, j] != null;
                if (flag)
                {
                    int type = Vars.bricksArr[i, j].type;
                    bool flag2 = type == 22 && Vars.bricksArr[i, j].isOpen;
                    if (flag2)
                    {
                        type = 23;
                    }
                    bool flag3 = type == 26 && Vars.bricksArr[i, j].isOpen;
                    if (flag3)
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

    private void undo()
    {
        bool flag = !isShot;
        if (!flag)
        {
            bool flag2 = Vars.undo > 0;
            if (flag2)
            {
                Vars.undo--;
                PlayerPrefs.SetInt("undo", Vars.undo);
                setItem();
                SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("UNDO_free", Vars.selectStage.ToString(), "1", 1L);
            }
            else
            {
                bool flag3 = Vars.coin >= 100;
                if (flag3)
                {
                    Vars.coin -= 100;
                    PlayerPrefs.SetInt("coin", Vars.coin);
                    SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("UNDO", Vars.selectStage.ToString(), "1", 1L);
                    Singleton<LoadVars>.Instance.useCoin();
                }
                else
                {
                    Vars.pause = true;
                    isPause = true;
                    shopInit();
                    return;
                }
            }
            Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_call"), 1f);
            bool flag4 = shotRoutine != null;
            if (flag4)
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
            CancelInvoke();
            resetBallCount.enabled = false;
            ballPos.transform.localPosition = makeBallPos;
            ballCountTxt.text = "x" + curBallCount;
            danger.SetActive(false);
            for (int k = 0; k < addBallList.Count; k++)
            {
                Destroy(addBallList[k]);
            }
            foreach (Transform v in gamePanel.transform)
            {
                Destroy(v.gameObject);
            }
            brickArr = new List<GameObject>();
            Vars.bricksArr = new BRICK[gridX, gridY];
            for (int j = 0; j < gridX; j++)
            {
                for (int l = 0; l < gridY; l++)
                {
                    Vars.bricksArr[j, l] = null;
                }
            }
            for (int m = 0; m < gridX; m++)
            {
                for (int n = 0; n < gridY; n++)
                {
                    bool flag8 = UNDO_DATA.undoBrick[m, n] > 0;
                    if (flag8)
                    {
                        makeType = UNDO_DATA.undoBrick[m, n] / 1000;
                        maekHp = UNDO_DATA.undoBrick[m, n] % 1000;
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
                        makeBrick.transform.localPosition = new Vector2(startX + (float)m * 65, startY - (float)n * 65);
                        makeBrick.name = "BRICK_" + m + "," + n;
                        _makeBrick = makeBrick.GetComponent<BRICK>();
                        _makeBrick.setHp(maekHp);
                        _makeBrick.setItem(makeType);
                        _makeBrick.x = m;
                        _makeBrick.y = n;
                        Vars.bricksArr[m, n] = _makeBrick;
                        bool flag9 = makeType == 11 || makeType == 12 || makeType == 13 || makeType == 14 || makeType == 15 || makeType == 16 || makeType == 25;
                        if (!flag9)
                        {
                            brickArr.Add(makeBrick);
                        }
                        makeBrick = null;
                        _makeBrick = null;
                    }
                }
            }
            checkColor();
            isShot = false;
            GC.Collect();
        }
    }

    private void btnHide(GameObject btn)
    {
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -576f, 0f);
        bool flag = btn.GetComponent<TweenPosition>();
        if (flag)
        {
            Destroy(btn.GetComponent<TweenPosition>());
        }
        TweenPosition tweenPosition = btn.AddComponent<TweenPosition>();
        tweenPosition.from = btn.transform.localPosition;
        tweenPosition.to = btn.transform.localPosition + new Vector3(0f, -300f, 0f);
        tweenPosition.duration = 0.3f;
        tweenPosition.enabled = true;
    }

    private void btnShow(GameObject btn)
    {
        btn.transform.localPosition = new Vector3(btn.transform.localPosition.x, -876f, 0f);
        bool flag = btn.GetComponent<TweenPosition>();
        if (flag)
        {
            Destroy(btn.GetComponent<TweenPosition>());
        }
        TweenPosition tweenPosition = btn.AddComponent<TweenPosition>();
        tweenPosition.from = btn.transform.localPosition;
        tweenPosition.to = btn.transform.localPosition + new Vector3(0f, 300f, 0f);
        tweenPosition.duration = 0.3f;
        tweenPosition.enabled = true;
    }

    private void gameOver()
    {
        bool flag = gameEnd;
        if (!flag)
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
            int cost = 100 + continueTime * 100;
            continueCostTxt.text = cost.ToString();
            continueTimer = 10f;
        }
    }

    private void showContinuePanel()
    {
        Singleton<AdMobManager>.Instance.bannerShow_1();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_continue"), 0.2f);
        resultPanel.SetActive(true);
    }

    private void continueGame()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        int cost = 100 + continueTime * 100;
        bool flag = Vars.coin >= cost;
        if (flag)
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
        continueGauge.fillAmount = continueTimer / 7f;
        bool flag = continueTimer <= 0f;
        if (flag)
        {
            continueClose();
        }
    }

    private void closeContinuePanel()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        continueClose();
    }

    private void continueClose()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_gameOver"), 1f);
        continueTimer = 0f;
        gameResultTxt.text = Vars.selectStage.ToString();
        gameResultTxt.enabled = true;
        localImgs[14].enabled = true;
        int w = localImgs[14].width + gameResultTxt.width;
        localImgs[14].transform.localPosition = new Vector3((float)(-(w / 2)), -50f, 0f);
        gameResultTxt.transform.localPosition = localImgs[14].transform.localPosition + new Vector3((float)(localImgs[14].width + 5), 0f, 0f);
        result_star.SetActive(false);
        result_fail.SetActive(true);
        result_continue.SetActive(false);
        Singleton<AdMobManager>.Instance.bannerShow_2();
        SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("STAGE RESULT", Vars.selectStage.ToString(), "FAILED ", 1L);
        bool flag = firstFailedStageNum == 0;
        if (flag)
        {
            firstFailedStageNum = Vars.selectStage;
        }
        else
        {
            bool flag2 = secondFailedStageNum == 0;
            if (flag2)
            {
                secondFailedStageNum = Vars.selectStage;
            }
        }
    }

    private IEnumerator gameContinue()
    {
        Singleton<AdMobManager>.Instance.bannerShow_1();
        continueTimer = 0f;
        resultPanel.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        List<GameObject> continueRemoveArr = new List<GameObject>();
        for (int i = 0; i < brickArr.Count; i++)
        {
            bool flag = brickArr[i].GetComponent<BRICK>().y >= 10;
            if (flag)
            {
                continueRemoveArr.Add(brickArr[i]);
                BRICK brick = brickArr[i].GetComponent<BRICK>();
                Vars.bricksArr[brick.x, brick.y] = null;
            }
        }
        for (int j = 0; j < gridX; j++)
        {
            for (int k = 10; k < gridY; k++)
            {
                bool flag3 = Vars.bricksArr[j, k] != null;
                if (flag3)
                {
                    Destroy(Vars.bricksArr[j, k].gameObject);
                    Vars.bricksArr[j, k] = null;
                }
            }
        }
        for (int l = 0; l < continueRemoveArr.Count; l++)
        {
            GameObject effect = NGUITools.AddChild(gamePanel, popEffect[Vars.colorNum]);
            effect.transform.localPosition = continueRemoveArr[l].transform.localPosition;
            brickArr.Remove(continueRemoveArr[l]);
            Destroy(continueRemoveArr[l]);
            bool flag4 = brickArr.Count == 0 && startLine == 0;
            if (flag4)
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
        localImgs[14].transform.localPosition = new Vector3((float)(-(length / 2)), -50f, 0f);
        gameResultTxt.transform.localPosition = localImgs[14].transform.localPosition + new Vector3((float)(localImgs[14].width + 5), 0f, 0f);
        Time.timeScale = Vars.startTimeScale;
        gameEnd = true;
        ballPos.transform.localPosition = new Vector2(ballPos.transform.localPosition.x, 2000f);
        isShot = true;
        yield return new WaitForSeconds(0.1f * Time.timeScale);
        bool flag = Vars.selectStage == 10 || Vars.selectStage == 30 || Vars.selectStage == 100 || Vars.selectStage == 150 || Vars.selectStage == 200;
        if (flag)
        {
            bool flag2 = Vars.starArr[Vars.selectStage - 1] == 0;
            if (flag2)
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
        bool flag3 = Vars.maxStage == Vars.selectStage;
        if (flag3)
        {
            result_star.transform.Find("next").GetComponent<UISprite>().alpha = 0.5f;
            result_star.transform.Find("next").GetComponent<BoxCollider>().enabled = false;
        }
        result_continue.SetActive(false);
        result_fail.SetActive(false);
        SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("STAGE RESULT", Vars.selectStage.ToString(), "CLEAR ", 1L);
        yield return new WaitForSeconds(0.3f);
        Singleton<LoadVars>.Instance.saveStar(starObj.getStar(score));
        bool flag4 = starObj.getStar(score) > 0;
        if (flag4)
        {
            result_star.transform.Find("star_1").GetComponent<UISprite>().enabled = true;
            result_star.transform.Find("star_1").GetComponent<Animation>().Play("StarEff");
            yield return new WaitForSeconds(0.3f);
        }
        bool flag5 = starObj.getStar(score) > 1;
        if (flag5)
        {
            result_star.transform.Find("star_2").GetComponent<UISprite>().enabled = true;
            result_star.transform.Find("star_2").GetComponent<Animation>().Play("StarEff");
            yield return new WaitForSeconds(0.3f);
        }
        bool flag6 = starObj.getStar(score) > 2;
        if (flag6)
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

    private void replay()
    {
        bool flag = Vars.selectStage <= 10;
        if (flag)
        {
            bool flag2 = Vars.playTime >= 4;
            if (flag2)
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
            bool flag3 = Vars.selectStage <= 30;
            if (flag3)
            {
                bool flag4 = Vars.playTime >= 3;
                if (flag4)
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
                bool flag5 = Vars.selectStage <= 150;
                if (flag5)
                {
                    bool flag6 = Vars.playTime >= 2;
                    if (flag6)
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
                    bool flag7 = Vars.playTime >= 1;
                    if (flag7)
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

    private void nextStage()
    {
        bool flag = Vars.selectStage <= 10;
        if (flag)
        {
            bool flag2 = Vars.playTime >= 4;
            if (flag2)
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
            bool flag3 = Vars.selectStage <= 30;
            if (flag3)
            {
                bool flag4 = Vars.playTime >= 3;
                if (flag4)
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
                bool flag5 = Vars.selectStage <= 150;
                if (flag5)
                {
                    bool flag6 = Vars.playTime >= 2;
                    if (flag6)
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
                    bool flag7 = Vars.playTime >= 1;
                    if (flag7)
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

    private void pause()
    {
        bool flag = gameEnd;
        if (!flag)
        {
            bool flag2 = isShop;
            if (!flag2)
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

    private void home()
    {
        Singleton<AdMobManager>.Instance.ShowInterstitialAd();
        SceneManager.LoadScene("STAGE");
    }

    private void changeDay()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        Vars.colorNum++;
        bool flag = Vars.colorNum == ColorManager.minColor.Length;
        if (flag)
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
        for (int j = 0; j < ballList.Count; j++)
        {
            ballList[j].GetComponent<UISprite>().color = ColorManager.ballColor[Vars.colorNum];
        }
    }

    private void setDay()
    {
        guide.setColor();
    }

    private void setItem()
    {
        bool flag = Vars.hpDown > 0;
        if (flag)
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
        bool flag2 = Vars.addBall > 0;
        if (flag2)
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
        bool flag3 = Vars.powerUp > 0;
        if (flag3)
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
        bool flag4 = Vars.undo > 0;
        if (flag4)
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

    private void shopInit()
    {
        isShop = true;
        shopPanel.SetActive(true);
        bool flag = shopType == 1;
        if (flag)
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
            bool flag2 = shopType == 2;
            if (flag2)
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
        bool flag = shopType == 1;
        if (!flag)
        {
            shopType = 1;
            shopInit();
        }
    }

    private void setPack()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        bool flag = shopType == 2;
        if (!flag)
        {
            shopType = 2;
            shopInit();
        }
    }

    private void closeShop()
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        isShop = false;
        shopPanel.SetActive(false);
        bool pause = Vars.pause;
        if (pause)
        {
            pauseGame();
        }
    }

    private void buyCoin(GameObject obj)
    {
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        buyIdx = int.Parse(obj.name.Substring(7, 1));
        isPuchase = true;
        Singleton<NativeManager>.Instance.Puchase(buyIdx, base.gameObject);
    }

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
        bool flag = buyIdx == 7;
        if (flag)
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
            bool flag2 = buyIdx == 8;
            if (flag2)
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
        string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
        bool flag3 = countryCode.Contains("kr");
        if (flag3)
        {
            shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }
        else
        {
            bool flag4 = countryCode.Contains("jp");
            if (flag4)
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
        bool flag = countryCode.Contains("kr");
        if (flag)
        {
            shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }
        else
        {
            bool flag2 = countryCode.Contains("jp");
            if (flag2)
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
        bool flag = countryCode.Contains("kr");
        if (flag)
        {
            shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
            shopResultImg.MakePixelPerfect();
        }
        else
        {
            bool flag2 = countryCode.Contains("jp");
            if (flag2)
            {
                shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
                shopResultImg.MakePixelPerfect();
            }
        }
        Invoke("closeResult", 2f);
    }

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

    private void showReview()
    {
        bool flag = PlayerPrefs.GetInt("review") > 0;
        if (!flag)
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

    private void viewDoubleChance()
    {
        int viewCount = PlayerPrefs.GetInt("viewDoubleCount");
        int buyDouble = PlayerPrefs.GetInt("buyDouble");
        bool flag = buyDouble > 0;
        if (!flag)
        {
            bool flag2 = Vars.selectStage < 20;
            if (!flag2)
            {
                bool flag3 = viewCount < 5;
                if (flag3)
                {
                    viewCount++;
                    PlayerPrefs.SetInt("viewDoubleCount", viewCount);
                    doubleChanceObj.SetActive(true);
                    doubleChanceCostTxt.text = Vars.iapCost[8];
                    doubleChanceObj.transform.localScale = new Vector3(0f, 0f, 1f);
                    doubleChanceObj.GetComponent<Animation>().Play("doubleChance");
                }
            }
        }
    }

    private void buyDoubleChance()
    {
        shopInit();
        Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
        buyIdx = 9;
        isPuchase = true;
        Singleton<NativeManager>.Instance.Puchase(buyIdx, base.gameObject);
    }

    private void share()
    {
        AndroidSocialGate.StartShareIntent("BRICKS BREAK KING", "https://play.google.com/store/apps/details?id=com.lormelin.newbricks2", string.Empty);
    }

    private void setLocal()
    {
        string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
        bool flag = countryCode.Contains("kr");
        if (flag)
        {
            for (int i = 0; i < localImgs.Length; i++)
            {
                localImgs[i].spriteName = localImgs[i].spriteName + "_" + countryCode;
                localImgs[i].MakePixelPerfect();
                bool flag2 = i < 3;
                if (flag2)
                {
                    localImgs[i].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                }
            }
            Debug.Log("SET KR");
        }
        else
        {
            bool flag3 = countryCode.Contains("jp");
            if (flag3)
            {
                for (int j = 0; j < localImgs.Length; j++)
                {
                    localImgs[j].spriteName = localImgs[j].spriteName + "_" + countryCode;
                    localImgs[j].MakePixelPerfect();
                    bool flag4 = j < 3;
                    if (flag4)
                    {
                        localImgs[j].transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                    }
                }
                Debug.Log("SET JP");
            }
        }
    }
}
