/*
 * Runs the game's menu and play scenes from text commands. Host.Begin registers Menu and Game as
 * levels 0 and 1 and loads the menu. Each input line then goes to Host.Command, which turns it
 * into mouse messages, key presses, a camera turn or plain waiting, runs that many engine frames
 * and returns the Status line. The scene builders assemble every object, prefab and setting from
 * code, and Status reads the player, weapon, spawner, GUI and menu state back. The only state the
 * host keeps between commands is the last hovered name; the rest lives in the engine's static
 * scene, input and time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

// The start: does the engine's part. One command a line; after each, a frame runs (two for a key: down,
// then up; N for step N) and a status line prints.
Host.Begin();
string line;
// Stops at end of input or once a frame has set Application.quit, as clicking the menu's Exit
// does; the quit check comes first, so no further line is read after it.
while (!Application.quit && (line = Console.ReadLine()) != null)
{
	try
	{
		Console.WriteLine(Host.Command(line));
	}
	catch (FormatException e)
	{
		// int.Parse in the step command throws this for a count such as "step x" or a bare "step";
		// the message is printed and no frame runs.
		Console.WriteLine(e.Message);
	}
}

/// <summary>
/// Builds the menu and game scenes from code, hands the player's input to the scripts and reports.
/// </summary>
public static class Host
{
	/// <summary>
	/// Name of the last hovered button. "leave" does not clear it, so the menu status keeps showing
	/// that button's colour, white again after the exit, and the name survives level loads.
	/// </summary>
	static string hovered;

	public static void Begin()
	{
		// The index order matters: LoadLevel(n) calls levels[n], and Status treats loadedLevel 0
		// as the menu.
		Application.levels = new Action[] { Menu, Game };
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Carries out one command, runs its frames and returns the status line.
	/// </summary>
	public static string Command(string line)
	{
		// Splits at the first space only, so "click Some Name" keeps the whole rest as one
		// argument; a blank line gives words[0] == "" and falls through to the help text.
		var words = line.Trim().Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : "";
		// Looked up for every command, but only the four object commands need it; Find returns the
		// first match in scene order, so with two zombies "aim Body" picks the one spawned first.
		var target = GameObject.Find(arg);
		var frames = 1;
		// Returns before any frame runs, so a misspelt name leaves the game untouched.
		if (target == null && new[] { "hover", "leave", "click", "aim" }.Contains(words[0])) return "no object named " + arg;
		switch (words[0])
		{
			case "hover": hovered = arg; target.SendMessage("OnMouseEnter"); break;
			case "leave": target.SendMessage("OnMouseExit"); break;
			case "click": target.SendMessage("OnMouseDown"); break;
			// A tap presses on the first frame and Input.Edge releases it at that frame's end, so
			// the second frame sees the key-up; "hold" stays down until "release".
			case "key": Input.Press(arg, true); frames = 2; break;
			case "hold": Input.Press(arg); break;
			case "release": Input.Release(arg); break;
			case "aim":
				var eye = Camera.main.transform;
				// Sets the camera's world rotation to the shortest turn from +z toward the target;
				// under the player, the Transform setter converts it into a local rotation.
				// Example: an eye at (0, 1.8, 0) aiming at a body at (0, 1, 4) looks along (0,
				// -0.8, 4).
				eye.rotation = Quaternion.FromToRotation(Vector3.forward, target.transform.position - eye.position);
				break;
			// "step 0" or a negative count runs no frame and only reports.
			case "step": frames = int.Parse(arg); break;
			default: return "commands: hover, leave, click NAME; key K; hold, release B; aim NAME; step N";
		}
		// Stops early when a frame quits, so nothing runs after Exit.
		for (int i = 0; i < frames && !Application.quit; i++) Engine.Frame();
		return Status();
	}

	static string Status()
	{
		// Level 0 is the menu; any other level is read as the game and needs Player and
		// ZombieSpawner in the scene.
		if (Application.loadedLevel == 0)
		{
			// hovered ?? "" keeps a null name out of Find before any hover; a name from another
			// level isn't found and adds nothing.
			var button = GameObject.Find(hovered ?? "");
			return $"menu: camera {Camera.main.GetComponent<Animation>().playing ?? "-"}, screen {Screen.width}x{Screen.height}"
				+ $"{(Screen.fullScreen ? " full-screen" : "")}, quality {QualitySettings.currentLevel}, volume {AudioListener.volume}"
				+ (button == null ? "" : $", {hovered} {button.GetComponent<Renderer>().material.color}");
		}
		var player = GameObject.Find("Player");
		var pc = player.GetComponent<PlayerController>();
		var ws = player.GetComponent<WeaponSystem>();
		// Healths in scene order, oldest spawn first; the zombie prefab is out of the scene, so
		// only live copies count.
		var zombies = string.Join(", ", UnityEngine.Object.FindObjectsOfType<ZombieController>().Select(z => z.Health));
		// Level is zero-based, so Level 0 reports as day 1.
		var day = GameObject.Find("ZombieSpawner").GetComponent<ZombieSpawnController>().Level + 1;
		// GUI.drawn is cleared at the start of each frame, so the label is what OnGUI drew in the
		// last frame, or "-" when nothing was drawn.
		return $"game: day {day}, label {GUI.drawn.FirstOrDefault() ?? "-"}, money {pc.Money}, health {pc.Health}, weapon {ws.Weapon} {ws.GetClipSize()}/{ws.GetClips()}, "
			+ $"zombies [{zombies}], corpses {UnityEngine.Object.FindObjectsOfType<DeadZombieController>().Length}{(pc.End ? ", the game has ended" : "")}";
	}

	static void Menu()
	{
		// The MainCamera tag is what Camera.main looks up.
		var camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		var animation = camera.AddComponent<Animation>();
		foreach (var clip in new[] { "Options", "OptionsBack", "Help", "HelpBack", "Exit" })
			animation.clips.Add(new AnimationClip { name = clip, Event = clip == "Exit" ? "ExitGame" : null });
		camera.AddComponent<MainMenu>();
		Button("Title", null).SimpleText = true;
		Button("NewGame", "NewGame");
		Button("Options", "GoToOptions", 0);
		Button("OptionsBack", "GoToOptions", 1);
		Button("800x600", "Resolutions", 800, 600);
		Button("1920x1080", "Resolutions", 1920, 1080);
		Button("FullscreenOn", "Fullscreen", 1);
		Button("FullscreenOff", "Fullscreen", 0);
		Button("Fastest", "Quality", 1);
		Button("Good", "Quality", 2);
		Button("Fantastic", "Quality", 3);
		// Param3 carries the volume that a click sets; the status then reads volume 0.5.
		Button("Volume", "Volume").Param3 = 0.5f;
		Button("Help", "Controls", 0);
		Button("HelpBack", "Controls", 1);
		Button("Exit", "Exit");
	}

	/// <summary>
	/// The Renderer is added because hover colours go into its material, which Status reads.
	/// </summary>
	static Buttons Button(string name, string action, int param1 = 0, int param2 = 0)
	{
		var button = new GameObject(name);
		button.AddComponent<Renderer>();
		var b = button.AddComponent<Buttons>();
		b.Action = action;
		b.Param1 = param1;
		b.Param2 = param2;
		return b;
	}

	static void Game()
	{
		// The player stands at y 1, and the camera's local y 0.8 puts the eye at world (0, 1.8,
		// 0).
		var player = Make("Player", null, 0, 1, 0);
		player.AddComponent<PlayerController>();
		var ws = player.AddComponent<WeaponSystem>();
		// The game-end test reads m_MouseLook's sensitivities back from this component as zero.
		player.AddComponent<FirstPersonController>();
		var camera = Make("Camera", player, 0, 0.8f, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The muzzle socket rides on the camera, so flashes and the fire sound attach to
		// SpawnPoint and its AudioSource.
		var socket = Make("SpawnPoint", camera, 0.3f, -0.2f, 0.8f);
		socket.AddComponent<AudioSource>();
		// A free-standing object named AudioSource, on which the tests find the ambient Wind clip.
		Make("AudioSource", null, 0, 0, 0).AddComponent<AudioSource>();
		// A sphere of radius 5 centred 20 units along -x, inside the 100-unit damage distance: a
		// target that is neither zombie nor corpse.
		Make("Wall", null, -20, 1, 0, 5);

		var model = Make("Gun", null, 0, 0, 0);
		model.AddComponent<Animation>();
		// One model shared by all three weapons; MakeAsset takes it out of the scene, so it is
		// only copied and never runs itself.
		Engine.MakeAsset(model);
		// The last three arguments are clip, reserve and FireInterval in fixed steps: the rifle
		// may fire every 5 steps of 0.02 s, the shotgun every 30.
		var rifle = Weapon("Rifle", model, camera, socket, 30, 90, 5);
		var shotgun = Weapon("Shotgun", model, camera, socket, 8, 24, 30);
		shotgun.OneShot = true;
		shotgun.Bullets = 6;
		shotgun.Randomize = 40;
		var pistol = Weapon("Pistol", model, camera, socket, 12, 36, 10);
		// The pistol stays disabled until ActivateWeapon(3), so key 3 does nothing at first.
		pistol.Enabled = false;
		ws.UseNums = true;
		// All bits are set, so Physics.Raycast tests spheres on every layer.
		ws.mask = -1;
		// Three weapons plus six empty slots, nine in all; the empty ones have Enabled false by
		// default, so their number keys switch nothing.
		ws.Weapons = new[] { rifle, shotgun, pistol }.Concat(Enumerable.Range(0, 6).Select(i => new WeaponIDs())).ToArray();

		var spawner = new GameObject("ZombieSpawner");
		var sc = spawner.AddComponent<ZombieSpawnController>();
		spawner.AddComponent<AudioSource>();
		sc.StartSound = new AudioClip { name = "DayStart" };
		sc.AmbSound = new AudioClip { name = "Wind" };
		sc.Gui = new GUISkin();
		// Four Levels are built; the tests expect the game to end after day three here, and after
		// Level 3 even with MaxLevels 10.
		sc.MaxLevels = 3;
		var near = Make("NearSpawn", null, 0, 0, 4).transform;
		var far = Make("FarSpawn", null, 0, 0, 25).transform;
		var walker = Zombie(1);
		var runner = Zombie(2);
		// One SpawnLevel per day index 0 to 3. Each spawns a walker at z 4 with 100 HP and 5
		// damage and a runner at z 25 with speed 10 and 100 + 50 * day HP, so 100, 150, 200 and
		// 250.
		sc.Levels = Enumerable.Range(0, 4).Select(day => new SpawnLevel
		{
			Zombies = new[]
			{
				new ZombieSpawnEntry { Type = walker, SpawnPoint = near, HP = 100, Damage = 5 },
				new ZombieSpawnEntry { Type = runner, SpawnPoint = far, HP = 100 + 50 * day, Speed = 10 },
			},
		}).ToArray();
	}

	static WeaponIDs Weapon(string name, GameObject model, GameObject camera, GameObject socket, int clip, int reserve, float interval)
	{
		return new WeaponIDs
		{
			Name = name, Enabled = true, WeaponModel = model, WeaponLocation = camera.transform, MuzzleSocket = socket.transform,
			MuzzleFlash = Effect("MuzzleFlash"), BulletHole = Effect("BulletHole"), BulletEffect = Effect("Dust"), BulletBloodEffect = Effect("Blood"),
			FireSound = new AudioClip { name = name + "Shot" }, ReloadSound = new AudioClip { name = name + "Reload" }, HitSound = new AudioClip { name = "Hit" },
			Damage = 20, DamageDistance = 100, Impulse = 300, FireInterval = interval, ClipSize = clip, MaxClipSize = clip, Clips = reserve, ReloadTime = 2,
			Animations = new WeaponAnims { Fire = Clip("Fire"), Run = Clip("Run"), Reload = Clip("Reload"), RunSpeed = 1.5f, WaitForReload = 0.5f },
		};
	}

	static GameObject Effect(string name)
	{
		var effect = new GameObject(name);
		effect.AddComponent<AudioSource>();
		return Engine.MakeAsset(effect);
	}

	/// <summary>
	/// Builds a zombie prefab and its corpse prefab; corpseType picks which corpse bones
	/// DeadZombieController pushes.
	/// </summary>
	static GameObject Zombie(int corpseType)
	{
		var zombie = new GameObject("Zombie") { tag = "Enemy" };
		var zc = zombie.AddComponent<ZombieController>();
		zombie.AddComponent<NavMeshAgent>();
		zombie.AddComponent<Animation>();
		zombie.AddComponent<AudioSource>();
		zc.Animations = new Anims
		{
			Death = Clip("Death"), Walk = Clip("Walk"), Run = Clip("Run"), RunSecond = Clip("RunSecond"), Idle = Clip("Idle"),
			Attack = Clip("Attack"), AttackSecond = Clip("AttackSecond"), AttackThird = Clip("AttackThird"),
		};
		var moans = Enumerable.Range(1, 6).Select(i => new AudioClip { name = "Moan" + i }).ToArray();
		zc.MoansClips = new Moans { Moan1 = moans[0], Moan2 = moans[1], Moan3 = moans[2], Moan4 = moans[3], Moan5 = moans[4], Moan6 = moans[5] };
		// The hit spheres' tags choose the damage: from a 20-damage gun, the tests expect 20 for
		// Body, 10 for Hand or Leg and 200 for Head.
		Make("Body", zombie, 0, 1, 0, 0.4f).tag = "Body";
		Make("Head", zombie, 0, 1.7f, 0, 0.2f).tag = "Head";
		Make("Hand", zombie, 0.5f, 1.2f, 0, 0.15f).tag = "Hand";
		Make("Leg", zombie, 0.2f, 0.4f, 0, 0.2f).tag = "Leg";

		var corpse = new GameObject("DeadZombie") { tag = "Dead" };
		var dz = corpse.AddComponent<DeadZombieController>();
		dz.Type = corpseType;
		dz.Dead1 = new AudioClip { name = "Dead1" };
		dz.Dead2 = new AudioClip { name = "Dead2" };
		dz.Dead3 = new AudioClip { name = "Dead3" };
		corpse.AddComponent<AudioSource>();
		// The bones that Type 1 (Hips/Spine/Chest) and Type 2 (Hips/Spine/Chest/ArmR) push.
		Make("Mesh", corpse, 0, 0, 0);
		var hips = Make("Hips", corpse, 0, 0.9f, 0);
		Make("Pelvis", hips, 0, 0, 0);
		// Chest sits 0.2 above Spine, which is 0.2 above Hips at 0.9, so world y 1.3 over the
		// corpse; its 0.3 sphere lets shots hit corpses.
		var chest = Make("Chest", Make("Spine", hips, 0, 0.2f, 0), 0, 0.2f, 0, 0.3f);
		Make("Neck", chest, 0, 0.3f, 0);
		Make("ArmL", chest, -0.4f, 0, 0);
		// Only ArmR and Chest get Rigidbodies, and in scene order a corpse's Chest comes before
		// its ArmR, which the corpse-push test relies on.
		Make("ArmR", chest, 0.4f, 0, 0, 0.12f).AddComponent<Rigidbody>();
		chest.AddComponent<Rigidbody>();
		// Instantiate copies components member-wise, so every spawned zombie points at this same
		// out-of-scene corpse prefab.
		zc.DeadZombie = Engine.MakeAsset(corpse);
		return Engine.MakeAsset(zombie);
	}

	static AnimationClip Clip(string name)
	{
		return new AnimationClip { name = name };
	}

	/// <summary>
	/// An object at a local position under parent, with a sphere collider where radius is given.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x, float y, float z, float radius = 0)
	{
		var g = new GameObject(name);
		// The parent is set before localPosition: the parent setter keeps the world position,
		// still the origin here, so setting it second would shift the object. A null parent leaves
		// it at the root.
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		// A radius of 0 adds no collider, so rays can't hit such an object.
		if (radius > 0) g.AddComponent<SphereCollider>().radius = radius;
		return g;
	}
}
