using System;
using System.Collections.Generic;
using System.Reflection;
using Dreamteck.Splines;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The one game scene, with the objects, components and references a Unity scene and its prefabs
/// hold. Host.Load runs Build, and SceneManager.LoadScene runs it again: the prefab holder and the
/// managers that keep themselves with DontDestroyOnLoad (StageManager, ObjectManager) are made
/// only once. Blank Materials, Sprites and AudioSources stand in for art and sound.
/// </summary>
public static class Scene
{
	static readonly string[] Colors = { "Red", "Green", "Yellow", "Purple" };
	static readonly string[] Words = { "RED", "RUN", "BALL", "ROAD", "JUMP", "COLOR", "SPEED", "WORD", "GOAL", "DASH", "STAR", "COIN", "LANE", "TRACK", "RACE" };
	const float Lane = 1.2f;

	// Prefab originals live under an inactive holder, so they take no messages, as assets.
	static GameObject prefabs;
	static SplineComputer mapColors, mapGimmicks, mapClassic, mapSpeed, mapRace, mapEndless;
	static SplineComputer[] wordMaps;
	static GameObject[] balls, combos, jumpBoxes, goalLines, letters, textFx;
	static GameObject ballLR, comboLR, levelJump, guideArrow, fxSpark;
	static GameObject dash, fxSplash, fxBallGlow, fxGlowParticle, fxPoint, wordLR, wordObject, obstacleLR, obstacle, avoidArea, gateLR, areaGimmick, city, coin;
	static GameObject skinNode, tailNode, roadNode;
	static FxGainStar fxGainPoint;
	static AniDownToUp fxGood;
	static AI aiPrefab;
	static SkinInfo[] skins;
	static TailInfo[] tails;
	static RoadInfo[] roads;
	static SplineComputer[] classicStages;
	static SpeedStageInfo[] speedStages;
	static StageInfo[] raceStages, twoTrackStages, stageModeStages;
	static WordStageInfo[] wordStages;

	public static void Build()
	{
		bool first = prefabs == null;
		if (first)
			BuildPrefabs();

		GameObject game = BuildGameController();
		GameObject ui = BuildUI(game);
		GameObject player = BuildPlayer();
		GameObject events = Root("EventSystem");
		events.AddComponent<EventSystem>();

		// Awake order: the managers first (StageManager and ObjectManager read GameInfo and the skin
		// in theirs), then the screens and the player.
		game.SetActive(true);
		if (first)
		{
			BuildStageManager().SetActive(true);
			BuildObjectManager().SetActive(true);
		}
		ui.SetActive(true);
		player.SetActive(true);
		events.SetActive(true);
	}

	// ---- scene objects ----

	static GameObject BuildGameController()
	{
		GameObject go = Root("GameController");
		// GameInfo's Start loads the saved values the ready screen shows, so it runs first.
		go.AddComponent<GameInfo>();
		go.AddComponent<GameController>();
		go.AddComponent<GameStateReady>();
		go.AddComponent<GameStateInGame>();
		go.AddComponent<GameStateEnd>();
		go.AddComponent<GameLogic>();
		go.AddComponent<dcUtil>();

		SkinManager skin = go.AddComponent<SkinManager>();
		skin.list = skins;
		skin.sprHidden = new Sprite { name = "Hidden" };
		go.AddComponent<TailManager>().list = tails;
		go.AddComponent<RoadManager>().list = roads;
		Fill(go.AddComponent<SoundFx>());

		go.AddComponent<ClassicManager>().stageList = classicStages;
		go.AddComponent<SpeedManager>().stageList = speedStages;
		RaceManager race = go.AddComponent<RaceManager>();
		race.stageList = raceStages;
		race.aiPrefab = aiPrefab;
		WordManager word = go.AddComponent<WordManager>();
		word.stageList = wordStages;
		word.characters = letters;
		go.AddComponent<TwoTrackManager>().stageList = twoTrackStages;
		StageModeManager stageMode = go.AddComponent<StageModeManager>();
		stageMode.stageList = stageModeStages;
		stageMode.stageEnd = mapColors;

		go.AddComponent<IAPPurchase>();
		return go;
	}

	static GameObject BuildPlayer()
	{
		GameObject go = Root("Player");
		Player player = Runner<Player>(go);

		GameObject cam = New("Main Camera", go.transform);
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0f, 4f, -8f);
		cam.AddComponent<Camera>();
		// The pause screen's grayscale effect, off until a pause turns it up.
		GrayScale gray = cam.AddComponent<GrayScale>();
		gray.CustomShader = Shader.Find("GrayScale");
		gray.ScaleAmount = 0f;
		return go;
	}

	/// <summary>
	/// A runner on its spline: the ball it steers sideways, the "PlayerSphere" collider tagged with
	/// its colour and with the Rigidbody its triggers need, and the tail, shown only while playing.
	/// </summary>
	static T Runner<T>(GameObject go) where T : Player
	{
		go.AddComponent<SplineFollower>();
		T runner = go.AddComponent<T>();
		runner.ball = New("Ball", go.transform);
		runner.sphere = New("PlayerSphere", runner.ball.transform);
		runner.sphere.tag = "Red";
		runner.sphere.AddComponent<SphereCollider>().radius = 0.5f;
		runner.sphere.AddComponent<Rigidbody>();
		runner.sphere.AddComponent<MeshRenderer>();
		runner.tail = New("PlayerTail", runner.ball.transform);
		runner.tail.SetActive(false);
		runner.fxWind = New("Wind", go.transform);
		runner.fxWind.SetActive(false);
		runner.fxGainPoint = fxGainPoint;
		runner.fxSpark = fxSpark;
		return runner;
	}

	static GameObject BuildStageManager()
	{
		GameObject go = Root("StageManager");
		StageManager stage = go.AddComponent<StageManager>();
		stage.origin = stage.originNormal = Origin("Origin", go.transform);
		stage.originTest = Origin("OriginTest", go.transform);
		stage.originTest.gameObject.SetActive(false);

		// Each array is its own, so LoadMaps makes separate segments for every slot.
		stage.testMaps = new[] { mapColors, mapGimmicks };
		stage.endless_gate1_1 = Maps(mapColors);
		stage.endless_gate1_2 = Maps(mapColors);
		stage.endless_gate1_3 = Maps(mapColors);
		stage.endless_gate1_4 = Maps(mapColors);
		stage.endless_gate1_5 = Maps(mapColors);
		stage.endless_gate2_1 = Maps(mapEndless);
		stage.endless_gate2_2 = Maps(mapEndless);
		stage.endless_gate2_3 = Maps(mapEndless);
		stage.endless_gate2_4 = Maps(mapEndless);
		stage.endless_coin1_1 = Maps(mapGimmicks);
		stage.endless_coin1_2 = Maps(mapColors);
		stage.endless_coin1_3 = Maps(mapGimmicks);
		stage.endless_coin1_4 = Maps(mapColors);
		stage.endless_coin1_5 = Maps(mapGimmicks);

		stage.goalline = goalLines;
		stage.guideArrow = guideArrow;
		stage.minimaps = New("Minimaps", go.transform);
		stage.minimapList = new SplineComputer[2];
		for (int i = 0; i < stage.minimapList.Length; i++)
		{
			stage.minimapList[i] = Spline(New("Minimap" + (i + 1), stage.minimaps.transform), 10f);
			stage.minimapList[i].gameObject.SetActive(false);
		}
		return go;
	}

	static SplineComputer[] Maps(SplineComputer map)
	{
		return new[] { map, map };
	}

	// The start road: a short map with no placeholders.
	static SplineComputer Origin(string name, Transform parent)
	{
		return Road(New(name, parent), 20f, 1).GetComponent<SplineComputer>();
	}

	static GameObject BuildObjectManager()
	{
		GameObject go = Root("ObjectManager");
		ObjectManager objects = go.AddComponent<ObjectManager>();
		objects.dash = dash;
		objects.fxSplash = fxSplash;
		objects.fxBallGlow = fxBallGlow;
		objects.fxGlowParticle = fxGlowParticle;
		objects.fxPoint = fxPoint;
		objects.wordLR = wordLR;
		objects.wordObject = wordObject;
		objects.obstacleLR = obstacleLR;
		objects.obstacle = obstacle;
		objects.avoidArea = avoidArea;
		objects.gateLR = gateLR;
		objects.areaGimmick = areaGimmick;
		objects.city = city;
		objects.coin = coin;
		return go;
	}

	// ---- UI ----

	static GameObject BuildUI(GameObject game)
	{
		GameObject go = Root("UI");
		go.AddComponent<Canvas>();
		UI ui = go.AddComponent<UI>();
		Transform t = go.transform;

		ui.ready = ui.readyNew = MakeScreen<UIReady>("Ready", t);
		ui.ingame = MakeScreen<UIInGame>("InGame", t, s =>
		{
			s.fxGreat = textFx[0];
			s.fxAwesome = textFx[1];
			s.fxNewBest = textFx[2];
			s.fxNewBestRainbow = textFx[3];
			s.fxNewBestRainbowText = textFx[4];
			s.fxMiss = textFx[5];
			s.fxLap = textFx[6];
			s.fxAboveAverage = textFx[7];
			s.fxAbovePrevious = textFx[8];
			s.fxPerfect = fxGainPoint;
			s.fxGood = fxGood;
			// A race has up to nine rivals, so ten places.
			s.raceNumbers = Many<Image>(s.transform, "RaceNumber", 10);
			s.raceNewAIProgress = Many<Image>(s.transform, "RaceAIProgress", 9);
			foreach (Image image in s.raceNewAIProgress)
				image.gameObject.AddComponent<Canvas>();
			MiniMap minimap = UINew("MiniMap", s.transform).AddComponent<MiniMap>();
			Fill(minimap);
			minimap.follower.autoFollow = false;
			s.minimap = s.minimap_test = minimap;
		});
		ui.ingame.raceCurrentPosNew.gameObject.AddComponent<Canvas>();
		// The race progress bar runs from the start anchor to the goal anchor.
		ui.ingame.raceCurrentPosFrom.rectTransform.localPosition = ui.ingame.raceCurrentPosFromNew.rectTransform.localPosition = new Vector3(-250f, 0f, 0f);
		ui.ingame.raceCurrentPosTo.rectTransform.localPosition = ui.ingame.raceCurrentPosToNew.rectTransform.localPosition = new Vector3(250f, 0f, 0f);
		ui.ingame.panelRaceMode.SetActive(false);
		ui.ingame.panelRaceModeNew.SetActive(false);
		// The challenge modes' panels start hidden; Show turns on the one of the mode.
		foreach (GameObject panel in new[] { ui.ingame.panelSpeedMode, ui.ingame.panelWordMode, ui.ingame.panelStageMode, ui.ingame.panelTapToStart })
			panel.SetActive(false);
		ui.end = MakeScreen<UIEnd>("End", t);
		ui.tutorial = MakeScreen<UITutorial>("Tutorial", t);
		ui.pause = MakeScreen<UIPause>("Pause", t);
		ui.skin = ListScreen<UISkin>("Skin", t, skinNode);
		ui.road = ListScreen<UIRoad>("Road", t, roadNode);
		ui.tail = ListScreen<UITail>("Tail", t, tailNode);
		ui.challenge = MakeScreen<UIChallenge>("Challenge", t, s =>
		{
			GameMode[] modes = { GameMode.CLASSIC, GameMode.SPEED, GameMode.WORD, GameMode.TWOTRACK };
			s.challengeList = new UIChallengePanel[modes.Length];
			for (int i = 0; i < modes.Length; i++)
			{
				UIChallengePanel panel = UINew(Title(modes[i]) + "Panel", s.transform).AddComponent<UIChallengePanel>();
				panel.mode = modes[i];
				panel.buttons = new UIChallengeButton[15];
				for (int n = 1; n <= 15; n++)
					panel.buttons[n - 1] = StageButton(Title(modes[i]) + "Button" + n, panel.transform, modes[i], n);
				Fill(panel);
				s.challengeList[i] = panel;
			}
		});
		ui.challengeReady = ui.challengeReadyNew = MakeScreen<UIChallengeReady>("ChallengeReady", t);
		ui.challengeComplete = MakeScreen<UIChallengeComplete>("ChallengeComplete", t);
		ui.challengeFail = MakeScreen<UIChallengeFail>("ChallengeFail", t);
		// Parts that only some modes show start hidden.
		UIChallengeFail fail = ui.challengeFail;
		foreach (GameObject part in new[] { ui.challengeComplete.panelTapToContinue, ui.challengeComplete.panelRaceComplete, ui.challengeComplete.panelRaceFailOnComplete,
			fail.panelStageMode, fail.textPlusSec.gameObject, fail.textRaceRank.gameObject, fail.textRaceRankTh.gameObject, fail.textRaceSubject.gameObject })
			part.SetActive(false);
		ui.challengeMap = ui.challengeMapNEW = ChallengeMap("ChallengeMap", t, GameMode.CLASSIC, GameMode.SPEED, GameMode.WORD, GameMode.TWOTRACK);
		ui.challengeMap_Race = ChallengeMap("ChallengeMapRace", t, GameMode.CLASSIC, GameMode.SPEED, GameMode.RACE, GameMode.WORD, GameMode.TWOTRACK);
		ui.fade = MakeScreen<UIFade>("Fade", t);
		ui.wheelOfFortune = MakeScreen<UIWheelOfFortune>("Wheel", t, s =>
		{
			s.wheel = UINew("wheel", s.transform);
			int[] coins = { 10, 20, 50, 100, 200, 500 };
			int[] rates = { 30, 25, 20, 15, 7, 3 };
			s.texts = new Text[coins.Length];
			s.coinInfos = new CoinInfo[coins.Length];
			for (int i = 0; i < coins.Length; i++)
			{
				GameObject slot = UINew("Slot" + (i + 1), s.wheel.transform);
				slot.transform.localRotation = Quaternion.Euler(0f, 0f, i * 60f);
				s.texts[i] = slot.AddComponent<Text>();
				s.coinInfos[i] = new CoinInfo { coin = coins[i], rate = rates[i], obj = slot };
			}
		});

		ui.noticePopup = MakeScreen<MsgBox>("Notice", t);
		ui.skinPopup = MakeScreen<UISkinConditionPopup>("SkinPopup", t);
		ui.buySkinPopup = MakeScreen<UISkinConditionPopup>("BuySkinPopup", t);
		ui.challengeStartPopup = MakeScreen<UIPopupChallengeStart>("ChallengeStartPopup", t);
		ui.challengeMapStartPopup = MakeScreen<UIPopupChallengeStart>("ChallengeMapStartPopup", t);
		ui.dailyHiddenSkinPopup = MakeScreen<UIPopupDailyHiddenSkin>("DailyHiddenSkinPopup", t, s =>
		{
			s.skin = Many<Image>(s.transform, "Skin", 4);
			foreach (Image image in s.skin)
				UINew("Image", image.transform).AddComponent<Image>();
			s.day = Many<Text>(s.transform, "Day", 4);
		});
		ui.tryChallengePopup = MakeScreen<UIPopupTryChallenges>("TryChallengePopup", t);
		ui.shopPopup = MakeScreen<UIShopPopup>("Shop", t, Shop);
		ui.newShopPopup = MakeScreen<UIShopPopup>("NewShop", t, Shop);
		ui.noticeBanner = MakeScreen<UINotice>("NoticeBanner", t);

		// Buttons whose handlers sit on the game controller's components.
		Targets(ui.end, game.GetComponent<GameStateEnd>());
		// The revive buttons, pressable only while the end screen offers a revive.
		Targets(ui.end.panelRevive.transform, game.GetComponent<GameStateEnd>());
		Targets(ui.pause, game.GetComponent<GameStateInGame>());
		Targets(ui.ingame, game.GetComponent<GameStateInGame>(), game.GetComponent<StageModeManager>());
		Targets(ui.challengeFail, game.GetComponent<GameLogic>(), game.GetComponent<GameStateEnd>(), game.GetComponent<RaceManager>());
		Targets(ui.challengeComplete, game.GetComponent<GameLogic>(), game.GetComponent<RaceManager>());
		// The shops' remove-ads and lives buttons start the same purchases as the ready and end screens.
		Targets(ui.shopPopup, ui.ready, game.GetComponent<GameStateEnd>());
		Targets(ui.newShopPopup, ui.ready, game.GetComponent<GameStateEnd>());
		return go;
	}

	static void Shop(UIShopPopup shop)
	{
		shop.prices = Many<Text>(shop.transform, "Price", 2);
		shop.newShopPrices = Many<TextMeshProUGUI>(shop.transform, "NewPrice", 2);
	}

	static void Targets(Component screen, params Component[] targets)
	{
		screen.gameObject.AddComponent<ButtonTargets>().targets = targets;
	}

	/// <summary>
	/// A hidden screen named for its press target: a first child "Panel" (the part the screens slide),
	/// the component, then a blank child for each field still unset.
	/// </summary>
	static T MakeScreen<T>(string name, Transform parent, Action<T> setup = null) where T : Component
	{
		GameObject go = UINew(name, parent);
		go.SetActive(false);
		UINew("Panel", go.transform);
		T screen = go.AddComponent<T>();
		if (setup != null)
			setup(screen);
		Fill(screen);
		return screen;
	}

	// Skin, tail and road lists: the node prefab and a scroll rect whose content is the list's content.
	static T ListScreen<T>(string name, Transform parent, GameObject node) where T : ralnezo.UIList
	{
		T list = MakeScreen<T>(name, parent, s => s.prefab = node);
		list.scrollRect.content = list.content.GetComponent<RectTransform>();
		return list;
	}

	/// <summary>
	/// The challenge map: buttons ChallengeMapButton1.. (or name + "Button" + n) run through the
	/// modes in turn, stage 1 of each, then stage 2 ..., 15 stages per mode.
	/// </summary>
	static UIChallengeMap ChallengeMap(string name, Transform parent, params GameMode[] modes)
	{
		return MakeScreen<UIChallengeMap>(name, parent, s =>
		{
			s.buttons = new UIChallengeButton[15 * modes.Length];
			for (int i = 0; i < s.buttons.Length; i++)
				s.buttons[i] = StageButton(name + "Button" + (i + 1), s.transform, modes[i % modes.Length], i / modes.Length + 1);
		});
	}

	static UIChallengeButton StageButton(string name, Transform parent, GameMode mode, int stage)
	{
		UIChallengeButton button = UINew(name, parent).AddComponent<UIChallengeButton>();
		button.mode = mode;
		button.stageNumber = stage;
		Fill(button);
		// The cleared mark shows only once the stage is cleared.
		button.imgCleared.SetActive(false);
		return button;
	}

	static string Title(GameMode mode)
	{
		return mode == GameMode.TWOTRACK ? "TwoTrack" : mode.ToString().Substring(0, 1) + mode.ToString().Substring(1).ToLower();
	}

	static readonly HashSet<string> NotFilled = new HashSet<string> { "curBtn", "curMinimap" };

	/// <summary>
	/// Gives every unset public GameObject or component field of a game component a blank child of
	/// that name (a game component gets its own fields filled too); runtime references stay unset.
	/// </summary>
	static void Fill(Component owner)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = f.FieldType;
			if (f.GetValue(owner) != null || NotFilled.Contains(f.Name) || f.DeclaringType.Assembly != typeof(UI).Assembly)
				continue;

			if (type == typeof(GameObject))
			{
				f.SetValue(owner, Child(f.Name, owner.transform));
			}
			else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				GameObject go = Child(f.Name, owner.transform);
				Component c = go.AddComponent(type);
				f.SetValue(owner, c);
				if (c is ScrollRect scroll)
				{
					scroll.viewport = UINew("Viewport", go.transform).GetComponent<RectTransform>();
					scroll.content = UINew("Content", scroll.viewport).GetComponent<RectTransform>();
				}
				if (type.Assembly == typeof(UI).Assembly)
					Fill(c);
			}
		}
	}

	// UI children get a RectTransform, others a plain Transform.
	static GameObject Child(string name, Transform parent)
	{
		return parent is RectTransform ? UINew(name, parent) : New(name, parent);
	}

	static T[] Many<T>(Transform parent, string name, int count) where T : Component
	{
		var list = new T[count];
		for (int i = 0; i < count; i++)
			list[i] = UINew(name + (i + 1), parent).AddComponent<T>();
		return list;
	}

	// ---- prefabs ----

	static void BuildPrefabs()
	{
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(prefabs);

		// Pooled road objects: balls, combo balls and jump boxes per colour, and the rest by name.
		balls = new GameObject[4];
		combos = new GameObject[4];
		jumpBoxes = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			balls[i] = Trigger(P(Colors[i] + "Sphere"), Colors[i], 0.5f);
			balls[i].AddComponent<Ball>();
			combos[i] = Trigger(P(Colors[i] + "Combo"), Colors[i], 0.5f);
			combos[i].AddComponent<Ball>().isComboBall = true;
			jumpBoxes[i] = Trigger(P("Jump_Box_" + Colors[i]), Colors[i], 0.5f);
			jumpBoxes[i].AddComponent<Platform>();
		}
		ballLR = SideBall("BallLR", balls);
		comboLR = SideBall("ComboLR", combos);

		dash = Trigger(P("Dash"), "Untagged", 0.5f);
		dash.AddComponent<Dash>();
		fxSplash = P("FxSplash");
		fxBallGlow = P("FxBallGlow");
		fxGlowParticle = P("FxGlowParticle");
		fxPoint = P("FxPoint");
		city = P("City");
		city.AddComponent<MeshRenderer>();

		letters = new GameObject[26];
		for (int i = 0; i < 26; i++)
		{
			letters[i] = P(((char)('A' + i)).ToString());
			letters[i].AddComponent<MeshRenderer>();
		}
		wordObject = Trigger(P("WordObject"), "WordObject", 0.5f);
		WordObject letter = wordObject.AddComponent<WordObject>();
		letter.character = "A";
		wordObject.AddComponent<Ball>();
		wordLR = P("WordLR");
		wordLR.tag = "WordLR";
		WordLR sideLetter = wordLR.AddComponent<WordLR>();
		sideLetter.character = "A";
		sideLetter.wordObject = wordObject;

		obstacle = Trigger(P("Obstacle"), "Obstacle", 0.5f);
		obstacle.AddComponent<Ball>();
		obstacleLR = P("ObstacleLR");
		obstacleLR.tag = "ObstacleLR";
		obstacleLR.AddComponent<ObstacleLR>().prefab = obstacle;

		// The bonus zone around a ball group: its first child holds the AvoidArea.
		avoidArea = P("AvoidArea");
		Trigger(P("Area", avoidArea.transform), "Untagged", 2.5f).AddComponent<AvoidArea>();

		// A gate: an opening between two side walls that kill (their trigger scales with the wall).
		gateLR = P("GateLR");
		Gate gate = gateLR.AddComponent<Gate>();
		gate.gate = Rendered(P("Gate", gateLR.transform));
		gate.cubeL = Trigger(Rendered(P("CubeL", gateLR.transform)), "Obstacle", 0.22f);
		gate.cubeL.AddComponent<Ball>();
		gate.cubeR = Trigger(Rendered(P("CubeR", gateLR.transform)), "Obstacle", 0.22f);
		gate.cubeR.AddComponent<Ball>();

		// A colour area; its object takes the area colour as tag and second material.
		areaGimmick = P("AreaGimmick");
		AreaGimmick area = areaGimmick.AddComponent<AreaGimmick>();
		area.obj = Trigger(P("Area", areaGimmick.transform), "Red", 1.4f);
		area.obj.GetComponent<MeshRenderer>().sharedMaterials = new[] { Mat("AreaBase"), Mat("AreaColor") };
		area.obj.AddComponent<AreaGimmickTrigger>();

		coin = P("CoinLR");
		CoinLR coinLR = coin.AddComponent<CoinLR>();
		coinLR.obj = Trigger(P("Coin", coin.transform), "Untagged", 0.5f);
		coinLR.obj.AddComponent<Coin>();

		// Each skin has its own balls in its own material; the other pooled prefabs are shared, and
		// tails and roads are blank.
		GameObject holder = P("Skins");
		skins = new SkinInfo[12];
		for (int i = 0; i < skins.Length; i++)
		{
			SkinInfo s = skins[i] = holder.AddComponent<SkinInfo>();
			GameObject[] own = SkinBalls(i + 1, holder.transform);
			s.ball1 = own[0]; s.ball2 = own[1]; s.ball3 = own[2]; s.ball4 = own[3];
			s.jumpbox1 = jumpBoxes[0]; s.jumpbox2 = jumpBoxes[1]; s.jumpbox3 = jumpBoxes[2]; s.jumpbox4 = jumpBoxes[3];
			s.combo1 = combos[0]; s.combo2 = combos[1]; s.combo3 = combos[2]; s.combo4 = combos[3];
			s.comboLR = comboLR;
			s.ballLR = ballLR;
			s.area_mat1 = Mat("AreaRed"); s.area_mat2 = Mat("AreaGreen"); s.area_mat3 = Mat("AreaYellow"); s.area_mat4 = Mat("AreaPurple");
			s.city_mat1 = Mat("CityRed"); s.city_mat2 = Mat("CityGreen"); s.city_mat3 = Mat("CityYellow"); s.city_mat4 = Mat("CityPurple");
			s.fxSplashMat1 = Mat("SplashRed"); s.fxSplashMat2 = Mat("SplashGreen"); s.fxSplashMat3 = Mat("SplashYellow");
			s.minimapRed = new Sprite { name = "MinimapRed" };
			s.minimapGreen = new Sprite { name = "MinimapGreen" };
			s.minimapYellow = new Sprite { name = "MinimapYellow" };
			s.minimapPurple = new Sprite { name = "MinimapPurple" };
			s.icon = new Sprite { name = "Skin" + (i + 1) };
			s.isHiddenSkin = i >= 8;
			s.skinNumber = i + 1;
			s.skinName = "Skin" + (i + 1);
		}
		holder = P("Tails");
		tails = new TailInfo[12];
		for (int i = 0; i < tails.Length; i++)
		{
			tails[i] = holder.AddComponent<TailInfo>();
			tails[i].icon = new Sprite { name = "Tail" + (i + 1) };
			tails[i].tail = P("Tail" + (i + 1));
		}
		holder = P("Roads");
		roads = new RoadInfo[5];
		for (int i = 0; i < roads.Length; i++)
		{
			RoadInfo r = roads[i] = holder.AddComponent<RoadInfo>();
			r.road1 = Mat("Road" + (i + 1) + "_1"); r.road2 = Mat("Road" + (i + 1) + "_2"); r.road3 = Mat("Road" + (i + 1) + "_3");
			r.road4 = Mat("Road" + (i + 1) + "_4"); r.road5 = Mat("Road" + (i + 1) + "_5");
			r.icon = new Sprite { name = "Road" + (i + 1) };
		}

		// Road end markers: the goal lines of the challenges and the endless jump to the next road.
		goalLines = new GameObject[5];
		for (int i = 0; i < goalLines.Length; i++)
		{
			goalLines[i] = P("GoalLine" + i);
			goalLines[i].AddComponent<SplinePositioner>();
			goalLines[i].AddComponent<GoalLine>().levelLine = Rendered(P("LevelLine", goalLines[i].transform));
		}
		levelJump = Trigger(P("LevelJump"), "Untagged", 2.5f);
		levelJump.AddComponent<SplinePositioner>();
		levelJump.AddComponent<LevelJump>();
		guideArrow = P("GuideArrow");
		guideArrow.AddComponent<GuideArrow>();

		BuildMaps();
		BuildStages();

		// Effects the screens and the runner instantiate: a text in the first child.
		string[] fxNames = { "FxGreat", "FxAwesome", "FxNewBest", "FxNewBestRainbow", "FxNewBestRainbowText", "FxMiss", "FxLap", "FxAboveAverage", "FxAbovePrevious" };
		textFx = new GameObject[fxNames.Length];
		for (int i = 0; i < fxNames.Length; i++)
		{
			textFx[i] = UINew(fxNames[i], prefabs.transform);
			UINew("Text", textFx[i].transform).AddComponent<Text>();
		}
		GameObject good = UINew("FxGood", prefabs.transform);
		UINew("Text", good.transform).AddComponent<Text>();
		fxGood = good.AddComponent<AniDownToUp>();
		GameObject gain = UINew("FxGainPoint", prefabs.transform);
		fxGainPoint = gain.AddComponent<FxGainStar>();
		fxGainPoint.textPoint = UINew("TextPoint", gain.transform).AddComponent<Text>();
		fxGainPoint.textPerfect = UINew("TextPerfect", gain.transform).AddComponent<Text>();
		fxSpark = P("FxSpark");

		skinNode = ListNode<UISkinButton>("SkinButton");
		tailNode = ListNode<UITailButton>("TailButton");
		roadNode = ListNode<UIRoadButton>("RoadButton");

		// The race rival: a runner with its rank label.
		GameObject ai = P("AI");
		aiPrefab = Runner<AI>(ai);
		aiPrefab.textRank = New("Rank", ai.transform).AddComponent<TextMeshPro>();
	}

	// Copies of the pooled balls in the skin's material, e.g. "Skin2RedSphere".
	static GameObject[] SkinBalls(int skin, Transform parent)
	{
		var own = new GameObject[balls.Length];
		for (int i = 0; i < balls.Length; i++)
		{
			own[i] = UnityEngine.Object.Instantiate(balls[i], parent);
			own[i].name = balls[i].name;
			own[i].GetComponent<MeshRenderer>().sharedMaterial = Mat("Skin" + skin + balls[i].name);
		}
		return own;
	}

	static GameObject ListNode<T>(string name) where T : Component
	{
		GameObject node = UINew(name, prefabs.transform);
		Fill(node.AddComponent<T>());
		return node;
	}

	// A ball that slides across the road, in each colour.
	static GameObject SideBall(string name, GameObject[] colours)
	{
		GameObject go = P(name);
		go.tag = "BallLR";
		BallLR b = go.AddComponent<BallLR>();
		b.ballRed = colours[0];
		b.ballGreen = colours[1];
		b.ballYellow = colours[2];
		b.ballPurple = colours[3];
		return go;
	}

	// ---- maps ----

	/// <summary>
	/// Road segments along local +z. Placeholder children are named after the pool Map.Init takes
	/// from ("RedSphere", "Jump_Box_Green", "Dash", "BallLR", "GateLR" ...) and tagged as the AI
	/// and Map expect; their data components are disabled, as they only hand over settings.
	/// </summary>
	static void BuildMaps()
	{
		// Every road sets its colour first, so any segment can follow any other.
		mapColors = NewMap("MapColors", 60f, 1);
		Transform m = mapColors.transform;
		JumpBoxes(m, 8f, "Red");
		BallRows(m, 18f, "Green", "Red", "Red");
		Spot(Group(m, "DashGroup", 28f), "Dash", "Untagged", 0f);
		JumpBoxes(m, 36f, "Green");
		BallRows(m, 44f, "Yellow", "Green", "Green");
		BallLR side = Spot(m, "BallLR", "BallLR", 0f, 52f).AddComponent<BallLR>();
		side.enabled = false;
		side.color = BallLR.BallColor.GREEN;
		side.moveDuration = 1f;

		mapGimmicks = NewMap("MapGimmicks", 60f, 2);
		m = mapGimmicks.transform;
		JumpBoxes(m, 8f, "Red");
		RedArea(m, 18f);
		CoinLR coinSpot = Spot(m, "CoinLR", "Untagged", 0f, 28f).AddComponent<CoinLR>();
		coinSpot.enabled = false;
		coinSpot.moveDuration = 0f;
		GateSpot(m, 38f, 0f);
		BallRows(m, 48f, "Yellow", "Red", "Red");

		// The endless second set (roads 11 on, no coins): a green jump box on the left lane before a
		// red area, a combo ball, a group with no red ball to pass for the avoid bonus, and a sliding
		// gate. Its ball groups hold their balls directly, so each ball is tied to the group's area.
		mapEndless = NewMap("MapEndless", 72f, 2);
		m = mapEndless.transform;
		Transform boxes = Group(m, "JumpBoxGroup", 8f);
		Spot(boxes, "Jump_Box_Green", "Green", -Lane);
		Spot(boxes, "Jump_Box_Red", "Red", 0f);
		Spot(boxes, "Jump_Box_Red", "Red", Lane);
		RedArea(m, 20f);
		Transform ballGroup = Group(m, "BallGroup", 28f);
		Spot(ballGroup, "GreenSphere", "Green", -Lane);
		Spot(ballGroup, "RedCombo", "Red", 0f);
		Spot(ballGroup, "RedSphere", "Red", Lane);
		ballGroup = Group(m, "BallGroup", 50f);
		Spot(ballGroup, "GreenSphere", "Green", -Lane);
		Spot(ballGroup, "GreenSphere", "Green", Lane);
		GateSpot(m, 62f, 1f);

		// Race road: the middle lane always holds the colour just jumped to, the left lane sometimes
		// another, and the right lane no balls but two dash pads, too far apart for one dash to last
		// until the next. Guides lie 12 apart, room for a rival to change lanes even while dashing.
		mapRace = NewMap("MapRace", 120f, 1);
		m = mapRace.transform;
		JumpBoxes(m, 6f, "Red");
		BallRows(m, 18f, "Yellow", "Red");
		Spot(Group(m, "DashGroup", 30f), "Dash", "Untagged", Lane);
		BallRows(m, 42f, "Red", "Red");
		BallRows(m, 54f, "Yellow", "Red");
		JumpBoxes(m, 66f, "Green");
		BallRows(m, 78f, "Red", "Green");
		Spot(Group(m, "DashGroup", 90f), "Dash", "Untagged", Lane);
		BallRows(m, 102f, "Green", "Green");
		BallRows(m, 114f, "Yellow", "Green");
		Guides(mapRace, 120f);

		// Classic road: red balls down the middle after a red jump box, green ones after a green jump
		// box (a red-balls stage counts only the first half), yellow balls in the left lane.
		mapClassic = NewMap("MapClassic", 60f, 1);
		m = mapClassic.transform;
		JumpBoxes(m, 2f, "Red");
		Column(m, "RedSphere", 0f, 12f, 28f, 0.8f);
		JumpBoxes(m, 32f, "Green");
		Column(m, "GreenSphere", 0f, 42f, 58f, 0.8f);
		Column(m, "YellowSphere", -Lane, 12f, 58f, 4f);

		// Speed lap: dash pads down the middle lane keep the runner at one and a half times its
		// speed; a lap run beside them takes longer than a first stage's time limit allows.
		mapSpeed = NewMap("MapSpeed", 240f, 2);
		Column(mapSpeed.transform, "Dash", 0f, 5f, 205f, 40f);

		// Word roads: the word's letters, last first, in red down the middle lane, green balls on the
		// left; a letter's flight to the word label ends before the next is reached.
		wordMaps = new SplineComputer[Words.Length];
		for (int i = 0; i < Words.Length; i++)
		{
			string word = Words[i];
			wordMaps[i] = NewMap("MapWord" + word, 2f + word.Length * 26f, 1);
			m = wordMaps[i].transform;
			JumpBoxes(m, 8f, "Red");
			for (int n = 0; n < word.Length; n++)
			{
				Transform group = Group(m, "BallGroup", 18f + n * 26f);
				Spot(Row(group, -Lane), "GreenSphere", "Green", 0f);
				WordObject w = Spot(Row(group, 0f), "WordObject", "Red", 0f).AddComponent<WordObject>();
				w.enabled = false;
				w.character = word.Substring(word.Length - 1 - n, 1);
				w.colorType = ColorType.RED;
			}
		}
	}

	/// <summary>
	/// The race rivals' guides (the map's tagged children) each sit on the road with a positioner,
	/// whose percent tells an AI it has passed the guide and may turn to the next one. A guide sits
	/// just past its objects (they keep their place), so an AI leaves a lane only once clear of it.
	/// </summary>
	static void Guides(SplineComputer map, float length)
	{
		const float clear = 1.5f;
		foreach (Transform child in map.transform)
		{
			if (child.CompareTag("Untagged"))
				continue;
			// Read before the positioner takes the computer, which places it at its percent.
			double percent = (child.localPosition.z + clear) / length;
			foreach (Transform part in child)
				part.localPosition += new Vector3(0f, 0f, -clear);
			SplinePositioner positioner = child.gameObject.AddComponent<SplinePositioner>();
			positioner.computer = map;
			positioner.SetPercent(percent);
		}
	}

	static SplineComputer NewMap(string name, float length, int minimapId)
	{
		Map map = Road(P(name), length, minimapId);
		map.levelJumpPrefab = levelJump;
		return map.GetComponent<SplineComputer>();
	}

	// A three-lane road of half-width 1.8 on a straight spline.
	static Map Road(GameObject go, float length, int minimapId)
	{
		Spline(go, length);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PathGenerator>().size = 6.5f;
		Map map = go.AddComponent<Map>();
		map.line = Mat("Line");
		map.minimapId = minimapId;
		map.roadWidth = 1.8f;
		map.laneCount = 3;
		return map;
	}

	// A straight spline along local +z.
	static SplineComputer Spline(GameObject go, float length)
	{
		SplineComputer spline = go.AddComponent<SplineComputer>();
		spline.SetPoints(new[] { new SplinePoint(Vector3.zero), new SplinePoint(new Vector3(0f, 0f, length * 0.5f)), new SplinePoint(new Vector3(0f, 0f, length)) }, SplineComputer.Space.Local);
		return spline;
	}

	// A red colour area across the road.
	static void RedArea(Transform map, float z)
	{
		AreaGimmick area = Spot(map, "AreaGimmick", "Untagged", 0f, z).AddComponent<AreaGimmick>();
		area.enabled = false;
		area.color = BallLR.BallColor.RED;
	}

	// A gate spot whose opening slides for moveDuration seconds (0: it stays put).
	static void GateSpot(Transform map, float z, float moveDuration)
	{
		GameObject spot = Spot(map, "GateLR", "GateLR", 0f, z);
		Gate gate = spot.AddComponent<Gate>();
		gate.enabled = false;
		gate.moveDuration = moveDuration;
		gate.gate = Rendered(New("Gate", spot.transform));
		gate.cubeL = Rendered(New("CubeL", spot.transform));
		gate.cubeR = Rendered(New("CubeR", spot.transform));
	}

	static void JumpBoxes(Transform map, float z, string color)
	{
		Transform group = Group(map, "JumpBoxGroup", z);
		for (int i = -1; i <= 1; i++)
			Spot(group, "Jump_Box_" + color, color, i * Lane);
	}

	// A group of one kind of object in a lane, every step from z to zEnd.
	static void Column(Transform map, string name, float x, float z, float zEnd, float step)
	{
		Transform group = Group(map, "BallGroup", z);
		for (int i = 0; i <= Mathf.RoundToInt((zEnd - z) / step); i++)
			Spot(group, name, name == "Dash" ? "Untagged" : name.Replace("Sphere", ""), x, i * step);
	}

	// A ball group of three rows (left, middle, right), one ball each.
	static void BallRows(Transform map, float z, params string[] colors)
	{
		Transform group = Group(map, "BallGroup", z);
		for (int i = 0; i < colors.Length; i++)
			Spot(Row(group, (i - 1) * Lane), colors[i] + "Sphere", colors[i], 0f);
	}

	static Transform Group(Transform map, string tag, float z)
	{
		return Spot(map, tag, tag, 0f, z).transform;
	}

	static Transform Row(Transform group, float x)
	{
		return Spot(group, "Row", "Group", x).transform;
	}

	static GameObject Spot(Transform parent, string name, string tag, float x, float z = 0f)
	{
		GameObject go = New(name, parent);
		go.tag = tag;
		go.transform.localPosition = new Vector3(x, 0f, z);
		return go;
	}

	// ---- challenge stages ----

	static void BuildStages()
	{
		classicStages = new SplineComputer[15];
		for (int i = 0; i < classicStages.Length; i++)
			classicStages[i] = mapClassic;

		GameObject holder = P("SpeedStages");
		speedStages = new SpeedStageInfo[15];
		for (int i = 0; i < speedStages.Length; i++)
		{
			speedStages[i] = holder.AddComponent<SpeedStageInfo>();
			speedStages[i].stageList = new[] { mapSpeed };
		}

		raceStages = Stages("RaceStages", 30, 3, 65, mapRace);
		twoTrackStages = Stages("TwoTrackStages", 15, 2, 70);
		stageModeStages = Stages("StageModeStages", 15, 2, 70);

		holder = P("WordStages");
		wordStages = new WordStageInfo[Words.Length];
		for (int i = 0; i < wordStages.Length; i++)
		{
			wordStages[i] = holder.AddComponent<WordStageInfo>();
			wordStages[i].word = Words[i];
			wordStages[i].stageList = new[] { wordMaps[i] };
			wordStages[i].speed = 75;
		}
	}

	// count stages of `length` roads each, alternating the two map prefabs, or all of the one given.
	static StageInfo[] Stages(string name, int count, int length, int speed, SplineComputer map = null)
	{
		GameObject holder = P(name);
		var list = new StageInfo[count];
		for (int i = 0; i < count; i++)
		{
			list[i] = holder.AddComponent<StageInfo>();
			list[i].stageList = new SplineComputer[length];
			for (int n = 0; n < length; n++)
				list[i].stageList[n] = map != null ? map : n % 2 == 0 ? mapColors : mapGimmicks;
			list[i].speed = speed;
		}
		return list;
	}

	// ---- small helpers ----

	// A scene root, inactive until Build has filled it.
	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject New(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	static GameObject UINew(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	// A prefab original under the holder.
	static GameObject P(string name, Transform parent = null)
	{
		return New(name, parent != null ? parent : prefabs.transform);
	}

	// A tagged trigger sphere with a renderer.
	static GameObject Trigger(GameObject go, string tag, float radius)
	{
		go.tag = tag;
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = radius;
		return Rendered(go);
	}

	static GameObject Rendered(GameObject go)
	{
		if (go.GetComponent<MeshRenderer>() == null)
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat(go.name);
		return go;
	}

	static Material Mat(string name)
	{
		return new Material(Shader.Find("Standard")) { name = name };
	}
}
