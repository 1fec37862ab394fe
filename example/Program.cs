// The host's part, as Unity's player would do it: builds each level's objects as the scenes would (sounds are
// blank clips with a name and a length, no art), opens level 0 and plays the commands typed on standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Host {
	/// <summary>
	/// Runs one command per input line until input ends or a script's Application.Quit sets
	/// Engine.quit; no frames pass between commands except the ones a command runs itself.
	/// </summary>
	public static void Main() {
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
	}

	public static void Start() {
		// The array's order gives the level numbers that Load, the load command and the scripts'
		// LoadLevel use, from Intro as 0 to Physics as 5.
		Engine.levels = new Action[] { Intro, Crawl, Dig, Shred, End, Physics };
		// Building level 0 calls each script's Awake at once, but its Start waits for the first
		// frame that a later command runs.
		Engine.Load(0, true);
	}

	public static void Run(string line) {
		// Runs of spaces are dropped. An empty line reaches the default case as an unknown
		// command, and a missing word throws an index error that the catch prints.
		var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (a.FirstOrDefault()) {
				case "wait":
					// Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames and
					// "wait 0.01" runs 1, since 0.6 rounds up.
					for (int i = (int)Math.Round(float.Parse(a[1], CultureInfo.InvariantCulture) * 60); i > 0 && !Engine.quit; i--) Engine.Frame();
					break;
				// The press falls through into move, so the button goes down in the same frame
				// that the mouse reaches the point. Frame clears down and up at its end, so each
				// lasts one frame.
				case "down": Input.down = true; goto case "move";
				// The mouse stays where the last move or down put it.
				case "up": Input.up = true; Engine.Frame(); break;
				case "move":
					Input.mousePosition = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
					Engine.Frame();
					break;
				// The name is compared as typed by GetButtonDown and GetKeyDown, and holds for
				// that one frame.
				case "key": Input.pressed = a[1]; Engine.Frame(); break;
				// The optional fourth word reaches the receiver as a string, or null when absent;
				// the call runs at once, outside any frame.
				case "send": Find(a[1]).SendMessage(a[2], a.ElementAtOrDefault(3)); break;
				// Unlike a script's LoadLevel, this load is fresh, so objects kept by
				// DontDestroyOnLoad go too.
				case "load": Engine.Load(int.Parse(a[1]), true); break;
				// The rest of the line is rejoined with single spaces, so a name with spaces
				// matches only if it has one space between its words.
				case "print": Print(Find(string.Join(" ", a.Skip(1)))); break;
				default: throw new Exception("unknown command '" + line + "'");
			}
		} catch (Exception e) {
			// Scripts run through reflection, which wraps their exceptions, so the inner one
			// carries the script's own message.
			Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
		}
	}

	/// <summary>
	/// Unlike GameObject.Find, this also reaches inactive objects. With duplicate names the one
	/// built first wins.
	/// </summary>
	static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name) ?? throw new Exception("no object " + name);

	static void Print(GameObject g) {
		// Values are world ones with parents' added, printed to two decimals, as in "Worm active
		// at (-30.00, 4.00, 0.00) angles (0.00, 0.00, 0.00)".
		Console.WriteLine(g.name + (g.activeSelf ? " active" : " inactive") + " at " + g.transform.position + " angles " + g.transform.eulerAngles);
		var flags = BindingFlags.Public | BindingFlags.Instance;
		foreach (var c in g.components.Where(c => !(c is Transform))) {
			// The enabled field is listed, but not the inherited name field, nor gameObject or
			// transform, which Component itself declares.
			var members = c.GetType().GetFields(flags).Where(f => f.Name != "name").Select(f => (f.Name, value: f.GetValue(c)))
				.Concat(c.GetType().GetProperties(flags).Where(p => p.DeclaringType != typeof(Component)).Select(p => (p.Name, value: p.GetValue(c))));
			Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", members.Select(m => m.Name + "=" + Show(m.value))));
		}
	}

	/// <summary>
	/// A component prints as its object's name, and a list prints each item the same way, as in
	/// "[Carrot1, Carrot2, BossCarrot]"; null prints as an empty string.
	/// </summary>
	static string Show(object v) => v is Component c ? c.gameObject.name : v is UnityEngine.Object o ? o.name
		: v is IEnumerable e && !(v is string) ? "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]" : v + "";

	static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0) {
		var g = new GameObject(name);
		// Because the object is parented before it is placed, x and y are local: at x 1 under an
		// object at (-30, 4), it stands at (-29, 4).
		g.transform.SetParent(parent?.transform, false);
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component, new() => New(name, parent, x, y).AddComponent<T>();
	static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

	// levels 0 to 4: the camera with its effects, the menu, and a game master with its ambience
	static GameObject Scene() {
		// Scene hands back the camera so that each level can place it or add its own scripts to
		// it.
		var cam = New("Main Camera");
		cam.AddComponent<Camera>();
		var fx = cam.AddComponent<FX>();
		fx.noise = cam.AddComponent<NoiseAndGrain>();
		fx.vignette = cam.AddComponent<VignetteAndChromaticAberration>();
		var menu = Add<Menu>("UI");
		menu.menuParent = New("MenuPanel", menu.gameObject);
		menu.credits = New("Credits", menu.gameObject);
		// While hidden, Credits is skipped by GameObject.Find, but the print command still reaches
		// it.
		menu.credits.SetActive(false);
		menu.playButton = Add<Button>("Play", menu.menuParent);
		menu.playText = menu.playButton.gameObject.AddComponent<Text>();
		menu.playText.text = "Play";
		menu.creditsButton = Add<Button>("CreditsButton", menu.menuParent);
		menu.quitButton = Add<Button>("Quit", menu.menuParent);
		menu.fxCheck = Add<Image>("EffectsCheck", menu.menuParent);
		menu.titleText = Add<Text>("Title", menu.gameObject);
		menu.ScreenFade = Add<Image>("ScreenFade", menu.gameObject);
		var master = Add<GameMaster>("GameMaster");
		master.ambience = master.gameObject.AddComponent<AudioSource>();
		master.ambience.clip = Clip("ambience");
		return cam;
	}

	static void Intro() {
		var pan = Scene().AddComponent<Pan>();
		pan.amount = new Vector3(0, -2, 0);
		pan.time = 20;
		var intro = Add<IntroScene>("Intro");
		// GameObject.Find sees only active objects, so this relies on the UI that Scene just built
		// still being active.
		intro.ExtraFader = Add<Image>("Fader", GameObject.Find("UI"));
		intro.sound1 = Clip("intro 1", 2);
		intro.sound2 = Clip("intro 2", 2);
		Add<WiggleLoop>("Wiggler");
	}

	static void Crawl() {
		var cam = Scene();
		cam.transform.position = new Vector3(-30, 5, -10);
		var worm = Add<WormInput>("Worm", null, -30, 4);
		worm.wormBody = New("WormBody", worm.gameObject);
		// The head stands at world x -31, and BodyHinge, one to the right of WormBody, stands at x
		// -29, both at y 4.
		worm.wormHead = New("WormHead", worm.gameObject, -1);
		worm.chubbyWormBounds = new Rect { width = .6f, height = .6f };
		Add<Collider>("BodyHinge", worm.wormBody, 1);
		worm.diggingEffect = Add<ParticleSystem>("DiggingEffect", worm.gameObject);
		worm.bloodEffect = Add<ParticleSystem>("BloodEffect", worm.gameObject);
		worm.shovelDownSound = Clip("shovel down");
		worm.shovelUpSound = Clip("shovel up");
		worm.wormKillSound = Clip("worm kill");
		// The shovel starts 4 right of and 10 above the worm, and its collider is twice the
		// default height.
		worm.shovel = Add<AttackShovel>("Shovel", null, -26, 14);
		worm.shovel.gameObject.AddComponent<Collider>().size = new Vector3(1, 2, 1);
		for (int i = 1; i <= 3; i++) {
			// The carrots line up on the worm's row, to its left, at x -33, -36 and -39.
			var carrot = Add<EatCarrot>("Carrot" + i, null, -30 - 3 * i, 4);
			carrot.eatenPart = New("EatenPart", carrot.gameObject).transform;
			carrot.eatEffect = carrot.gameObject.AddComponent<ParticleSystem>();
		}
		cam.AddComponent<CameraFollow>().target = worm.transform;
		Add<GuiInfo>("Info", GameObject.Find("UI"));
	}

	static void Dig() {
		var cam = Scene();
		cam.transform.position = new Vector3(0, 8, -10);
		var rig = New("ShovelRig");
		// The rig stays at the origin, so these local positions are world ones: the shovel and
		// ShovelStart at (-3, 8), ShovelPath at (3, 8).
		var game = Add<ShovelGame>("Shovel", rig, -3, 8);
		game.gameObject.AddComponent<Collider>();
		game.shovel = game.gameObject;
		game.ShovelStart = New("ShovelStart", rig, -3, 8).transform;
		game.ShovelPath = New("ShovelPath", rig, 3, 8).transform;
		game.CameraObject = cam;
		game.shovelSpeed = 2;
		game.shovelDownSound = Clip("shovel down");
		game.shovelUpSound = Clip("shovel up");
		game.carrots = new List<DigCarrot>();
		for (int i = 0; i < 2; i++) {
			// The sites stand at x 0 and 10, y 5. Each has its own collider, and so does its
			// DigPoint child at the same spot.
			var site = Add<DigCarrot>("DigSite" + (i + 1), null, 10 * i, 5);
			site.gameObject.AddComponent<Collider>();
			site.carrot = New("Carrot", site.gameObject);
			site.dirtMound = New("DirtMound", site.gameObject);
			site.digPoint = New("DigPoint", site.gameObject);
			site.digPoint.AddComponent<Collider>();
			site.dirtEffect = site.gameObject.AddComponent<ParticleSystem>();
			game.carrots.Add(site);
		}
	}

	static void Shred() {
		Scene();
		var shredder = Add<CarrotShredder>("Shredder");
		shredder.carrotParent = New("CarrotParent", null, 0, 1);
		shredder.carrotPile = New("CarrotPile");
		shredder.particles = shredder.gameObject.AddComponent<ParticleSystem>();
		shredder.shredAudio = shredder.gameObject.AddComponent<AudioSource>();
		shredder.carrots = new List<GameObject>();
		foreach (var name in new[] { "Carrot1", "Carrot2", "BossCarrot" }) shredder.carrots.Add(Add<SkinnedMeshRenderer>(name).gameObject);
		// With worldPositionStays false, Carrot1 keeps its zero local position and so moves to
		// CarrotParent's (0, 1), while the other two stay at the origin.
		shredder.carrots[0].transform.SetParent(shredder.carrotParent.transform, false);
		var boss = shredder.carrots[2].AddComponent<BossCarrot>();
		boss.screen = new[] { Add<Renderer>("Screen").gameObject };
		boss.thingsToHide = new[] { New("Farmer") };
		boss.bloodEffect = Add<ParticleSystem>("BossBlood");
		boss.wormScream = Add<AudioSource>("WormScream");
		boss.wormScream.clip = Clip("worm scream");
		boss.bloodSplash = Add<AudioSource>("BloodSplash");
		boss.bloodSplash.clip = Clip("blood splash");
		Add<Shake>("Shaker");
	}

	static void End() {
		Scene();
		var outro = Add<Outro>("Outro");
		outro.endText = Add<Text>("EndText", GameObject.Find("UI"));
		outro.ExtraFader = Add<Image>("Fader", GameObject.Find("UI"));
		outro.sound1 = Clip("outro");
	}

	// level 5, the worm test: the body and its tail, both thrown up by Space; the tail's hinge
	static void Physics() {
		// This level calls no Scene, so it has no camera, menu or GameMaster. Body at the origin
		// and Tail at x -1 both carry a Rigidbody2D, so the engine's gravity pulls them every
		// frame.
		Add<BasicInput>("Input");
		Add<Rigidbody2D>("Body").gameObject.AddComponent<WormTest>();
		var tail = Add<Rigidbody2D>("Tail", null, -1).gameObject;
		tail.AddComponent<HingeJoint2D>();
		tail.AddComponent<WormEnd>();
		tail.AddComponent<WormTest>();
	}
}
