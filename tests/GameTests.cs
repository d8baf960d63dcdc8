/*
 * Drives the whole game through the same Host commands as the console and asserts on the status
 * line or on scripts and components read straight from the scene. Every test restarts from the
 * menu; Game also clicks NewGame and returns the player's WeaponSystem. Engine state is static
 * (scene list, input, time and the quit flag), so parallel runs are turned off and Menu resets the
 * time scale and quit flag that an earlier test may leave set. Each frame is one fixed step of
 * 0.02 s, so "step 75" is 1.5 s of game time.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Runs every command in order and returns only the last status.
	/// </summary>
	static string Run(params string[] commands) => commands.Aggregate("", (status, command) => Host.Command(command));
	static GameObject Find(string name) => GameObject.Find(name);
	static T[] All<T>() => Object.FindObjectsOfType<T>();
	static PlayerController Player => Find("Player").GetComponent<PlayerController>();
	static ZombieSpawnController Spawner => Find("ZombieSpawner").GetComponent<ZombieSpawnController>();
	/// <summary>
	/// The object named Unique, whose Animation shows which weapon clip plays.
	/// </summary>
	static Animation Gun => Find("Unique").GetComponent<Animation>();
	/// <summary>
	/// Effect copies are found through the AudioSource each carries, by object name.
	/// </summary>
	static Transform[] Effects(string name) => All<AudioSource>().Where(a => a.gameObject.name == name).Select(a => a.transform).ToArray();

	static void Menu()
	{
		// A test that ends the game leaves timeScale at 0, and Exit leaves quit set; both statics
		// outlive the test.
		Time.timeScale = 1;
		Application.quit = false;
		Host.Begin();
	}

	static WeaponSystem Game()
	{
		Menu();
		Run("click NewGame");
		return Find("Player").GetComponent<WeaponSystem>();
	}

	[Fact]
	public void ReloadWeaponRefillsFromTheReserve()
	{
		var ws = Game();
		// The refill takes what the clip lacks from the reserve: 5 plus all 10 gives 15/0 when 25
		// are missing, and 5 + 25 gives 30/65 from 90.
		ws.Weapons[0].ClipSize = 5;
		ws.Weapons[0].Clips = 10;
		ws.ReloadWeapon();
		Assert.Equal((15, 0), (ws.GetClipSize(), ws.GetClips()));
		ws.Weapons[0].ClipSize = 5;
		ws.Weapons[0].Clips = 90;
		ws.ReloadWeapon();
		Assert.Equal((30, 65), (ws.GetClipSize(), ws.GetClips()));
	}

	[Fact]
	public void StartLoadsTheMenuAndNewGameTheGameWithItsWeapon()
	{
		Menu();
		Assert.StartsWith("menu:", Run("step 1"));
		// Right after NewGame the spawner's label is drawn and the rifle is full at 30/90.
		Assert.StartsWith("game: day 1, label День 1, money 0, health 100, weapon 1 30/90", Run("click NewGame"));
		Assert.Same(Find("Camera").transform, Find("Unique").transform.parent);
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void MenuButtonsTurnGreyUnderTheMouseButNotText()
	{
		Menu();
		// Hover greys the button's material, and leave turns it white again.
		Assert.EndsWith("NewGame RGBA(0.5, 0.5, 0.5, 1)", Run("hover NewGame"));
		Assert.EndsWith("NewGame RGBA(1, 1, 1, 1)", Run("leave NewGame"));
		var before = Run("hover Title");
		Assert.EndsWith("Title RGBA(1, 1, 1, 1)", before);
		// A SimpleText title neither greys nor reacts to a click, so the status doesn't change.
		Assert.Equal(before, Run("click Title"));
	}

	[Fact]
	public void MenuButtonsPlayTheCameraClipsAndExitQuits()
	{
		Menu();
		var camera = Camera.main.GetComponent<Animation>();
		foreach (var button in new[] { "Options", "OptionsBack", "Help", "HelpBack" })
		{
			Run("click " + button);
			Assert.Equal(button, camera.playing);
		}
		// With Param1 set to 2, Options plays no clip, so HelpBack stays.
		Find("Options").GetComponent<Buttons>().Param1 = 2;
		Run("click Options");
		Assert.Equal("HelpBack", camera.playing);
		Run("click Exit");
		Assert.Equal("Exit", camera.playing);
		Assert.True(Application.quit);
	}

	[Fact]
	public void MenuButtonsSetScreenQualityAndVolume()
	{
		Menu();
		// FullscreenOn then a resolution gives full screen; after FullscreenOff, the comma follows
		// the size directly.
		Assert.Contains("screen 800x600 full-screen", Run("click FullscreenOn", "click 800x600"));
		Assert.Contains("screen 1920x1080,", Run("click FullscreenOff", "click 1920x1080"));
		Assert.Contains("quality Fastest", Run("click Fastest"));
		Assert.Contains("quality Good", Run("click Good"));
		Assert.Contains("quality Fantastic", Run("click Fantastic"));
		// Param1 4 leaves the quality at Fantastic.
		Find("Good").GetComponent<Buttons>().Param1 = 4;
		Assert.Contains("quality Fantastic", Run("click Good"));
		Assert.EndsWith("volume 0.5", Run("click Volume"));
	}

	[Fact]
	public void RifleFiresEachFireIntervalWhileHeld()
	{
		Game();
		// The 200 steps let the spawner place both zombies, and the first Body found belongs to
		// the near walker at (0, 1, 4).
		Run("step 200", "aim Body", "hold Fire", "step 9");
		// The test expects two rifle shots of 20 each, taking the walker from 100 to 60 and the
		// clip from 30 to 28, with the far runner untouched.
		Assert.Contains("weapon 1 28/90, zombies [60, 100]", Run("release Fire"));
		Assert.Equal(2, Effects("MuzzleFlash").Count(t => t.parent == Find("SpawnPoint").transform));
		Assert.Equal("RifleShot", Find("SpawnPoint").GetComponent<AudioSource>().clip.name);
		Assert.Equal("Fire", Gun.playing);
		// No shot follows the release.
		Assert.Contains("28/90", Run("step 10"));
	}

	[Fact]
	public void HitsDamageByPartAndMarkWhatTheyHit()
	{
		var ws = Game();
		Run("step 200");
		var zombie = Find("Zombie").GetComponent<ZombieController>();
		// 1000 HP keeps the zombie alive through all four shots: Body -20, Hand -10, Leg -10, Head
		// -200.
		zombie.Health = 1000;
		foreach (var (part, health) in new[] { ("Body", 980), ("Hand", 970), ("Leg", 960), ("Head", 760) })
		{
			Run("aim " + part);
			ws.Fire();
			Assert.Equal(health, zombie.Health);
		}
		// Each zombie hit plays Hit on a Blood effect and leaves no bullet hole.
		Assert.Equal(4, All<AudioSource>().Count(a => a.gameObject.name == "Blood" && a.clip.name == "Hit" && a.isPlaying));
		Assert.Empty(Effects("BulletHole"));
		Run("aim Wall");
		ws.Fire();
		Assert.Equal((1, 1), (Effects("Dust").Length, Effects("BulletHole").Length));
		// At zero health the next frame puts a corpse in; its Chest sphere takes a hole parented
		// to it, plus a fifth Blood.
		zombie.Health = 0;
		Run("step 1", "aim Chest");
		ws.Fire();
		Assert.Same(Find("Chest").transform, Effects("BulletHole")[1].parent);
		Assert.Equal(5, Effects("Blood").Length);
	}

	[Fact]
	public void ShotgunFiresOneSpreadBurstPerPress()
	{
		Game();
		// Forty steps of held Fire still give one burst of six spread bullets, each hitting the
		// wall at its own point.
		Run("key 2", "aim Wall", "hold Fire", "step 40");
		Assert.Contains("weapon 2 7/24", Run("release Fire"));
		Assert.Equal(6, Effects("MuzzleFlash").Length);
		var points = Effects("Dust").Select(t => t.position).ToList();
		Assert.Equal(6, points.Count);
		Assert.True(points.Distinct().Count() > 1);
		// A new press fires a second burst.
		Assert.Contains("weapon 2 6/24", Run("hold Fire", "step 2", "release Fire"));
	}

	[Fact]
	public void EmptyClipReloadsItself()
	{
		var ws = Game();
		ws.Weapons[0].ClipSize = 1;
		// WaitForReload 0.5 s is 25 steps, so Fire still plays after 20 and Reload by 30. The
		// refill comes ReloadTime - WaitForReload, 1.5 s or 75 steps, later: after 95 steps but by
		// 105, taking 30 from 90.
		ws.Fire();
		Run("step 20");
		Assert.Equal("Fire", Gun.playing);
		Run("step 10");
		Assert.Equal("Reload", Gun.playing);
		Assert.Equal("RifleReload", Find("SpawnPoint").GetComponent<AudioSource>().clip.name);
		Assert.Contains("weapon 1 0/90", Run("step 65"));
		Assert.Contains("weapon 1 30/60", Run("step 10"));
	}

	[Fact]
	public void ReloadKeyNeedsAPartClipAndReserve()
	{
		var ws = Game();
		// A full clip ignores Reload.
		Assert.Contains("30/90", Run("hold Reload", "release Reload", "step 100"));
		ws.Weapons[0].ClipSize = 10;
		Run("hold Reload", "release Reload");
		Assert.Equal("Reload", Gun.playing);
		// A manual reload refills after 70 steps but within 80, moving 20 rounds from 90 into the
		// clip.
		Assert.Contains("10/90", Run("step 70"));
		Assert.Contains("30/70", Run("step 10"));
		ws.Weapons[0].ClipSize = 10;
		ws.Weapons[0].Clips = 0;
		// With an empty reserve nothing is refilled.
		Assert.Contains("10/0", Run("hold Reload", "release Reload", "step 100"));
	}

	[Fact]
	public void NumberKeysSwitchToEnabledWeaponsOncePerPress()
	{
		var ws = Game();
		// Key 2 selects the shotgun; key 3 (pistol still disabled) and key 4 (empty slot) are
		// ignored.
		Assert.Contains("weapon 2 8/24", Run("key 2"));
		Assert.Contains("weapon 2", Run("key 3", "key 4", "step 1"));
		// ActivateWeapon takes the 1-based slot number that the status shows.
		ws.ActivateWeapon(3);
		Assert.Contains("weapon 3 12/36", Run("key 3"));
		// While 1 is held, tapping 2 doesn't switch; after the release it does.
		Assert.Contains("weapon 1", Run("hold 1", "key 2", "step 1"));
		Assert.Contains("weapon 2", Run("release 1", "key 2"));
		ws.Weapons[1].ClipSize = 1;
		// With the shotgun's last shell fired, key 1 is ignored.
		ws.Fire();
		Assert.Contains("weapon 2", Run("key 1"));
		// FindByName is 0-based and gives 0 for a missing name.
		Assert.Equal((1, 0), (ws.FindByName("Shotgun"), ws.FindByName("Knife")));
	}

	[Fact]
	public void InventoryOrPauseBlocksFireAndReload()
	{
		var ws = Game();
		// inv blocks firing; pause blocks both firing and reloading.
		Player.inv = true;
		Assert.Contains("30/90", Run("hold Fire", "step 10", "release Fire"));
		Player.inv = false;
		Player.pause = true;
		ws.Weapons[0].ClipSize = 10;
		Assert.Contains("10/90", Run("hold Fire", "step 10", "release Fire", "hold Reload", "release Reload", "step 100"));
	}

	[Fact]
	public void RunClipPlaysWhileMoving()
	{
		Game();
		// Holding Vertical sets Move, which plays Run at RunSpeed 1.5; once still, the Run state's
		// speed drops to 0.
		Run("hold Vertical", "step 2");
		Assert.Equal(("Run", 1.5f), (Gun.playing, Gun["Run"].speed));
		Run("release Vertical", "step 1");
		Assert.Equal(0, Gun["Run"].speed);
	}

	[Fact]
	public void SpawnerPlaysItsSoundsAndSpawnsTheDaysEntriesWhileThereIsAPlayer()
	{
		Game();
		Assert.True(Spawner.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(("DayStart", "Wind"), (Spawner.GetComponent<AudioSource>().clip.name, Find("AudioSource").GetComponent<AudioSource>().clip.name));
		Assert.Contains("zombies [100, 100]", Run("step 200"));
		var zombies = All<ZombieController>();
		// The runner's entry sets no Damage yet it hits for 20; its Speed 10 reaches the agent.
		Assert.Equal((5, 20, 10f), (zombies[0].Damage, zombies[1].Damage, zombies[1].GetComponent<NavMeshAgent>().speed));
		// Agents don't move, so the runner stays at FarSpawn while its destination is the player.
		Assert.Equal(new Vector3(0, 0, 25), zombies[1].transform.position);
		Assert.Equal(Find("Player").transform.position, zombies[1].GetComponent<NavMeshAgent>().destination);
		// Without a player, 400 frames spawn nothing more, and SpawnZombies with no entries adds
		// none.
		Object.Destroy(Find("Player"));
		for (int i = 0; i < 400; i++) Engine.Frame();
		Spawner.Levels[0].Zombies = new ZombieSpawnEntry[0];
		Spawner.SpawnZombies();
		Assert.Equal(2, All<ZombieController>().Length);
	}

	[Fact]
	public void DaysAdvanceWithTheirLabelUntilTheGameEnds()
	{
		Game();
		// With 200 steps a day, day 1 shows no label at step 150; at 200, day 2 starts with its
		// label and replays its start sound.
		foreach (var level in Spawner.Levels) level.LevelTime = 200;
		Assert.StartsWith("game: day 1, label -", Run("step 150"));
		Spawner.GetComponent<AudioSource>().Stop();
		Assert.StartsWith("game: day 2, label День 2", Run("step 50"));
		Assert.True(Spawner.GetComponent<AudioSource>().isPlaying);
		Assert.DoesNotContain("ended", Run("step 401"));
		Assert.EndsWith("the game has ended", Run("step 1"));
		var look = Find("Player").GetComponent<FirstPersonController>().m_MouseLook;
		// The end stops time and zeroes the mouse look.
		Assert.Equal((0f, 0f, 0f), (Time.timeScale, look.XSensitivity, look.YSensitivity));
		Game();
		// Levels holds four days, so even MaxLevels 10 ends after Level 3.
		Spawner.MaxLevels = 10;
		foreach (var level in Spawner.Levels) level.LevelTime = 10;
		Assert.DoesNotContain("ended", Run("step 42"));
		Assert.EndsWith("the game has ended", Run("step 1"));
		Assert.Equal(3, Spawner.Level);
	}

	[Fact]
	public void ZombiesPickTheirClipsBySpeedAndPath()
	{
		Game();
		// After two spawns the order is near walker, runner at speed 10, near walker, runner at
		// speed 5.
		Spawner.SpawnZombies();
		Spawner.Levels[0].Zombies[1].Speed = 5;
		Spawner.SpawnZombies();
		Run("step 1");
		var clips = All<ZombieController>().Select(z => z.GetComponent<Animation>()).ToArray();
		// The near walker is in reach and attacks, the fast runner runs, the speed-5 one walks,
		// and a null path means Idle.
		Assert.Contains(clips[0].playing, new[] { "Attack", "AttackSecond", "AttackThird" });
		Assert.Contains(clips[1].playing, new[] { "Run", "RunSecond" });
		Assert.Equal("Walk", clips[3].playing);
		Assert.Equal((2f, 1f, 1f), (clips[1]["Walk"].speed, clips[1]["Run"].speed, clips[1]["RunSecond"].speed));
		clips[3].GetComponent<NavMeshAgent>().path = null;
		Run("step 1");
		Assert.Equal("Idle", clips[3].playing);
	}

	[Fact]
	public void ZombiesInReachHitThePlayerEach60AttackSteps()
	{
		Game();
		Spawner.SpawnZombies();
		var far = All<ZombieController>()[1];
		// MinDistance 100 puts the far runner in reach, so it plays an attack clip, yet health
		// drops only by the walker's 5: on the 61st step and every 60 after.
		far.MinDistance = 100;
		Assert.Contains("health 100", Run("step 60"));
		Assert.Contains("health 95", Run("step 1"));
		Assert.Contains("health 90", Run("step 60"));
		Assert.StartsWith("Attack", far.GetComponent<Animation>().playing);
	}

	[Fact]
	public void ZombiesMoanAfter200To2000Steps()
	{
		Game();
		// SpawInterval 5000 stops new spawns; the first walker is silent after 200 steps and
		// moaning by 2010.
		foreach (var level in Spawner.Levels) level.SpawInterval = 5000;
		Spawner.SpawnZombies();
		var voice = All<ZombieController>()[0].GetComponent<AudioSource>();
		Run("step 200");
		Assert.Null(voice.clip);
		Run("step 1810");
		Assert.StartsWith("Moan", voice.clip.name);
		Assert.True(voice.isPlaying);
	}

	[Fact]
	public void DeadZombiesPayAndLeaveACorpsePushedByTheWeapon()
	{
		var ws = Game();
		Spawner.SpawnZombies();
		Run("step 1");
		var zombies = All<ZombieController>();
		// At Level 2 the kill pays between 121 and 140.
		Spawner.Level = 2;
		zombies[0].Health = 0;
		Assert.Contains("zombies [100], corpses 1", Run("step 2"));
		Assert.InRange(Player.Money, 121, 140);
		Assert.Equal("Death", zombies[0].GetComponent<Animation>().playing);
		var corpse = All<DeadZombieController>()[0];
		// The corpse appears where the walker stood.
		Assert.Equal(new Vector3(0, 0, 4), corpse.transform.position);
		Assert.Contains(corpse.GetComponent<AudioSource>().clip.name, new[] { "Dead1", "Dead2", "Dead3" });
		ws.Weapons[1].Impulse = 500;
		Run("key 2");
		zombies[1].Health = -1;
		Run("step 2");
		// Rigidbodies in scene order are the walker corpse's Chest and ArmR, then the runner
		// corpse's. Type 1 pushed its Chest with the rifle's 300 and type 2 its ArmR with the
		// shotgun's 500, both along -z.
		var pushes = new[] { new Vector3(0, 0, -300), default, default, new Vector3(0, 0, -500) };
		Assert.Equal(pushes, All<Rigidbody>().Select(r => r.velocity));
	}
}
