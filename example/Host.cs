// Plays the engine's part for the game's scripts: builds each scene from the project's classes, with
// their fields set as the editor's scenes would hold them, and turns commands into frames, touches,
// contacts and button clicks. Art and sound are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start must run before Run, since Engine.Start makes the object lists; Engine keeps Build and
/// calls it again for each scene that Application.LoadLevel names.
/// </summary>
public static class Host {
	public static void Start () {
		// The loading scene is built at once, but its scripts get Awake, Start and Update only
		// from the first frame.
		Engine.Start(Build, "LoadingScene");
	}

	// Runs one command, then one frame of 1/60 s, but for "frames N" (N frames) and "show" (none).
	public static void Run (string line) {
		// A missing argument makes words[1] throw IndexOutOfRangeException, and a word that is no
		// number makes int.Parse throw FormatException; neither is caught here.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		int frames = 1;
		switch (words[0]) {
		case "frames": frames = int.Parse(words[1]); break;
		// Touch marks down only on a change from released, and Frame clears down and up at its
		// end, so GetMouseButtonDown holds in just this command's frame.
		case "press": Engine.Touch(true); break;
		case "release": Engine.Touch(false); break;
		case "escape": Engine.Key(KeyCode.Escape); break;
		case "hit": Contact(words[1], "OnCollisionEnter2D"); break;
		case "leave": Contact(words[1], "OnCollisionExit2D"); break;
		case "enter": Contact(words[1], "OnTriggerEnter2D"); break;
		// Home.Name splits into the type Home and the method Name, and a third word becomes the
		// value, else null; with no dot, Click reads past the end of target once the component is
		// found.
		case "click": Click(words[1].Split('.'), words.Length > 2 ? int.Parse(words[2]) : null); break;
		case "toggle":
			Toggle toggle = Find(words[1])?.GetComponent<Toggle>();
			// Only the field flips; no script method is called when it changes.
			if (toggle != null) toggle.isOn = !toggle.isOn;
			break;
		case "show":
			// Prints each active root with its active children, two spaces deeper a level; runs no
			// frame.
			foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null)) Show(g.transform, "");
			return;
		default:
			Console.WriteLine("unknown command: " + line);
			return;
		}
		// Stops early once a frame sets Engine.quit, as Application.Quit does.
		for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
	}

	static GameObject Find (string name) {
		// GameObject.Find sees only objects active in the hierarchy, so inactive ones print as
		// missing.
		GameObject g = GameObject.Find(name);
		if (g == null) Console.WriteLine("no active " + name);
		return g;
	}

	// What the physics engine reports when the player meets that object; nothing once a collider is off or gone.
	static void Contact (string name, string message) {
		GameObject player = Find("Player"), other = Find(name);
		// The player needs a collider of its own and the other's collider must be enabled, or
		// nothing is sent.
		if (player == null || other == null || player.collider2D == null || !other.collider2D.enabled) return;
		// Trigger handlers get the other's Collider2D, collision handlers a Collision2D naming the
		// other object; every script on Player receives it.
		player.SendMessage(message, message == "OnTriggerEnter2D" ? other.collider2D : new Collision2D { gameObject = other });
	}

	// A UI button: the public method of the scene's component of that type.
	static void Click (string[] target, int? value) {
		// The type is found by full name in the game's assembly; FindObjectOfType then returns the
		// first match on an active object.
		Type type = typeof(Home).Assembly.GetType(target[0]);
		Component c = type == null ? null : (Component)UnityEngine.Object.FindObjectOfType(type);
		if (c == null) Console.WriteLine("no " + target[0]);
		else c.gameObject.SendMessage(target[1], value);
	}

	static void Show (Transform t, string indent) {
		if (!t.gameObject.activeSelf) return;
		Text text = t.GetComponent<Text>();
		Console.WriteLine(indent + t.gameObject.name + (text == null ? "" : ": " + text.text));
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
	}

	static GameObject Make (string name, Transform parent = null, bool active = true, bool ui = false) {
		GameObject g = new GameObject(name);
		// The RectTransform goes in before SetParent, so it, not the Transform it replaces, is the
		// one placed under the parent.
		if (ui) g.AddComponent<RectTransform>();
		g.transform.SetParent(parent, false);
		// An inactive object stays in Engine.objects, but its scripts get no Awake until it is
		// active in the hierarchy.
		g.SetActive(active);
		return g;
	}

	static T Add<T> (string name, Transform parent = null) where T : Component, new() {
		return Make(name, parent).AddComponent<T>();
	}

	static AudioClip Clip (string name) {
		return new AudioClip { name = name };
	}

	static void Build (string scene) {
		if (scene == "LoadingScene") Add<LoadingController>("LoadingController");
		else if (scene == "HomeScene") HomeScene();
		else if (scene == "GameScene") GameScene();
	}

	static void HomeScene () {
		Home home = Add<Home>("Home");
		home.FullScreen = Make("FullScreen", null, false);
		Add<Image>("Promotion", home.FullScreen.transform);
		home.MoreApp = Make("MoreApp", null, false);
		// Built in the scene, then made a prefab, so only MoreApp's copies take part; Engine.Copy
		// points each copy's Star, Title, Description and image at its own children.
		GameObject item = Make("Item");
		Item shown = item.AddComponent<Item>();
		shown.Star = Make("Star", item.transform, true, true);
		Make("Loading", item.transform);
		shown.Title = Add<Text>("Title", item.transform);
		shown.Description = Add<Text>("Description", item.transform);
		shown.image = Add<Image>("Thumbnail", item.transform);
		Engine.Prefab(item);
		home.MoreApp.AddComponent<MoreApp>().itemPrefab = item;

		Level level = Add<Level>("Level");
		level.bgm = Clip("HomeMusic");
		level.Levels = new GameObject[GameplayController.CURRENT_MAX_LEVEL];
		for (int i = 0; i < level.Levels.Length; i++) {
			level.Levels[i] = Make("Level" + (i + 1));
			Make("Open", level.Levels[i].transform, false);
			Make("Locked", level.Levels[i].transform);
		}
		Add<Button>("Button");
		Make("Cloud", null, true, true).AddComponent<CouldMove>().speed = 40;
	}

	static void GameScene () {
		GameplayController game = Add<GameplayController>("GameplayController");
		GameObject map = Make("Map");
		MapController mapController = map.AddComponent<MapController>();
		mapController.mapTransform = Make("Tiles", map.transform).transform;
		mapController.mapEndX = -100;
		mapController.playerStartY = 1;
		mapController.mapMovingRateX = -3;
		// Children keep this order, so GetChild(4) below is VerticalGate, 7 is TheKey and 8 is
		// Goal; reordering the list moves the gate, its key and the animation.
		foreach (string part in new[] { "StandableSurface", "TopSurface", "Non-StandableSurface", "HorizontaleGate", "VerticalGate", "DoubleJump", "InfiniteJump", "TheKey", "Goal" })
			Add<Collider2D>(part, mapController.mapTransform);
		GameObject gate = mapController.mapTransform.GetChild(4).gameObject;
		gate.AddComponent<MovingQueue>();
		mapController.mapTransform.GetChild(7).gameObject.AddComponent<GateController>().linkedGate = gate;
		mapController.mapTransform.GetChild(8).gameObject.AddComponent<Animation>();
		ParallaxMoving layer = Add<ParallaxMoving>("Hills", map.transform);
		layer.MoveVelocity = -0.02f;
		mapController.parallaxes = new[] { layer };
		Engine.Prefab(map);
		game.mapPrefabs = Enumerable.Repeat(map, GameplayController.CURRENT_MAX_LEVEL).ToArray();
		game.mapAttachmentPoint = Make("MapAttachmentPoint").transform;

		CharacterControl player = Add<CharacterControl>("Player");
		// Not kinematic, so Engine.Frame pulls the player down every frame.
		player.gameObject.AddComponent<Rigidbody2D>().fixedAngle = true;
		// The body collider sits on Player itself, where Contact's player.collider2D finds it; the
		// head one is on a child.
		player.BodyCollider = player.gameObject.AddComponent<Collider2D>();
		player.HeadCollider = Add<Collider2D>("Head", player.transform);
		player.gameObject.AddComponent<Animator>();
		player.InitialForce = 6;
		player.ForceAddEachFrame = 0.3f;
		player.JumpHeightLimit = 2;
		player.sfxJump = Clip("Jump");
		player.sfxItem = Clip("Item");
		game.thePlayer = player;

		game.GameEndMenu = Make("GameEndMenu", null, false);
		game.gameInfo = game.GameEndMenu.AddComponent<GameInfoDisplay>();
		game.gameInfo.Txt_Percentage = Add<Text>("Percentage", game.GameEndMenu.transform);
		game.gameInfo.Txt_AttempNum = Add<Text>("Attempt", game.GameEndMenu.transform);
		game.gameInfo.Txt_JumpCount = Add<Text>("Jumps", game.GameEndMenu.transform);
		game.BTN_Restart = Make("Restart", game.GameEndMenu.transform, false);
		game.BTN_Next = Make("Next", game.GameEndMenu.transform, false);
		game.ShowRateMenu = Make("RatePrompt", null, false);
		game.InviteFBMenu = Make("InvitePrompt", null, false);
		game.InviteMessage = Add<Text>("Message", game.InviteFBMenu.transform);
		game.NotShowAgainToggle = Add<Toggle>("DontShowAgain", game.InviteFBMenu.transform);
		game.InviteFBWindow = Make("InviteWindow", null, false);
		game.GameBGMs = new[] { Clip("GameMusic") };
		game.sfxWin = Clip("Win");
		game.sfxLose = Clip("Lose");

		FacebookHandler facebook = Add<FacebookHandler>("FacebookHandler");
		facebook.currrentDebugText = Add<Text>("DebugText", facebook.transform);
		facebook.ShareImages = new[] { new Texture2D(1, 1) { name = "ShareImage" } };
		Add<SocialHandler>("SocialHandler");
	}
}
