/*
 * Sets up and drives a run of the game without a scene file. Main reads the options, points saved
 * data at a file and calls Load, which resets the Host, sets the offline flag and hands the roots
 * from Build to Host.Load. Build creates every scene object in code through the small helpers
 * Node, Sprite, Label, Collider, Button, Part and Prefab, and assigns the references between
 * components that a scene file would otherwise hold. Command then turns each typed line into one
 * Host call and logs it. The loop stops at quit, at the end of input, or when Host.quit is set.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds in code the scene that the engine would load, then runs the host from typed
/// commands (wait S, press NAME, drag NAME DY, key escape, show [NAME], quit).
/// </summary>
public static class GameStart {

	/// <summary>
	/// Options: --offline (or GAME_OFFLINE=1) runs with the network unreachable, --screen WxH sets
	/// the screen size, GAME_SAVE names the saved-data file.
	/// </summary>
	public static void Main(string[] args) {
		// The environment variable is read first, so --offline can only turn offline on, never
		// off.
		bool offline = Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--offline") {
				offline = true;
			} else if (args[i] == "--screen" && i + 1 < args.Length) {
				// --screen consumes the next argument, so i is advanced past it: 1280x720 splits
				// into 1280 and 720. A value with no x, or a part that is not a number, makes the
				// index or int.Parse throw.
				string[] size = args[++i].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
			}
		}
		// An unset or empty GAME_SAVE falls back to playerprefs.txt beside the program. The path
		// is set before Load, so it is in place before the scene loads.
		string save = Environment.GetEnvironmentVariable("GAME_SAVE");
		PlayerPrefs.path = string.IsNullOrEmpty(save) ? Path.Combine(AppContext.BaseDirectory, "playerprefs.txt") : save;
		Load(offline);
		string line;
		// Host.quit is checked before each read, so a quit raised while a command ran
		// (Application.Quit sets it) ends the loop without waiting for another line. A null from
		// ReadLine means input has ended.
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			if (!Command(line)) {
				break;
			}
		}
	}

	/// <summary>Builds the scene and loads it, as the engine does at launch.</summary>
	public static void Load(bool offline) {
		Host.Reset();
		// The flag is set before Build and Host.Load, so anything that reads
		// Application.internetReachability while loading already sees it.
		Application.offline = offline;
		Host.Load(Build());
	}

	/// <summary>Runs one typed command; false for quit.</summary>
	public static bool Command(string line) {
		// Splitting on spaces with empty entries dropped lets several spaces separate words. A
		// blank or all-space line does nothing and is not logged.
		string[] words = line.Trim().Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		// Each command is echoed into the log before it runs, so its output follows it.
		Host.Log("> " + line.Trim());
		switch (words[0]) {
		case "wait":
			// The invariant culture makes "0.5" parse the same under every locale. The parsed
			// number goes to Host.Run unchanged.
			Host.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "press":
			Host.Press(words[1]);
			break;
		case "drag":
			// drag NAME DY presses NAME with the offset DY and the fixed count 6. A missing DY
			// makes words[2] throw.
			Host.Press(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture), 6);
			break;
		case "key":
			// Every key command sends Escape, whatever word follows key, because Escape is the
			// only KeyCode the engine defines.
			Host.Key(KeyCode.Escape);
			break;
		case "show":
			// Without a name, null is passed to Host.Show. Each line it returns is logged,
			// indented by two spaces.
			foreach (string shown in Host.Show(words.Length > 1 ? words[1] : null)) {
				Host.Log("  " + shown);
			}
			break;
		case "quit":
			// Returning false makes Main leave its loop.
			return false;
		default:
			Host.Log("unknown command: " + words[0]);
			break;
		}
		return true;
	}

	/// <summary>
	/// A null parent leaves the object at the top level. Otherwise the parent setter keeps its
	/// world position and appends it to the end of the parent's children.
	/// </summary>
	static GameObject Node(string name, Transform parent) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent;
		}
		return go;
	}

	static UISprite Sprite(string name, Transform parent) {
		UISprite sprite = Node(name, parent).AddComponent<UISprite>();
		// The sprite name is the object's own name, so each sprite shows the image named after its
		// object.
		sprite.spriteName = name;
		return sprite;
	}

	static UILabel Label(string name, Transform parent) {
		return Node(name, parent).AddComponent<UILabel>();
	}

	static BoxCollider Collider(GameObject go, float width, float height) {
		BoxCollider collider = go.AddComponent<BoxCollider>();
		// The depth is left at 0; only width and height are given.
		collider.size = new Vector3(width, height, 0f);
		return collider;
	}

	/// <summary>A touchable button: its script, then NGUI's image button, collider and sprite.</summary>
	static T Button<T>(string name, Transform parent, float width, float height) where T : MonoBehaviour, new() {
		// Components are kept in the order they are added, and GetComponent searches that list
		// front to back. The script therefore comes right after the Transform, ahead of the image
		// button, collider and sprite.
		GameObject go = Node(name, parent);
		T script = go.AddComponent<T>();
		go.AddComponent<UIImageButton>();
		Collider(go, width, height);
		go.AddComponent<UISprite>().spriteName = name;
		return script;
	}

	static T Part<T>(string name, Transform parent) where T : Component, new() {
		return Node(name, parent).AddComponent<T>();
	}

	/// <summary>The scene roots in load order: the two windows start before the screens that fill them.</summary>
	public static GameObject[] Build() {
		// The two windows are built apart from UI Root and are never parented under it. Only the
		// dialog sets close_app_end, and the credits window is taller (800 against 300).
		WindowWideUse dialog = Window("dialog", 500f, 300f);
		dialog.close_app_end = true;
		WindowWideUse credits = Window("credits", 500f, 800f);

		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIRootScale>();
		// The ApplicationMainManager sits on the root itself. Every panel, button and window close
		// button built below gets a reference to it.
		ApplicationMainManager app = root.AddComponent<ApplicationMainManager>();
		app.dialog_window = dialog;
		// GetComponentInChildren finds the close button that Window built inside each window, so
		// both windows report to the same manager.
		dialog.GetComponentInChildren<WindowBtnClose>().app_main = app;
		credits.GetComponentInChildren<WindowBtnClose>().app_main = app;

		// Sound: source 0 plays music, source 1 effects.
		AudioManager audio = Part<AudioManager>("Audio", root.transform);
		Part<AudioSource>("bgm", audio.transform);
		Part<AudioSource>("se", audio.transform);
		// The music clips are in a fixed order: index 0 is title_stageselect_scores, 1 to 5 are
		// stage1 to stage5, and 6 is revenge. Each clip is an empty AudioClip carrying only its
		// name.
		audio.bgm = Clips("title_stageselect_scores", "stage1", "stage2", "stage3", "stage4", "stage5", "revenge");
		System.Collections.Generic.List<string> se = new System.Collections.Generic.List<string>();
		// Every public static field of Define whose name starts with SE_ adds its string value as
		// an effect clip, in the order GetFields returns them. An SE_ field that is not a string
		// would make the cast throw.
		foreach (FieldInfo f in typeof(Define).GetFields()) {
			if (f.Name.StartsWith("SE_")) {
				se.Add((string)f.GetValue(null));
			}
		}
		audio.se = Clips(se.ToArray());
		app.audio_mrg = audio;

		// Fades: the cover sprite (with its collider) first.
		Transform fade = Part<FadeManager>("Fade", root.transform).transform;
		// The cover is the first child of Fade and starts fully transparent. Its 640 by 960
		// collider matches the default screen size.
		UISprite cover = Sprite("cover", fade);
		cover.alpha = 0f;
		Collider(cover.gameObject, 640f, 960f);
		Transform blind = Part<BlindFade>("BlindFade", fade).transform;
		// There are four blind sets, and each holds six strips named strip_1 to strip_6.
		foreach (string set in new string[]{"BlindWhite", "BlindBlack", "BlindWhiteVertical", "BlindBlackVertical"}) {
			Transform strips = Part<BlindObjects>(set, blind).transform;
			for (int i = 1; i <= 6; i++) {
				Sprite("strip_" + i, strips);
			}
		}
		Transform nomal = Part<NomalFade>("NomalFade", fade).transform;
		Sprite("White", nomal);
		Sprite("Black", nomal);

		// The panels are built after audio and fades, so the manager they receive already holds
		// audio_mrg and dialog_window. scores_panel takes the panel that Tutorial builds, which is
		// named Scores.
		app.title_panel = Title(app, credits, root.transform);
		app.select_panel = Select(app, root.transform);
		app.scores_panel = Tutorial(app, root.transform);
		app.game_panel = Game(app, root.transform);
		// The windows remain separate roots alongside UI Root rather than children of it.
		return new GameObject[]{ dialog.gameObject, credits.gameObject, root };
	}

	static AudioClip[] Clips(params string[] names) {
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) {
			clips[i] = new AudioClip();
			clips[i].name = names[i];
		}
		return clips;
	}

	/// <summary>A pop-up window: its own collider, nine parts, scroll arrows, close button, text area.</summary>
	static WindowWideUse Window(string name, float width, float height) {
		// The window's own collider is the full size, while the display area is 20 shorter, so a
		// 300-high dialog leaves 280 for text.
		GameObject go = new GameObject(name);
		WindowWideUse window = go.AddComponent<WindowWideUse>();
		Collider(go, width, height);
		window.window_width = width;
		window.window_height = height;
		window.display_area_height = height - 20f;
		window.close_btn_pos_x_rate = 1f;
		window.close_btn_pos_y_rate = 1f;
		foreach (string part in new string[]{"top_left", "top_middle", "top_right", "left_middle", "center", "right_middle", "bottom_left", "bottom_middle", "bottom_right", "scroll_up", "scroll_dwon"}) {
			Sprite(part, go.transform);
		}
		// bg carries a second collider the same size as the window's.
		Collider(Sprite("bg", go.transform).gameObject, width, height);
		// The close button is 85 by 85 and is told which window it belongs to. Its app_main is
		// assigned later, in Build.
		Button<WindowBtnClose>("close", go.transform, 85f, 85f).window = window;
		window.display_area = Part<UIPanel>("display", go.transform);
		// The label prefab is created as a separate object and is not parented under the window.
		window.label_prefab = new GameObject("line").AddComponent<UILabel>();
		return window;
	}

	static UIPanel Title(ApplicationMainManager app, WindowWideUse credits, Transform root) {
		UIPanel panel = Part<UIPanel>("Title", root);
		TitleManager title = panel.gameObject.AddComponent<TitleManager>();
		title.app_main = app;
		title.window = credits;
		// The title background gets a full-screen 640 by 960 collider.
		Collider(Sprite("bg", panel.transform).gameObject, 640f, 960f);
		Sprite("logo", panel.transform);
		Sprite("base", panel.transform);
		// All six title buttons share the same 300 by 80 size and receive both the app manager and
		// the TitleManager.
		foreach (string name in new string[]{"play", "score", "credit", "icon_1", "icon_2", "icon_3"}) {
			UITitleBtn btn = Button<UITitleBtn>(name, panel.transform, 300f, 80f);
			btn.app_main = app;
			btn.title = title;
		}
		return panel;
	}

	static UIPanel Select(ApplicationMainManager app, Transform root) {
		UIPanel panel = Part<UIPanel>("Select", root);
		SelectManager select = panel.gameObject.AddComponent<SelectManager>();
		select.app_main = app;
		Sprite("select_bg", panel.transform);
		Label("stage_name", panel.transform);
		Label("stage_distance", panel.transform);
		Sprite("clear", panel.transform);
		// The sample group holds the three images stage_0 to stage_2 and links back to the
		// SelectManager. Both arrow buttons below are given this group.
		StageImageSampleGroup group = Part<StageImageSampleGroup>("samples", panel.transform);
		group._select_mgr = select;
		Sprite("stage_0", group.transform);
		Sprite("stage_1", group.transform);
		Sprite("stage_2", group.transform);
		foreach (string name in new string[]{"select_left", "select_right"}) {
			UISelectBtnLR arrow = Button<UISelectBtnLR>(name, panel.transform, 77f, 59f);
			arrow.app_main = app;
			arrow.stage_group = group;
		}
		// go and title use the same script and size; only the object name differs between them.
		Button<UISelectBtn>("go", panel.transform, 388f, 70f).app_main = app;
		Button<UISelectBtn>("title", panel.transform, 388f, 70f).app_main = app;
		return panel;
	}

	/// <summary>The scores scene, which holds the three tutorial slides; a touch on "tutorial" pages them.</summary>
	static UIPanel Tutorial(ApplicationMainManager app, Transform root) {
		UIPanel panel = Part<UIPanel>("Scores", root);
		ScoresManager scores = panel.gameObject.AddComponent<ScoresManager>();
		scores.app_main = app;
		UISprite bg = Sprite("bg", panel.transform);
		// The touch area sits under bg rather than on the panel and covers the full 640 by 960.
		// socre is given the ScoresManager.
		UITutorialBtn touch = Part<UITutorialBtn>("tutorial", bg.transform);
		Collider(touch.gameObject, 640f, 960f);
		touch.app_main = app;
		touch.socre = scores;
		Sprite("tutorial_1", panel.transform);
		Sprite("tutorial_2", panel.transform);
		Sprite("tutorial_3", panel.transform);
		return panel;
	}

	static UIPanel Game(ApplicationMainManager app, Transform root) {
		UIPanel panel = Part<UIPanel>("Game", root);
		// The game UI starts before the GameManager, whose Start builds stage 0 through it.
		GameUIManager ui = Part<GameUIManager>("GameUI", panel.transform);
		// The left and right buttons are only created here. Their scripts, colliders and sprites
		// are finished further down, once player and game exist.
		UIGameBtnLR left = Part<UIGameBtnLR>("left", ui.transform);
		UIGameBtnLR right = Part<UIGameBtnLR>("right", ui.transform);
		PlayerLife life = Part<PlayerLife>("life", ui.transform);
		for (int i = 1; i <= 3; i++) {
			Sprite("life_" + i, life.transform);
		}
		Label("heder_score", ui.transform);
		UIGamePause pause_btn = Part<UIGamePause>("pause", ui.transform);
		// The pause button uses a plain UIButton and the sprite b_pause_1, not Button, which would
		// add UIImageButton and name the sprite after the object.
		pause_btn.gameObject.AddComponent<UIButton>();
		Collider(pause_btn.gameObject, 80f, 80f);
		pause_btn.gameObject.AddComponent<UISprite>().spriteName = "b_pause_1";

		GameManager game = Part<GameManager>("GameManager", panel.transform);
		Transform gt = game.transform;
		// PlayerObj writes "[Nm]" into the first label under the GameManager.
		Label("distance", gt);
		MapManager map = Part<MapManager>("Map", gt);
		// The map is a grid of Define.MAP_LINE_MAX lines, each with Define.MAP_LANE_MAX chips.
		// chip_index is the chip's position j within its line.
		for (int i = 0; i < Define.MAP_LINE_MAX; i++) {
			MapLine line = Part<MapLine>("line_" + i, map.transform);
			for (int j = 0; j < Define.MAP_LANE_MAX; j++) {
				MapChip chip = Part<MapChip>("chip_" + j, line.transform);
				chip.chip_index = j;
				chip.gameObject.AddComponent<UISprite>();
			}
		}
		UIPanel events = Part<UIPanel>("Events", gt);
		// There are four event objects, each with a sprite of its own name and a link to the game.
		foreach (string name in new string[]{"tent", "keep_out", "treasure", "sword"}) {
			EventObj ev = Part<EventObj>(name, events.transform);
			ev.game = game;
			ev.gameObject.AddComponent<UISprite>().spriteName = name;
		}
		UIPanel objects = Part<UIPanel>("Objects", gt);
		// The enemy manager's UIPanel is added later and handed to the map as enemy_panel.
		EnemyManager enemies = Part<EnemyManager>("Enemies", gt);
		PlayerObj player = Part<PlayerObj>("Player", gt);
		player.gameObject.AddComponent<UISprite>();
		// combo is a child node holding the count label and a fixed COMBO label. score is a
		// separate label on the player.
		player.combo = Node("combo", player.transform);
		Label("combo_num", player.combo.transform);
		Label("combo_text", player.combo.transform).text = "COMBO";
		player.score = Label("score", player.transform);
		Telop telop = Part<Telop>("Telop", gt);
		Label("telop_label", telop.transform);
		EffectManager effects = Part<EffectManager>("Effects", gt);
		// cock is a plain sprite under the GameManager and is handed to game.cock at the end.
		UISprite cock = Sprite("cock", gt);
		StartManager start = Part<StartManager>("Start", gt);
		// The start screen's background has a full-screen collider.
		Collider(Sprite("start_bg", start.transform).gameObject, 640f, 960f);
		PauseManager pause = Part<PauseManager>("Pause", gt);
		Sprite("pause_bg", pause.transform);
		// All seven pause-screen buttons use UIGameBtnPauseMode with the same 200 by 80 size.
		foreach (string name in new string[]{"close", "giveup_yes", "giveup_no", "btn_sound_on_1", "btn_sound_on_2", "btn_sound_off_1", "btn_sound_off_2"}) {
			UIGameBtnPauseMode btn = Button<UIGameBtnPauseMode>(name, pause.transform, 200f, 80f);
			btn.app_main = app;
			btn.game = game;
		}
		// The result screen is built before the wiring below, so game.resulet_mgr can take it.
		ResultManager result = Result(app, game, gt);

		// btn_name is copied from the object name, so the two buttons are told apart as left and
		// right. Each gets a 320 by 700 collider, and its sprite is kept as button_image.
		foreach (UIGameBtnLR btn in new UIGameBtnLR[]{left, right}) {
			btn.btn_name = btn.name;
			btn.player = player;
			btn.game = game;
			btn.gameObject.AddComponent<UIButton>();
			Collider(btn.gameObject, 320f, 700f);
			btn.button_image = btn.gameObject.AddComponent<UISprite>();
		}
		// References are set only after every object exists, because several point both ways, such
		// as map and player, or game and its managers.
		ui.game = game;
		life.game = game;
		pause_btn.game = game;
		map.player = player;
		map.game = game;
		map.enemy_panel = enemies.gameObject.AddComponent<UIPanel>();
		player.game = game;
		player.map = map;
		telop.game = game;
		effects.game = game;
		// Effects and the item, obstacle and enemy slots below all get prefabs made by Prefab,
		// outside the Game panel's hierarchy.
		effects.effect = Prefab<EffectChip>("effect");
		start.game = game;
		pause.game = game;

		game.app_main = app;
		game.map_mgr = map;
		game.enemy_mgr = enemies;
		game.object_panel = objects;
		game.event_panel = events;
		game.telop = telop;
		game.player = player;
		game.resulet_mgr = result;
		game.start_mgr = start;
		game.pause_mgr = pause;
		game.effect_mgr = effects;
		game.game_ui = ui;
		game.item = Prefab<ItemChip>("item");
		game.obstacle = Prefab<ObstacleChip>("obstacle");
		game.enemy = Prefab<EnemyObj>("enemy");
		game.cock = cock;
		return panel;
	}

	/// <summary>A prefab: kept out of the scene, copied by Instantiate.</summary>
	static T Prefab<T>(string name) where T : MonoBehaviour, new() {
		GameObject go = new GameObject(name);
		T script = go.AddComponent<T>();
		// Every prefab also carries a UISprite with no sprite name set.
		go.AddComponent<UISprite>();
		return script;
	}

	static ResultManager Result(ApplicationMainManager app, GameManager game, Transform parent) {
		ResultManager result = Part<ResultManager>("Result", parent);
		result.game = game;
		UISprite bg = Sprite("result_bg", result.transform);
		Collider(bg.gameObject, 640f, 960f);
		// UIResultBgClick sits on the result background, which has a full-screen collider.
		UIResultBgClick click = bg.gameObject.AddComponent<UIResultBgClick>();
		click.app_main = app;
		click.result = result;
		Label("Mileage", result.transform);
		Label("Combo", result.transform);
		Label("Score", result.transform);
		// finish holds its image and six effect sprites; gameover holds its image and the
		// character sprite.
		Transform finish = Part<ResultFinishObj>("finish", result.transform).transform;
		Sprite("finish_image", finish);
		for (int i = 1; i <= 6; i++) {
			Sprite("effect_finish_" + i, finish);
		}
		Transform gameover = Part<ResultGameoverObj>("gameover", result.transform).transform;
		Sprite("gameover_image", gameover);
		Sprite("gameover_chara", gameover);
		UIResultTouch touch = Part<UIResultTouch>("touch", result.transform);
		// The touch area is 640 by 300 and holds the retry prompt and the yes, no and upload
		// buttons. All of them point at the app and the ResultManager.
		Collider(touch.gameObject, 640f, 300f);
		touch.app_main = app;
		touch.result = result;
		Label("touch_label", touch.transform).text = "TOUCH";
		Sprite("bg", touch.transform);
		Sprite("retry_img", touch.transform);
		foreach (string name in new string[]{"yes", "no"}) {
			UIResultYesNo yesno = Button<UIResultYesNo>(name, touch.transform, 200f, 80f);
			yesno.app_main = app;
			yesno.result = result;
		}
		UIResultUpload upload = Button<UIResultUpload>("upload", touch.transform, 200f, 80f);
		upload.app_main = app;
		upload.result = result;
		return result;
	}
}
