// The host's part: builds the scenes that the scripts expect (blank placeholders for art) and runs them on typed input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Last text printed for each label, so that Print writes only changes; Start clears it so a
	/// new run prints everything again.
	/// </summary>
	static readonly Dictionary<string, string> shown = new();

	static void Main()
	{
		Start();
		// Runs until standard input ends.
		for (string line; (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void Start()
	{
		shown.Clear();
		// The flag is static and outlives an earlier run, so each start resets it.
		PauseMenu.isOn = false;
		// Engine.Start calls Build with "Match", so the first frame finds the whole match scene in
		// place.
		Engine.Start(Build, "Match");
	}

	// One line of input: "[N] names held for N frames", or "Component.Method words" as a button wired in the scene.
	public static void Run(string line)
	{
		// An empty line gives no words and runs one frame with nothing held.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		// A dotted first word acts as a button. For "UserAccountManager.LogIn alice secret", the
		// first live component of that type gets LogIn("alice", "secret"), each word converted to
		// its parameter's type.
		if (words.Length > 0 && words[0].Contains('.'))
		{
			string[] name = words[0].Split('.');
			// Only active objects are searched, and First throws if none has a component of that
			// type name.
			Component target = Engine.Live().SelectMany(g => g.comps).First(c => c.GetType().Name == name[0]);
			var method = target.GetType().GetMethod(name[1]);
			// Extra words are ignored, and too few throw IndexOutOfRangeException.
			method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray());
			// A button press is then followed by one frame with nothing held.
			words = [];
		}
		else if (words.Length > 0 && int.TryParse(words[0], out int n)) (frames, words) = (n, words[1..]);
		// "3 Fire1" holds Fire1 through three frames. Only the first of them sees it newly
		// pressed, since the next frames have it held before too.
		for (int i = 0; i < frames; i++) Engine.Frame(words);
		// Printing happens once, after all frames, so states in between are not shown.
		Print("Scene", Engine.scene);
		GameObject hud = Find("PlayerUI(Clone)"), cam = Find("Player1", "Camera");
		// Covers each child of the HUD and of Player1's camera, inactive ones too, then the camera
		// and Stats. A missing HUD is skipped, and a missing Stats gives null, which Print drops.
		foreach (GameObject g in new[] { hud, cam }.Where(g => g != null).SelectMany(g => g.transform.children.Select(c => c.gameObject)).Append(cam).Append(Find("Stats")))
			Print(g?.name, Show(g));
		// Instantiate without a parent makes clones roots, so hit effects are counted among the
		// roots.
		Print("HitEffects", Engine.roots.Count(g => g.name == "HitEffect(Clone)").ToString());
	}

	static void Print(string label, string now)
	{
		// Null means the object is absent, so nothing is printed. A null label is never reached,
		// because the check on now comes first.
		if (now == null || shown.TryGetValue(label, out string before) && before == now) return;
		Console.WriteLine(label + ": " + now);
		shown[label] = now;
	}

	public static GameObject Find(params string[] path)
	{
		IEnumerable<Transform> level = Engine.roots.Select(g => g.transform);
		// Each name but the last narrows to children of matching transforms. Find("Player1",
		// "Camera") looks among Player1's children for "Camera". Inactive objects count, and no
		// match gives null.
		foreach (string name in path[..^1]) level = level.Where(t => t.name == name).SelectMany(t => t.children);
		return level.FirstOrDefault(t => t.name == path[^1])?.gameObject;
	}

	// An object as the screen shows it: a camera's field of view, a bar's fill, or its texts and its children's (or names), a row each.
	static string Show(GameObject g)
	{
		// Missing gives null; inactive itself or through a parent gives "hidden".
		if (g == null || !g.activeInHierarchy) return g == null ? null : "hidden";
		if (g.GetComponent<Camera>() is Camera cam) return cam.fieldOfView.ToString();
		// Gives the y scale with up to two decimals, such as 0.7 or 0.53.
		if (g.GetComponent<RectTransform>() is RectTransform bar) return bar.localScale.y.ToString("0.##");
		// A child without Text shows its name, as "Rifle(Clone)" under WeaponHolder does;
		// otherwise its texts make the row.
		var rows = g.transform.children.Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<Text>() == null ? c.name : Texts(c.gameObject));
		// The object's own texts come first and blank rows are dropped. If nothing is left, an
		// active object still reads "shown".
		return string.Join(" | ", rows.Prepend(Texts(g)).Where(t => !string.IsNullOrWhiteSpace(t)).DefaultIfEmpty("shown"));
	}

	/// <summary>
	/// Texts on one object are joined with spaces, as with Stats' two texts reading "3 Kills 1
	/// Deaths".
	/// </summary>
	static string Texts(GameObject g) => string.Join(" ", g.comps.OfType<Text>().Select(t => t.text));

	/// <summary>
	/// Engine.Load calls this with each scene name. Lobby gets only Stats, Match gets the full
	/// scene, and any other scene stays empty.
	/// </summary>
	static void Build(string scene)
	{
		if (scene == "Lobby")
		{
			var stats = new GameObject("Stats").AddComponent<PlayerStats>();
			stats.killCount = stats.gameObject.AddComponent<Text>();
			stats.deathCount = stats.gameObject.AddComponent<Text>();
		}
		if (scene != "Match") return;
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("UserAccountManager").AddComponent<UserAccountManager>();

		// Engine.Live skips inactive roots, so nothing under here wakes or updates. Its active
		// children still clone as live roots.
		var prefabs = new GameObject("Prefabs"); // outside the running scene, as prefabs are
		prefabs.SetActive(false);
		GameObject hitEffect = Child(prefabs, "HitEffect"), row = Child(prefabs, "Row"), feedItem = Child(prefabs, "KillfeedItem");
		Wire(row.AddComponent<PlayerScoreboardItem>(), "usernameText", row.AddComponent<Text>(), "killsText", row.AddComponent<Text>(), "deathsText", row.AddComponent<Text>());
		Wire(feedItem.AddComponent<killfeedItem>(), "killfeedtext", feedItem.AddComponent<Text>());
		// Pause menu, scoreboard and scope start inactive, so Show reports them "hidden" until
		// opened.
		GameObject ui = Child(prefabs, "PlayerUI"), pauseMenu = Child(ui, "PauseMenu", false), scoreboard = Child(ui, "Scoreboard", false);
		// Rows go under the Scoreboard's own transform.
		Wire(scoreboard.AddComponent<Scoreboard>(), "playerListItem", row, "playerList", scoreboard.transform);
		Wire(Child(ui, "Killfeed").AddComponent<Killfeed>(), "killfeedItemPrefab", feedItem);
		Wire(ui.AddComponent<PlayerUI>(), "ThrusterFuelChanges", Child(ui, "Fuel").AddComponent<RectTransform>(),
			"HealthbarChanges", Child(ui, "Health").AddComponent<RectTransform>(), "Ammotext", Child(ui, "Ammo").AddComponent<Text>(),
			"pauseMenu", pauseMenu, "scopedUI", Child(ui, "Scope", false), "scoreboard", scoreboard);

		// Each entry is name, damage, fire rate, magazine size and reload time, in the order
		// weapons are equipped.
		var weapons = new[] { ("Pistol", 25, 0f, 10, 1f), ("Rifle", 10, 10f, 30, 2f), ("L96_Sniper_Rifle", 100, 0f, 5, 3f), ("Shotgun", 50, 0f, 6, 2f), ("SMG", 8, 15f, 40, 1.5f) }
			.Select(w =>
			{
				GameObject graphics = Child(prefabs, w.Item1);
				var parts = graphics.AddComponent<WeaponGraphics>();
				parts.MuzzleFlash = Child(graphics, "MuzzleFlash").AddComponent<ParticleSystem>();
				parts.HitEffectPrefab = hitEffect;
				if (w.Item1 == "L96_Sniper_Rifle") graphics.AddComponent<Animator>();
				return (w, graphics);
			}).ToArray();
		// A function rather than one array: each player gets its own PlayerWeapon objects with
		// their own bullet counts, while the graphics prefabs are shared.
		PlayerWeapon[] Weapons() => weapons.Select(x => new PlayerWeapon { weaponname = x.w.Item1, damage = x.w.Item2, fireRate = x.w.Item3,
			max_Bullets = x.w.Item4, current_Bullets = x.w.Item4, reloadTime = x.w.Item5, weaponGraphics = x.graphics }).ToArray();

		for (int i = 1; i <= 4; i++) // each from the one player prefab; Player1 is this host's, the others in a line in front of its camera
		{
			GameObject me = new("Player" + i) { tag = "Player" }, cam = Child(me, "Camera"), weaponCamera = Child(cam, "WeaponCamera");
			// Only Player1 has isLocalPlayer true, so only it instantiates the HUD.
			if (i == 1) Engine.localPlayer = me;
			// Player2 to Player4 stand at z 6, 9 and 12. From the camera at the origin facing
			// (0,0,1), Player2's sphere is met first at 5.5, and Player1's own collider holds the
			// origin so it is passed over.
			me.transform.position = new Vector3(0f, 0f, i == 1 ? 0f : 3f * i);
			me.AddComponent<Collider>();
			Wire(me.AddComponent<Player>(), "playerUIPrefab", ui);
			weaponCamera.AddComponent<Camera>();
			me.AddComponent<PlayerControler>();
			Wire(me.AddComponent<WeaponManager>(), "WeaponHolder", Child(cam, "WeaponHolder").transform, "equipableWeapons", Weapons());
			// Mask 1 covers only layer 0, where the players stand, and not weapon layer 8.
			Wire(me.AddComponent<PlayerShoot>(), "cam", cam.AddComponent<Camera>(), "mask", (LayerMask)1);
			// The Camera is fetched here because it was added on the line before, so this order
			// must stay.
			Wire(me.AddComponent<Scoping>(), "cam", cam.GetComponent<Camera>(), "weaponCamera", weaponCamera);
		}
	}

	static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var g = new GameObject(name);
		// Parenting takes the new object out of the roots that its constructor put it in.
		g.transform.SetParent(parent.transform);
		g.SetActive(active);
		return g;
	}

	// Sets serialized fields, as the scene file would.
	static void Wire(Component c, params object[] fields)
	{
		// Arguments alternate field name and value, and a missing field name throws
		// NullReferenceException.
		for (int i = 0; i < fields.Length; i += 2)
			c.GetType().GetField((string)fields[i], Engine.Members).SetValue(c, fields[i + 1]);
	}
}
