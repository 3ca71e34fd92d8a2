// The start: does the engine's part for the game in src/ and no more. It gives the engine stand-in the scene
// list (build index = ESCENE value), answers sceneLoaded by creating the scene's root objects, loads scene 0
// and runs frames. Typed commands on standard input, one a line:
//   frames N                      run N frames (each FrameStep of simulated time)
//   click <object name or path>   tap the object's tk2dUIItem (NAME#2: the second object of that name)
//   send <object name|type> <method> [arg]   SendMessage, as a button does ("a name" with spaces in quotes)
//   type TEXT                     type into the text input that has the focus
//   touch x y | swipe x1 y1 x2 y2 a tap or swipe at screen points (it happens in the next frames)
//   back                          Android's back button
//   offline | online              network off / on
//   print <object name|type>      the object's components and their fields
//   data | prefs                  PlayerData figures | PlayerPrefs
//   debug [NAME]                  the debug panel: its options, or one run (a method run, or a property shown)
//   focus false|true              the app loses / regains the focus (OnApplicationFocus, OnApplicationPause)
//   quit                          OnApplicationQuit, PlayerPrefs saved, end
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SRDebugger;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

static class Program
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// Objects of the scene being loaded are made under this inactive object, set up as the scene file would
	// have them, and then moved to the scene root, where they wake (Awake, OnEnable).
	static Transform s_stage;

	static void Main()
	{
		Boot();
		Console.WriteLine("commands: frames N | click OBJ | send OBJ METHOD [ARG] | type TEXT | touch X Y | swipe X1 Y1 X2 Y2 | back | offline | online | print OBJ | data | prefs | debug [NAME] | focus false|true | quit");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Words; a name with spaces may be given in double quotes.
			string[] w = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			try { Command(w, line.Trim()); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		EngineHost.SendToAll("OnApplicationQuit");
		EngineHost.SavePrefs();
	}

	// The engine's start: the scene list, scene building, scene 0. (The tests start the game here too.)
	internal static void Boot()
	{
		EngineHost.SetScenes("FMODLoader", "Startup", "Loading", "Menu", "Level", "Arena");
		SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.buildIndex);
		SceneManager.LoadScene(0);
	}

	internal static void Command(string[] w, string line)
	{
		switch (w[0])
		{
			case "frames":
				int n = w.Length > 1 ? int.Parse(w[1]) : 1;
				for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Frame();
				Console.WriteLine("frame " + Time.frameCount + ", time " + Time.time.ToString("0.00") + ", scene " + SceneManager.GetActiveScene().name);
				break;
			case "click":
				tk2dUIItem item = Find(line.Substring(5).Trim())?.GetComponent<tk2dUIItem>();
				Console.WriteLine(item == null ? "no tk2dUIItem there" : item.SimulateClick() ? "clicked" : "not clickable now");
				break;
			case "send":
				int close = line.IndexOf('"', 6);
				if (line.Length > 6 && line[5] == '"' && close > 0)   // send "NAME WITH SPACES" METHOD [ARG]
					w = new[] { "send", line.Substring(6, close - 6) }.Concat(line.Substring(close + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
				GameObject target = Find(w[1]);
				if (target == null) Console.WriteLine("no object " + w[1]);
				else if (w.Length > 3) target.SendMessage(w[2], Arg(string.Join(" ", w.Skip(3))));
				else target.SendMessage(w[2]);
				break;
			case "touch":
				EngineHost.SimulateTouch(new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)));
				break;
			case "swipe":
				float[] p = w.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				EngineHost.SimulateSwipe(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]), 5);
				break;
			case "type":
				foreach (tk2dUITextInput input in Object.FindObjectsOfType<tk2dUITextInput>())
					if (input.IsFocus) input.Text += line.Substring(5);
				break;
			case "back": EngineHost.SimulateKey(KeyCode.Escape); break;
			case "offline": EngineHost.Offline = true; break;
			case "online": EngineHost.Offline = false; break;
			case "print": Print(line.Substring(5).Trim()); break;
			case "data": Data(); break;
			case "prefs":
				var prefs = (IDictionary<string, object>)typeof(PlayerPrefs).GetProperty("Prefs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				foreach (var pair in prefs.OrderBy(x => x.Key)) Console.WriteLine(pair.Key + " = " + pair.Value);
				break;
			case "debug":
				if (w.Length == 1) foreach (string option in OptionsPanel.List(SROptions.Current)) Console.WriteLine(option);
				else Console.WriteLine(OptionsPanel.Run(SROptions.Current, w[1]));
				break;
			case "focus":
				bool focus = bool.Parse(w[1]);
				EngineHost.SendToAll("OnApplicationFocus", focus);
				EngineHost.SendToAll("OnApplicationPause", !focus);
				break;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
	}

	// An object by name or path ("NAME#2": the second of that name), active ones first; else the first active
	// object that carries a component of that type.
	static GameObject Find(string name)
	{
		name = name.Trim('"');
		int hash = name.LastIndexOf('#'), index = 1;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
		var found = new List<GameObject>();
		foreach (GameObject root in EngineHost.RootObjects()) Search(root.transform, name.Split('/'), 0, found);
		GameObject go = found.OrderBy(x => !x.activeInHierarchy).ElementAtOrDefault(index - 1);
		if (go != null) return go;
		Type type = typeof(Loader).Assembly.GetType(name) ?? typeof(tk2dUIItem).Assembly.GetType(name);
		return type != null && typeof(Component).IsAssignableFrom(type) ? (Object.FindObjectOfType(type) as Component)?.gameObject : null;
	}

	// Objects with that name anywhere, or at that path "Root/Child/..." from a root.
	static void Search(Transform t, string[] path, int i, List<GameObject> found)
	{
		bool match = t.name == path[i];
		if (match && i == path.Length - 1) found.Add(t.gameObject);
		foreach (Transform child in t)
			if (path.Length == 1) Search(child, path, 0, found);
			else if (match && i + 1 < path.Length) Search(child, path, i + 1, found);
	}

	static object Arg(string s)
	{
		if (int.TryParse(s, out int i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
		if (bool.TryParse(s, out bool b)) return b;
		return s;
	}

	static void Print(string name)
	{
		GameObject go = Find(name);
		if (go == null) { Console.WriteLine("no object " + name); return; }
		Console.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)") + ", position " + go.transform.position);
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is Transform) continue;
			Console.WriteLine("  " + c.GetType().Name);
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					Console.WriteLine("    " + f.Name.Replace("k__BackingField", "").Trim('<', '>') + " = " + Show(f.GetValue(c)));
		}
		foreach (Transform child in go.transform) Console.WriteLine("  child " + child.name + (child.gameObject.activeSelf ? "" : " (inactive)"));
	}

	static string Show(object v)
	{
		if (v is Object o) return o == null ? "null" : o.name;
		if (v == null) return "null";
		if (v is string s) return "\"" + s + "\"";
		if (v is IEnumerable list) return "[" + string.Join(", ", list.Cast<object>().Take(10).Select(Show)) + "]";
		return v.ToString();
	}

	static void Data()
	{
		EHERO_TYPE hero = PlayerData.CurrentHero;
		Console.WriteLine("MaxLevel " + PlayerData.MaxLevel + ", CurrentLevel " + PlayerData.CurrentLevel + ", TotalStars " + PlayerData.TotalStars);
		Console.WriteLine("Coins " + PlayerData.Coins + ", Crystals " + PlayerData.Crystals + ", Hero " + hero + " energy " + PlayerData.GetHeroEnergy(hero) + "/" + PlayerData.GetHeroMaxEnergy(hero));
		Console.WriteLine("FirstMapVisit " + PlayerData.FirstMapVisit + ", ABValue " + PlayerData.ABValue + ", Cracked " + PlayerData.Cracked);
		for (int level = 1; level <= PlayerData.MaxLevel; level++)
			Console.WriteLine("level " + level + ": score " + PlayerData.GetScore(level) + ", stars " + PlayerData.GetStars(level));
	}

	// ------------------------------------------------------------------ scenes

	static void BuildScene(int index)
	{
		var stage = new GameObject("(stage)");
		stage.SetActive(false);
		s_stage = stage.transform;
		switch ((ESCENE)index)
		{
			case ESCENE.STARTUP: Startup(); break;
			case ESCENE.LOADING: Loading(); break;
			case ESCENE.MENU: Menu(); break;
			case ESCENE.LEVEL: Game(typeof(LevelManager), typeof(LevelUIManager), typeof(LevelHUD)); break;
			case ESCENE.ARENA: Game(typeof(ArenaManager), typeof(ArenaUIManager), typeof(ArenaHUD)); break;
			default: EngineHost.CreateSceneObject("FMODLoader", typeof(FMODLoader)); break;
		}
		Object.DestroyImmediate(stage);
	}

	static GameObject Make(string name, params Type[] types) => EngineHost.CreateSceneObject(s_stage, name, types);

	static GameObject Child(Component parent, string name, params Type[] types) => EngineHost.CreateSceneObject(parent.transform, name, types);

	static void Wake(params Component[] roots)
	{
		foreach (Component c in roots) c.transform.parent = null;
	}

	// n children "name i" carrying T (and the other types).
	static T[] Children<T>(Component parent, string name, int n, params Type[] more) where T : Component =>
		Enumerable.Range(0, n).Select(i => Child(parent, name + " " + i, more.Append(typeof(T)).ToArray()).GetComponent<T>()).ToArray();

	// The components the object lacks.
	static void Add(GameObject go, params Type[] types)
	{
		foreach (Type type in types)
			if (go.GetComponent(type) == null) go.AddComponent(type);
	}

	// A leaderboard's four rank tabs, with their materials.
	static void Tabs(LeaderboardContainer board)
	{
		board.tabButtons = Children<AnimatedUI>(board, "Tab", 4, typeof(BoxCollider2D)).ToList();
		board.materialList = Enumerable.Range(0, 4).Select(i => new Material(Shader.Find("Diffuse"))).ToList();
		board.playerArea.kineticObject ??= Child(board.playerArea, "Players").transform;
	}

	// Replaces the placeholder that a serialized field got with the scene's own object.
	static void Use<T>(ref T field, T real) where T : Component
	{
		Object.DestroyImmediate(field.gameObject);
		field = real;
	}

	static void Startup()
	{
		var logo = Make("Logo", typeof(AnimatedUI), typeof(StartupLogo)).GetComponent<AnimatedUI>();
		logo.exitAnimation = AnimatedUI.EEXIT_ANIMATION.INVOKE_METHOD;
		logo.exitTime = 2f;
		logo.exitObject = logo.gameObject;
		logo.exitMethodName = "StartLoading";
		Wake(logo);
	}

	static void Loading()
	{
		var screen = Make("Loading Screen", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
		Button(Child(screen.warningScreen.transform, "Retry"), screen, "CloseAndRetry");
		screen.warningScreen.SetActive(false);
		Wake(screen);
	}

	static void Menu()
	{
		var map = Make("Map Menu", typeof(MapMenu)).GetComponent<MapMenu>();
		map.minLimit = Vector2.zero;
		map.maxLimit = new Vector2(64f, 0f);
		Send(map.gameObject, map, "", "StartProcessing");
		map.playerFace.gameObject.AddComponent<tk2dSprite>();
		map.whiteScreen.gameObject.AddComponent<AnimatedUI>();
		map.sectionObjects = new GameObject[5];
		map.zoneLevels = new List<GameObject>();
		for (int i = 0; i < 5; i++)
		{
			(map.sectionObjects[i] = Child(map, "Section " + i)).SetActive(false);
			map.zoneLevels.Add(Child(map, "Zone " + i + " Levels"));
			map.zoneLevels[i].SetActive(false);
		}
		// The level nodes, 7 to a map of 15 units.
		for (int level = 1; level <= 31; level++)
		{
			GameObject node = Child(map.levelsContainer.transform, "Level " + level, typeof(MeshRenderer), typeof(BoxCollider2D), typeof(LevelMap));
			node.transform.localPosition = new Vector3((level - 1) * 15f / 7f, level % 2 == 0 ? 1.5f : -1.5f, 0f);
			LevelMap levelMap = node.GetComponent<LevelMap>();
			levelMap.stars = Children<MeshRenderer>(node.transform, "Star", 3);
			Send(node, levelMap, "Clicked", "OnDown");
		}
		// The heroes menu: a button per hero (copies of the hidden template), the buy panel, its energies and buy button,
		// and the unlock effect that a tap closes.
		HeroesMenu heroes = map.heroesMenu;
		Send(heroes.heroButton.gameObject, heroes.heroButton, "Clicked");
		heroes.heroButton.gameObject.SetActive(false);
		heroes.energies = Children<MeshRenderer>(Child(heroes.buyMenu.transform, "Energies").transform, "Energy", 5);
		Button(Child(heroes.buyMenu.transform, "Buy Hero"), heroes, "BuyHero");
		Button(heroes.unlockEffect, heroes, "CloseUnlockEffect");
		heroes.buyMenu.SetActive(false);
		var menu = Make("Menu Manager", typeof(MenuManager)).GetComponent<MenuManager>();
		Use(ref menu.mapMenu, map);
		// The map's buttons (the map shows or hides them): the arena list, the daily reward, the discounts and the
		// video ad (which the options menu pays).
		Button(map.arenaButton, menu, "ActivateArenaListMenu");
		Button(map.dailyPrizeButton, menu, "ActivateDailyRewardMenu");
		Button(map.discountsButton, menu, "ActivateDiscountsMenu");
		// The partners' discounts: a list of slots that open their links, and a close button.
		var discounts = Make("Discounts Menu", typeof(Animation), typeof(KineticSlider), typeof(DiscountsMenu)).GetComponent<DiscountsMenu>();
		Transform list = Child(discounts, "List").transform;
		discounts.defaultDiscount.transform.parent = list;
		discounts.GetComponent<KineticSlider>().kineticObject = list;
		Add(discounts.defaultDiscount.gameObject, typeof(tk2dUIItem), typeof(AnimatedUI));
		Send(discounts.defaultDiscount.gameObject, discounts.defaultDiscount, "OpenURL");
		Add(discounts.defaultDiscount.image.gameObject, typeof(MeshRenderer), typeof(MeshFilter));
		Add(discounts.dorravia, typeof(AnimatedUI));
		Button(Child(discounts, "Close Discounts"), menu, "CloseDiscounts");
		Use(ref menu.discountsMenu, discounts);
		discounts.gameObject.SetActive(false);
		// The promo code panel: its field (tapped, it signs in or takes a code), confirm, and on the answer the prize
		// (collected, it closes) with its share button, or the failure with its close button.
		var codes = Make("Codes Menu", typeof(CodesMenu)).GetComponent<CodesMenu>();
		Add(codes.textInput.emptyDisplayLabel.gameObject, typeof(MeshRenderer));
		Add(codes.image.gameObject, typeof(MeshRenderer), typeof(MeshFilter));
		Button(codes.clickButtonRenderer.gameObject, codes, "Click");
		Add(codes.confirmButton, typeof(MeshFilter), typeof(BoxCollider2D), typeof(tk2dUIItem), typeof(AnimatedUI));
		Send(codes.confirmButton, codes, "Confirm");
		Add(codes.blackBackground, typeof(AnimatedUI));
		var collect = Child(codes.redeemScreen.transform, "Collect Code Prize", typeof(BoxCollider2D), typeof(tk2dUIItem), typeof(AnimatedUI)).GetComponent<AnimatedUI>();
		collect.exitAnimation = AnimatedUI.EEXIT_ANIMATION.INVOKE_METHOD;
		collect.exitClickable = true;
		collect.exitTime = 0.2f;
		collect.exitPreObject = collect.exitObject = codes.gameObject;
		collect.exitPreMethodName = "CollectPrize";
		collect.exitMethodName = "CloseCollect";
		Button(Child(codes.redeemScreen.transform, "Share Code Prize"), codes, "Share");
		Button(Child(codes.failedScreen.transform, "Close Failed Code"), codes, "CloseFailed");
		codes.redeemScreen.SetActive(false);
		codes.failedScreen.SetActive(false);
		Options(map);
		// The tips mascot: tapped, it tells a tip; it keeps to the spot nearest the camera.
		var tips = Child(map, "Tips", typeof(tk2dSpriteAnimator), typeof(DorraviaMapTips)).GetComponent<DorraviaMapTips>();
		Button(tips.dorravia, tips, "ToggleTip");
		tips.mapPositions = Enumerable.Range(0, 3).Select(i => Child(map.levelsContainer.transform, "Tip Spot " + i)).ToList();
		for (int i = 0; i < 3; i++) tips.mapPositions[i].transform.localPosition = new Vector3(i * 30f + 5f, -3f, 0f);
		Wake(menu, map, discounts, codes);
	}

	// The map's options button, the fan of buttons it opens (each sends its method to the menu), the map's video
	// ad button (it shows the ad's time) and the credits.
	static void Options(MapMenu map)
	{
		var options = Child(map, "Options", typeof(BoxCollider2D), typeof(tk2dUIItem), typeof(OptionsMenu)).GetComponent<OptionsMenu>();
		Send(options.gameObject, options, "OptionsClick");
		string[] names = { "Music", "Effects", "Vibrate", "Language", "Social", "Achievements", "Feedback", "Credits" };
		var sprites = new tk2dSprite[names.Length];
		options.animationButtons = names.Select((name, i) =>
		{
			GameObject button = Child(options, name, typeof(Animator), typeof(BoxCollider2D), typeof(tk2dUIItem), typeof(tk2dSprite));
			Send(button, options, name + "Click");
			sprites[i] = button.GetComponent<tk2dSprite>();
			button.SetActive(false);
			return button.GetComponent<Animator>();
		}).ToArray();
		Use(ref options.music, sprites[0]);
		Use(ref options.effects, sprites[1]);
		Use(ref options.vibrate, sprites[2]);
		Use(ref options.flag, sprites[3]);
		Use(ref options.social, sprites[4]);
		Button(map.adCoinsButton, options, "VideoAdClicked");
		foreach (Component look in new Component[] { options.videoAdOn.transform, options.videoAdOff.transform, options.adTime })
			look.transform.parent = map.adCoinsButton.transform;
		var credits = Child(options, "Credits Menu", typeof(Animation), typeof(CreditsMenu)).GetComponent<CreditsMenu>();
		credits.kineticObject = credits.text.transform;
		Use(ref options.creditsMenu, credits);
	}

	// A tappable button (a 2D collider and a tk2dUIItem) that sends its click to the target.
	static void Button(GameObject button, Component target, string click)
	{
		Add(button, typeof(BoxCollider2D), typeof(tk2dUIItem));
		Send(button, target, click);
	}

	// What a button's tk2dUIItem sends to the target (itself or another object) when clicked, and when pressed.
	static void Send(GameObject button, Component target, string click, string down = "")
	{
		tk2dUIItem item = button.GetComponent<tk2dUIItem>();
		item.sendMessageTarget = target.gameObject;
		item.SendMessageOnClickMethodName = click;
		item.SendMessageOnDownMethodName = down;
	}

	// A LEVEL or ARENA scene: pools and element managers, the cup (tapped, it pauses), the game manager, the UI
	// manager with its HUD and end menus (hidden until the game shows them).
	static void Game(Type manager, Type uiManager, Type hudType)
	{
		var roots = new List<Component>();
		foreach (Type type in new[] { typeof(PoolManager), typeof(EnemyManager), typeof(AnimalManager), manager })
			roots.Add(Make(type.Name, type).transform);
		var cup = Make("Dorravia", typeof(MeshRenderer), typeof(tk2dSpriteAnimator), typeof(AnimatedUI), typeof(Dorravia)).GetComponent<Dorravia>();
		Button(cup.gameObject, cup, "PauseGame");
		cup.cupRing.AddComponent<MeshRenderer>();
		cup.dorraviaShadow.AddComponent<MeshRenderer>();
		roots.Insert(3, cup);
		var ui = Make(uiManager.Name, uiManager).GetComponent<GameUIManager>();
		Use(ref ui.hud, (GameHUD)Child(ui, "HUD", hudType).GetComponent(hudType));
		if (ui is LevelUIManager level) LevelUI(level, (LevelHUD)ui.hud);
		else ArenaUI((ArenaUIManager)ui, (ArenaHUD)ui.hud);
		// The end menus start active, as in a scene, and switch themselves off once awake; each stays disabled until
		// its parts woke. The blanks of the level, event list and event menus (the UI manager loads those) stay hidden.
		AnimatedMenu[] menus = ui.GetComponentsInChildren<AnimatedMenu>(true);
		foreach (AnimatedMenu menu in menus)
		{
			Add(menu.gameObject, typeof(Animation));
			menu.gameObject.SetActive(!(menu is LevelMenu || menu is ArenaMenu || menu is ArenaListMenu));
			menu.DisableAfterAwake = true;
			menu.enabled = false;
		}
		roots.Add(ui);
		Wake(roots.ToArray());
		foreach (AnimatedMenu menu in menus) menu.enabled = true;
	}

	// The arena HUD's timer screens and next player's face; the end menu's killed counters (one per enemy colour)
	// and its collect and double-coins buttons.
	static void ArenaUI(ArenaUIManager ui, ArenaHUD hud)
	{
		TimerHUD timer = hud.timerHUD;
		Add(timer.whiteScreen.gameObject, typeof(MeshRenderer));
		Add(hud.nextPlayerHUD.picture.gameObject, typeof(tk2dSprite));
		ArenaEndMenu end = ui.endMenu;
		end.enemiesHit = Enumerable.Range(0, 4).Select(i =>
		{
			GameObject counter = Child(end, "Killed " + i);
			Child(counter.transform, "Icon", typeof(tk2dSprite));
			Child(counter.transform, "Count", typeof(tk2dTextMesh));
			return counter;
		}).ToList();
		foreach (GameObject button in new[] { end.collectButton, end.videoButton }) Add(button, typeof(BoxCollider2D), typeof(tk2dUIItem), typeof(AnimatedUI));
		Send(end.collectButton, end, "CollectCoins");
		Send(end.videoButton, end, "WatchVideoDouble");
	}

	// The level HUD's missions and stars; the win menu's chests, stars, leaderboard (its face, copied for each
	// player) and restart and next buttons; the game over menu's chest (tapped, it opens, then gives its prize) and
	// restart button; the continue menu's missed enemies, goals and buy and quit buttons.
	static void LevelUI(LevelUIManager ui, LevelHUD hud)
	{
		hud.missionsContainer.elements = Children<MissionObjective>(hud.missionsContainer, "Mission", 2).ToList();
		hud.starsHUD.stars = Children<Animation>(hud.starsHUD, "Star", 3, typeof(tk2dClippedSprite));
		hud.bossHUD.gameObject.SetActive(false);
		WinMenu win = ui.winMenu;
		win.prizes = Children<PrizeSlot>(win, "Prize", 3, typeof(AnimatedUI));
		foreach (PrizeSlot prize in win.prizes)
			foreach (GameObject art in new[] { prize.lights.gameObject, prize.coinPrize, prize.crystalPrize, prize.energyPrize })
				Add(art, typeof(MeshFilter), typeof(tk2dSprite), typeof(AnimatedUI));
		win.stars = Enumerable.Range(0, 3).Select(i =>
		{
			GameObject star = Child(win, "Star " + i);
			Add(Child(star.transform, "Animation", typeof(StarAnimation)).GetComponent<StarAnimation>().lights.gameObject, typeof(MeshFilter), typeof(tk2dSprite));
			return Child(star.transform, "Sprite", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		}).ToArray();
		Tabs(win.leaderboard);
		var face = Child(win.leaderboard.playerArea.kineticObject, "Face", typeof(LeaderboardPlayerFace)).GetComponent<LeaderboardPlayerFace>();
		Use(ref face.playerFace, Child(face, "Picture", typeof(MeshRenderer), typeof(tk2dSprite)).GetComponent<tk2dSprite>());
		Use(ref win.leaderboard.defaultFace, face);
		Button(win.restartButton.gameObject, win, "RestartClicked");
		Button(win.nextLevelButtonAnim.gameObject, win, "NextLevelClicked");
		GameOverMenu over = ui.gameOverMenu;
		AnimatedUI box = over.box;
		Button(box.gameObject, over, "PrizeClicked");
		box.exitAnimation = AnimatedUI.EEXIT_ANIMATION.INVOKE_METHOD;
		box.exitClickable = true;
		box.exitObject = over.gameObject;
		box.exitMethodName = "GivePrize";
		Button(Child(over.buttons.transform, "Restart"), over, "RestartClicked");
		over.prizesIcons = Enumerable.Range(0, 3).Select(i => Child(over, "Prize Icon " + i)).ToArray();
		ContinueMenu cont = ui.continueMenu;
		Button(cont.buyButton, cont, "BuyContinue");
		Button(Child(cont, "Quit"), cont, "Quit");
		cont.missingtexts = Children<tk2dTextMesh>(cont, "Missing", 4, typeof(MeshRenderer));
		cont.missingIcons = Children<tk2dSprite>(cont, "Missing Icon", 4, typeof(MeshRenderer));
		foreach (MissionGoalUI goal in new[] { cont.firstMission, cont.secondMission })
		{
			Add(goal.gameObject, typeof(AnimatedUI));
			Add(goal.score.gameObject, typeof(tk2dTextMesh));
		}
	}
}
