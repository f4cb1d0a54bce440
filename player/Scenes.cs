// The scenes and prefabs that Unity would load, built in code for the engine stand-in: only the
// objects, fields and buttons that the game's scripts use. Layout numbers follow the scripts: a 65 px
// grid from (-325, 310), walls at x +-360, the floor at y -496.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Bricks are 62 px on the 65 px grid, which leaves 3 px between neighbours.
	/// </summary>
	public const float BrickSize = 62f;
	public const float BallRadius = 12f;

	/// <summary>
	/// The prefabs are built once by MakePrefabs and shared by every scene that Play builds.
	/// </summary>
	static GameObject ball, brickRect, brickItem, brickObj, addBall, scoreEff, hpDownEffect, stageBtn;
	static GameObject[] brickTri, popEffect;

	// A fresh engine with the prefabs, the Resources prefabs and every scene registered.
	public static void Setup()
	{
		// Reset comes before the prefabs and scenes are registered, so every Setup starts from an
		// empty engine.
		Engine.Reset();
		MakePrefabs();
		Engine.RegisterScene("TITLE", Title);
		Engine.RegisterScene("STAGE", Stage);
		// Each builder runs when its scene is loaded; the four play scenes share Play and differ
		// only in the manager type.
		Engine.RegisterScene("GAME", () => Play(typeof(GameManager)));
		Engine.RegisterScene("CLASSIC", () => Play(typeof(ClassicManager)));
		Engine.RegisterScene("ONESHOT", () => Play(typeof(OneShotManager)));
		Engine.RegisterScene("MULTI", () => Play(typeof(MultiManager)));
	}

	// ---- helpers ----

	static GameObject Node(GameObject parent, string name, float x = 0, float y = 0)
	{
		// A null parent makes a root object; otherwise Engine.Child makes the object under the
		// parent.
		GameObject go = parent == null ? new GameObject(name) : Engine.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static UISprite Sprite(GameObject parent, string name, string sprite, float x = 0, float y = 0)
	{
		UISprite s = Node(parent, name, x, y).AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	static UILabel Label(GameObject parent, string name, string text = "", float x = 0, float y = 0)
	{
		UILabel l = Node(parent, name, x, y).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// A tappable NGUI button: sprite, BoxCollider and UIButtonMessage sending `function` to target.
	static GameObject Button(GameObject parent, string name, GameObject target, string function, float x = 0, float y = 0)
	{
		GameObject go = Node(parent, name, x, y);
		// The sprite is named after the function, for example btn_goStage.
		go.AddComponent<UISprite>().spriteName = "btn_" + function;
		// The BoxCollider is what makes the button tappable.
		go.AddComponent<BoxCollider>();
		UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
		msg.target = target;
		msg.functionName = function;
		return go;
	}

	static void Set(object script, string field, object value)
	{
		// A field that the script lacks is skipped without error, so Play can set fields that only
		// some managers declare; a value of the wrong type makes FieldInfo.SetValue throw.
		FieldInfo f = script.GetType().GetField(field);
		if (f != null) f.SetValue(script, value);
	}

	static bool Offers(Type type, string method)
	{
		// Private methods count as well as public ones, so a button is added whenever the manager
		// has a method of that name.
		return type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;
	}

	// An object named after each public field still unset: a widget of the field's type, or a plain object.
	static void Fill(object script, GameObject parent)
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// A field is skipped when it holds a value, unless that value is a Unity object that
			// tests false; value-type fields are never null, so they are always skipped.
			if (f.GetValue(script) != null && !(f.GetValue(script) is UnityEngine.Object o && !o)) continue;
			// Component fields get a new child object carrying a component of exactly the field's
			// type; fields of other types are left alone.
			if (f.FieldType == typeof(GameObject)) f.SetValue(script, Node(parent, f.Name));
			else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(script, Node(parent, f.Name).AddComponent(f.FieldType));
		}
	}

	static UISprite[] LocalImages(GameObject parent, int count, float y)
	{
		UISprite[] imgs = new UISprite[count];
		// Ten images fit in a row, 65 px apart from x -300, with rows 40 px lower; for example, i
		// = 12 goes to x -170, y - 40, with sprite txt_12.
		for (int i = 0; i < count; i++) imgs[i] = Sprite(parent, "localImg_" + i, "txt_" + i, -300 + i % 10 * 65, y - i / 10 * 40);
		return imgs;
	}

	// The shop: coin and package tabs, buyBtn_1..8 with their cost labels, and the result panel.
	static void Shop(MonoBehaviour manager, GameObject shopPanel)
	{
		// Every shop button sends its message to the manager's own object.
		GameObject target = manager.gameObject;
		Set(manager, "coinBtn", Button(shopPanel, "setCoin", target, "setCoin", -150, 450).GetComponent<UISprite>());
		Set(manager, "packBtn", Button(shopPanel, "setPack", target, "setPack", 150, 450).GetComponent<UISprite>());
		Button(shopPanel, "closeShop", target, "closeShop", 300, 560);
		GameObject coinPanel = Node(shopPanel, "coinPanel");
		GameObject packPanel = Node(shopPanel, "packPanel");
		for (int i = 1; i <= 8; i++)
		{
			// Buttons 1 to 6 go on the coin panel and 7 and 8 on the pack panel, and the row count
			// starts again for each panel: i = 3 lands at y 60 and i = 7 at y 300.
			GameObject panel = i <= 6 ? coinPanel : packPanel;
			int row = i <= 6 ? i - 1 : i - 7;
			// All eight buttons send buyCoin; UIButtonMessage passes the button itself, so the
			// handler receives buyBtn_N.
			GameObject btn = Button(panel, "buyBtn_" + i, target, "buyCoin", 0, 300 - row * 120);
			Label(btn, "buyBtn_" + i + "_cost", "", 150, 0);
		}
		Set(manager, "coinPanel", coinPanel);
		Set(manager, "packPanel", packPanel);
		// On the title the panel and its field are named resultPanel; in play scenes they are
		// named shopResultPanel, because resultPanel there is the game-result panel.
		GameObject result = Node(shopPanel, manager is TitleManager ? "resultPanel" : "shopResultPanel");
		Set(manager, manager is TitleManager ? "resultPanel" : "shopResultPanel", result);
		Set(manager, "resultTxt", Label(result, "resultTxt"));
		Set(manager, "shopResultImg", Sprite(result, "shopResultImg", "puchase01", 0, 120));
	}

	// A battle player's card: icon (UITexture) with name, country flag and removed-brick count.
	static GameObject Player(GameObject parent, string name, float x, float y)
	{
		GameObject card = Node(parent, name, x, y);
		card.AddComponent<UITexture>();
		Label(card, "name", "", 0, 60);
		Sprite(card, "country", "", 0, 0);
		Label(card, "count", "", 0, -60);
		return card;
	}

	// ---- prefabs ----

	static GameObject Brick(string name, int triggerType, Collider2D shape)
	{
		// The collider's object is the prefab itself; the sprites and label are added as its
		// children.
		GameObject go = shape.gameObject;
		go.AddComponent<Animation>();
		BRICK b = go.AddComponent<BRICK>();
		b.triggerType = triggerType;
		b.img = Sprite(go, "img", name);
		b.lockImg = Sprite(go, "lockImg", "");
		b.lockImg.enabled = false;
		b.lazer = Sprite(go, "lazer", "lazer");
		b.bomb = Sprite(go, "bomb", "bomb");
		b.holl = Sprite(go, "holl", "holl");
		// Lazer, bomb and holl start at scale 0 and get their own Animation components.
		foreach (UISprite s in new[] { b.lazer, b.bomb, b.holl })
		{
			s.gameObject.AddComponent<Animation>();
			s.transform.localScale = new Vector3(0, 0, 1);
		}
		b.hit = Sprite(go, "hit", "hit");
		b.hpTxt = Label(go, "hpTxt");
		// brickAnim is the Animation added to the brick object at the start.
		b.brickAnim = go.GetComponent<Animation>();
		return go;
	}

	static GameObject BoxBrick(string name, int triggerType)
	{
		BoxCollider2D box = Engine.Prefab(name).AddComponent<BoxCollider2D>();
		box.size = new Vector2(BrickSize, BrickSize);
		return Brick(name, triggerType, box);
	}

	// brick_tri_1..4: the slope faces down-left, up-left, up-right, down-right (BRICK.getBounceTriangle).
	static GameObject TriBrick(int n)
	{
		float h = BrickSize / 2;
		Vector2 tl = new Vector2(-h, h), tr = new Vector2(h, h), bl = new Vector2(-h, -h), br = new Vector2(h, -h);
		// Each triangle leaves out one corner of the square: tri_1 keeps tl, tr and br, so its
		// open side faces down-left.
		Vector2[][] shapes = { new[] { tl, tr, br }, new[] { bl, br, tr }, new[] { bl, br, tl }, new[] { tl, tr, bl } };
		PolygonCollider2D poly = Engine.Prefab("brick_tri_" + n).AddComponent<PolygonCollider2D>();
		poly.points = shapes[n - 1];
		// Triangle trigger types run from -2 for tri_1 to -5 for tri_4, next to -1 for the rect
		// brick, -10 for the item brick and -20 for the obj brick.
		return Brick("brick_tri_" + n, -1 - n, poly);
	}

	static GameObject Effect(string name, string sprite)
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<UISprite>().spriteName = sprite;
		go.AddComponent<ItemEffect>();
		return go;
	}

	static void MakePrefabs()
	{
		ball = Engine.Prefab("ball");
		ball.tag = "BALL";
		ball.AddComponent<UISprite>().spriteName = "ball";
		CircleCollider2D circle = ball.AddComponent<CircleCollider2D>();
		circle.radius = BallRadius;
		ball.AddComponent<BallScript>().coll = circle;

		brickRect = BoxBrick("brick_rect", -1);
		brickTri = new GameObject[4];
		for (int i = 0; i < 4; i++) brickTri[i] = TriBrick(i + 1);
		brickItem = BoxBrick("brick_item", -10);
		brickObj = BoxBrick("brick_obj", -20);

		addBall = Engine.Prefab("addBall");
		addBall.AddComponent<UISprite>().spriteName = "item_add";
		addBall.AddComponent<AddBall>();

		scoreEff = Effect("scoreEff", "");
		scoreEff.AddComponent<scoreEffect>().txt = Label(scoreEff, "txt");
		// There is one pop effect for each entry of ColorManager.minColor; effect i shows sprite
		// pop_i.
		popEffect = new GameObject[ColorManager.minColor.Length];
		for (int i = 0; i < popEffect.Length; i++) popEffect[i] = Effect("popEffect_" + i, "pop_" + i);
		hpDownEffect = Effect("hpDownEffect", "hpDown_effect");

		stageBtn = Engine.Prefab("stageBtn");
		StageBtn sb = stageBtn.AddComponent<StageBtn>();
		sb.img = Sprite(stageBtn, "img", "stage_01");
		sb.star = Sprite(stageBtn, "star", "star_0", 0, -40);
		sb.levelTxtImg = Sprite(stageBtn, "levelTxtImg", "level", 0, 30);
		sb.lockTxtImg = Sprite(stageBtn, "lockTxtImg", "", 0, -20);
		sb.stageTxt = Label(stageBtn, "stageTxt");
		// Program.Screen reports a stage button that has no BoxCollider as locked.
		stageBtn.AddComponent<BoxCollider>();
		UIButtonMessage msg = stageBtn.AddComponent<UIButtonMessage>();
		msg.target = stageBtn;
		// The stage button sends btnClick to itself, not to a manager.
		msg.functionName = "btnClick";

		GameObject pool = Engine.Prefab("ObjectPool");
		pool.AddComponent<ObjectPool>().ball = ball;
		// The pool's ball field holds the ball prefab, and the pool is registered as the resource
		// ObjectPool.
		Engine.RegisterResource("ObjectPool", pool);

		GameObject sound = Engine.Prefab("soundSource");
		SoundSource source = sound.AddComponent<SoundSource>();
		foreach (FieldInfo f in typeof(SoundSource).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(source, new AudioClip(f.Name, 0.2f));
		Engine.RegisterResource("soundSource", sound);
	}

	// ---- TITLE ----

	static void Title()
	{
		GameObject root = Node(null, "TitleManager");
		TitleManager t = root.AddComponent<TitleManager>();
		t.bg = Node(root, "bg");
		t.shopCoinTxt = Label(root, "shopCoinTxt", "", 250, 600);
		t.titleImg = Sprite(root, "titleImg", "title", 0, 400);

		GameObject btns = t.btnPanel = Node(root, "btnPanel");
		string[] menu = { "goStage", "goAcade", "oneShotGame", "goBattle", "openShop", "openOption", "showRank", "showAchive", "moreGame" };
		// The nine menu buttons are stacked 80 px apart, from goStage at y 200 to moreGame at y
		// -440, and each sends its own name to the root.
		for (int i = 0; i < menu.Length; i++) Button(btns, menu[i], root, menu[i], 0, 200 - i * 80);
		t.sndImg = Button(btns, "setSound", root, "setSound", -300, 560).GetComponent<UISprite>();
		t.sndShadow = Sprite(t.sndImg.gameObject, "sndShadow", "", 2, -2);
		// With 17 images starting at y -500, the second row sits at y -540.
		t.localImgs = LocalImages(btns, 17, -500);

		GameObject option = t.optionPanel = Node(root, "optionPanel");
		Button(option, "gameSave", root, "gameSave", 0, 80);
		Button(option, "gameLoad", root, "gameLoad", 0, 0);
		Button(option, "closeOption", root, "closeOption", 0, -80);

		t.shopPanel = Node(root, "shopPanel");
		Shop(t, t.shopPanel);

		GameObject daily = t.dailyPanel = Node(root, "dailyPanel");
		DailyReward reward = daily.AddComponent<DailyReward>();
		reward.rewardTxt = Label(daily, "rewardTxt", "", 0, 40);
		// The daily reward writes to the same coin label that the title shows.
		reward.coinTxt = t.shopCoinTxt;
		Button(daily, "closeDaily", root, "closeDaily", 0, -100);

		GameObject exit = t.exitPanel = Node(root, "exitPanel");
		Button(exit, "exitYes", root, "exitYes", -100, 0);
		Button(exit, "exitNo", root, "exitNo", 100, 0);
	}

	// ---- STAGE ----

	static void Stage()
	{
		GameObject root = Node(null, "SelectStagePanel");
		SelectStagePanel s = root.AddComponent<SelectStagePanel>();
		s.bg = Node(root, "bg");
		s.titleImg = Sprite(root, "titleImg", "stage_title", 0, 560);
		Button(root, "backMenu", root, "backMenu", -300, 560);
		GameObject scroll = Node(root, "scrollView");
		s.spring = scroll.AddComponent<SpringPanel>();
		// The spring starts disabled; once enabled, it moves the scroll view to its target and
		// disables itself again.
		s.spring.enabled = false;
		s.btns = Node(scroll, "btns");
		s.dragBg = Sprite(scroll, "dragBg", "");
		s.btnPrefab = stageBtn;
	}

	// ---- GAME and the other play scenes: the manager, its panels, prefabs and buttons ----

	static readonly string[] gameButtons = { "pauseGame", "changeDay", "shopOpen", "viewDoubleChance" };

	static MonoBehaviour Play(Type managerType)
	{
		// The root is named after the manager type, for example GameManager, and every button in
		// the scene targets it.
		GameObject root = Node(null, managerType.Name);
		MonoBehaviour m = (MonoBehaviour)root.AddComponent(managerType);
		GameObject target = root;

		GameObject bg = Node(root, "bg");
		Set(m, "bg", bg);
		Set(m, "dayImg", Sprite(bg, "dayImg", "day"));
		GameObject game = Node(root, "gamePanel");
		game.AddComponent<Animation>();
		Set(m, "gamePanel", game);
		GameObject frame = Node(root, "framePanel");
		Set(m, "framePanel", frame);
		GameObject top = Node(frame, "topWall", 0, 370);
		// The top wall is an 800 px wide trigger at y 370, with trigger type 1.
		top.AddComponent<BoxCollider2D>().size = new Vector2(800, 50);
		top.AddComponent<TriggerEnter>().triggerType = 1;
		GameObject ui = Node(root, "uipanel");
		Set(m, "uipanel", ui);

		// Set ignores any prefab field that this manager type doesn't declare.
		Set(m, "ballPrefab", ball);
		Set(m, "brick_rect", brickRect);
		for (int i = 0; i < 4; i++) Set(m, "brick_tri_" + (i + 1), brickTri[i]);
		Set(m, "brick_item", brickItem);
		Set(m, "brick_obj", brickObj);
		Set(m, "addBallPrefab", addBall);
		Set(m, "scoreEff", scoreEff);
		Set(m, "popEffect", popEffect);
		Set(m, "hpDownEffect", hpDownEffect);

		Set(m, "point", Node(frame, "point"));
		// The launch point sits on the floor line at y -496.
		GameObject ballPos = Node(frame, "ballPos", 0, -496);
		ballPos.AddComponent<UISprite>().spriteName = "ball";
		Set(m, "ballPos", ballPos);
		GuideLine guide = Node(ballPos, "guide").AddComponent<GuideLine>();
		// The twenty guide dots all start hidden.
		guide.points = new UISprite[20];
		for (int i = 0; i < guide.points.Length; i++)
		{
			guide.points[i] = Sprite(guide.gameObject, "guidePoint", "guide");
			guide.points[i].enabled = false;
		}
		Set(m, "guide", guide);

		Set(m, "ballCountTxt", Label(ui, "ballCountTxt", "", 0, -540));
		Set(m, "scoreTxt", Label(ui, "scoreTxt", "", 0, 560));
		Set(m, "stageTxt", Label(ui, "stageTxt", "", 0, 483));
		// The title sprite comes from the type name: ClassicManager gives classic_title and
		// OneShotManager gives oneshot_title.
		if (managerType.GetField("titleImg") != null) Set(m, "titleImg", Sprite(ui, "titleImg", managerType.Name.Replace("Manager", "").ToLower() + "_title", 0, 520));
		Set(m, "resetBallCount", Label(frame, "resetBallCount", "", 0, -440));
		UILabel line = Label(ui, "remailLine", "", 250, 420);
		// The manager's remailLine field takes the label's GameObject, not the UILabel.
		Set(m, "remailLine", line.gameObject);
		GameObject speedUp = Node(ui, "speedUp", 0, 100);
		speedUp.AddComponent<UISprite>().spriteName = "speed_up";
		speedUp.GetComponent<UISprite>().enabled = false;
		speedUp.AddComponent<Animation>();
		Set(m, "speedUp", speedUp);
		if (managerType.GetField("danger") != null) Set(m, "danger", Sprite(ui, "danger", "danger", 0, -400).gameObject);

		FieldInfo effect = managerType.GetField("itemEffect");
		if (effect != null)
		{
			// The effect component gets the type that the manager's field declares.
			Component fx = Node(ui, "itemEffect").AddComponent(effect.FieldType);
			fx.gameObject.AddComponent<Animation>();
			effect.SetValue(m, fx);
		}

		if (managerType.GetField("starObj") != null)
		{
			GameObject star = Node(ui, "starObj", 0, 530);
			StarObj so = star.AddComponent<StarObj>();
			so.starImg_1 = Sprite(star, "starImg_1", "star");
			so.starImg_2 = Sprite(star, "starImg_2", "star");
			so.starImg_3 = Sprite(star, "starImg_3", "star");
			so.fillGuage = Sprite(star, "fillGuage", "gauge");
			Set(m, "starObj", so);
		}

		// Each pair is a manager field and the button name, which is also the message it sends;
		// the first four buttons also get a coin image and a count label.
		string[,] items = { { "item_hpDown", "hpDown" }, { "item_addBall", "add30" }, { "item_powerUp", "powerUp" }, { "undoBtn", "undo" }, { "callBallBtn", "callBall" } };
		for (int i = 0; i < items.GetLength(0); i++)
		{
			if (managerType.GetField(items[i, 0]) == null) continue;
			GameObject btn = Button(ui, items[i, 1], target, items[i, 1], 0, -876);
			if (i < 4)
			{
				Sprite(btn, "coinImg", "coin", -20, -29);
				Label(btn, "itemCountTxt", "", 0, -29);
			}
			Set(m, items[i, 0], btn);
		}
		foreach (string f in gameButtons)
			if (Offers(managerType, f)) Button(ui, f, target, f, -300 + Array.IndexOf(gameButtons, f) * 100, 600);

		GameObject pause = Node(root, "pausePanel");
		Set(m, "pausePanel", pause);
		Button(pause, "resumeGame", target, "resumeGame", 0, 80);
		Button(pause, "goHome", target, "goHome", 0, -80);

		// The result panel takes one of three forms: with replayBtn, a replay and win/lose layout;
		// without result_star, plain replay and home buttons; otherwise star, fail and continue
		// subpanels.
		GameObject result = Node(root, "resultPanel");
		Set(m, "resultPanel", result);
		Set(m, "gameResultTxt", Label(result, "gameResultTxt", "", 0, -50));
		Set(m, "gameOverCoinTxt", Label(result, "gameOverCoinTxt", "", 250, 600));
		foreach (string score in new[] { "bestScoreTxt", "getScoreTxt", "bestTxt", "curTxt" })
			if (managerType.GetField(score) != null) Set(m, score, Label(result, score, "", 0, score.StartsWith("best") ? 100 : 40));
		if (managerType.GetField("replayBtn") != null)
		{
			GameObject replay = Button(result, "replayBtn", target, "replay", 100, -200);
			Set(m, "replayBtn", replay);
			Set(m, "replayImg", Sprite(replay, "replayImg", "replay_ask", 0, 60));
			Button(result, "goHome", target, "goHome", -100, -200);
			Set(m, "winLoseTxt", Label(result, "winLoseTxt", "", 0, 200));
			Set(m, "resultTxtImg", Sprite(result, "resultTxtImg", "", 0, 260));
		}
		else if (managerType.GetField("result_star") == null)
		{
			Button(result, "replay", target, "replay", 100, -200);
			Button(result, "goHome", target, "goHome", -100, -200);
		}
		else
		{
			GameObject stars = Node(result, "result_star");
			Set(m, "result_star", stars);
			// The three result stars sit at x -100, 0 and 100.
			for (int i = 1; i <= 3; i++) Sprite(stars, "star_" + i, "result_star", -100 + (i - 1) * 100, 150).gameObject.AddComponent<Animation>();
			if (Offers(managerType, "nextStage")) Button(stars, "next", target, "nextStage", 150, -200);
			Button(stars, "replay", target, "replay", 0, -200);
			Button(stars, "goHome", target, "goHome", -150, -200);
			if (Offers(managerType, "share")) Button(stars, "share", target, "share", 0, -300);
			GameObject fail = Node(result, "result_fail");
			Set(m, "result_fail", fail);
			Button(fail, "replay", target, "replay", 100, -200);
			Button(fail, "goHome", target, "goHome", -100, -200);
			GameObject cont = Node(result, "result_continue");
			Set(m, "result_continue", cont);
			Set(m, "continueCostTxt", Label(cont, "continueCostTxt", "", 0, 0));
			Set(m, "continueGauge", Sprite(cont, "continueGauge", "gauge", 0, 80));
			Button(cont, "continueGame", target, "continueGame", 0, -100);
			Button(cont, "closeContinuePanel", target, "closeContinuePanel", 0, -200);
		}

		if (managerType.GetField("shopPanel") != null)
		{
			GameObject shop = Node(root, "shopPanel");
			Set(m, "shopPanel", shop);
			Set(m, "shopCoinTxt", Label(shop, "shopCoinTxt", "", 250, 600));
			Shop(m, shop);
		}
		if (managerType.GetField("reviewPanel") != null)
		{
			GameObject review = Node(root, "reviewPanel");
			Set(m, "reviewPanel", review);
			Button(review, "reviewYes", target, "reviewYes", -100, 0);
			Button(review, "reviewNo", target, "reviewNo", 100, 0);
		}
		if (managerType.GetField("doubleChanceObj") != null)
		{
			GameObject dc = Node(ui, "doubleChanceObj", 0, 200);
			dc.AddComponent<Animation>();
			Set(m, "doubleChanceObj", dc);
			Set(m, "doubleChanceCostTxt", Label(dc, "doubleChanceCostTxt"));
			Button(dc, "buyDoubleChance", target, "buyDoubleChance");
		}
		if (managerType.GetField("connectPanel") != null)
		{
			GameObject connect = Node(root, "connectPanel");
			Set(m, "connectPanel", connect);
			Set(m, "loading", Sprite(connect, "loading", "loading", 0, -200).gameObject);
			// Pair i of player cards goes into connectPanel, uipanel or resultPanel in that order,
			// so info_me1 and info_you1 sit in the connect panel.
			GameObject[] places = { connect, ui, result };
			for (int i = 1; i <= 3; i++)
			{
				Set(m, "info_me" + i, Player(places[i - 1], "info_me" + i, -200, 300));
				Set(m, "info_you" + i, Player(places[i - 1], "info_you" + i, 200, 300));
			}
			Set(m, "timeGauge", Sprite(ui, "timeGauge", "time", 0, 600));
			// This reads callBallBtn as set by the item loop above, so this block has to stay
			// after that loop; a manager with connectPanel but no callBallBtn field would make
			// GetField return null here.
			GameObject call = (GameObject)managerType.GetField("callBallBtn").GetValue(m);
			Set(m, "callballPriceTxt", Label(call, "callballPriceTxt", "", 0, -60));
			Set(m, "callballPriceImg", Sprite(call, "callballPriceImg", "coin", -20, -60));
			Set(m, "notEnouge", Sprite(ui, "notEnouge", "not_enough", 0, 0).gameObject);
		}
		// With 17 images starting at y 640, the second row sits at y 600.
		Set(m, "localImgs", LocalImages(ui, 17, 640));
		// Fill runs last, so it only creates objects, under uipanel, for public fields that
		// nothing above has set.
		Fill(m, ui);
		return m;
	}
}
