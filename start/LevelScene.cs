// A level's scene: what its scene file would hold. "Root" (active, its children not yet: the Loader
// or Root itself activates them) with CMain, the story, the cameras, the player, the waves and the
// level's spawn points and path nodes; beside it "Enemys" with the pooled enemies (inactive until a
// wave spawns them), "ForMultiplayer" and the services the level code finds. Art is plain placeholders.
using System.Collections.Generic;
using Dead;
using UnityEngine;

public static class LevelScene
{
	private const int SpawnPointCount = 4, ZombiesPerGroup = 8, ShotLayer = 10;
	// The layers the game's masks name: the player (8) and the enemies (9) are left out of sight lines.
	private const int PlayerLayer = 8, EnemyLayer = 9;

	public static GameObject Build(string level)
	{
		Scenery.Localization();
		Services();
		Loadout();
		WeaponArt();

		GameObject root = new GameObject("Root");
		root.SetActive(false);
		root.AddComponent<Root>();
		CMain main = root.AddComponent<CMain>();
		main.level = LevelOf(level);

		GameObject enemies = Scenery.Make("Enemys", null);
		Scenery.Make("ForMultiplayer", null).SetActive(true);

		GameObject world = Scenery.Make("Level", root);
		GameObject spawns = Scenery.Make("SpawnPoints", world);
		for (int i = 0; i < SpawnPointCount; i++)
			Scenery.Make("SpawnPoint" + i, spawns, typeof(SpawnPoint)).transform.position = new Vector3(10 * Mathf.Cos(i * Mathf.PI / 2), 0, 10 * Mathf.Sin(i * Mathf.PI / 2));
		for (int i = 0; i < SpawnPointCount; i++)
		{
			GameObject node = Scenery.Make("PathNode" + i, world);
			node.tag = "PathNode";
			node.transform.position = new Vector3(5 * Mathf.Cos(i * Mathf.PI / 2), 0, 5 * Mathf.Sin(i * Mathf.PI / 2));
		}

		// Scenery that low graphics quality leaves out.
		GameObject detail = Scenery.Make("Detail", world, typeof(ParticleEmitter));
		Scenery.Add<GraphicsQualityController>(world).controlledObjs = new GraphicsControlledObj[] { new GraphicsControlledObj { obj = detail, cullQuality = 2 } };
		// The level's ambience: a blank clip, played on the emitter's own source.
		Scenery.Make("Ambience", world, typeof(AudioSource), typeof(AmbienceSoundEffect)).GetComponent<AmbienceSoundEffect>().soundEffect = new SoundEffect { sounds = new AudioClip[1], preferLocal = true };

		Player player = MakePlayer(root);
		player.controlMapping = Controls(root);
		player.musicContainers = new AudioSource[] { Scenery.Make("Music", root, typeof(AudioSource)).GetComponent<AudioSource>() };
		Cameras(root, player);
		root.GetComponent<Root>().Story = Story(root, player, level);
		Waves(root, enemies);
		Boss(level, root, enemies);
		Screens(root, player);
		Scenery.Make("LevelUpPopup", root, typeof(LevelUpPopup));

		foreach (GameObject go in new GameObject[] { root, enemies })
			Scenery.FillTree(go);

		// The HUD's camera; its UIManager loads the sheet with all placeholders before anything draws.
		GameObject gui = Scenery.Make("GUICamera", null, typeof(Camera), typeof(UIManager));
		gui.GetComponent<UIManager>().Sheets = new UISheet[] { Scenery.Sheet(true) };
		Scenery.Fill(gui.GetComponent<UIManager>());
		gui.SetActive(true);
		enemies.SetActive(true);
		root.SetActive(true);
		return root;
	}

	// The level asset of a scene name, as ResourceIndex maps levels to scenes.
	public static LevelOptionAsset LevelOf(string scene)
	{
		foreach (EquipOptionAsset level in PlayerProfile.Levels)
			if (System.IO.Path.GetFileNameWithoutExtension(ResourceLoader.Instance.GetPath(level.Hash)) == scene)
				return (LevelOptionAsset)level;
		return (LevelOptionAsset)PlayerProfile.Levels[0];
	}

	// The player's equipment as the equip screen leaves it; one who never equipped anything (a level
	// started directly) gets the starter pack's pistol, machete, bandages and grenades.
	private static void Loadout()
	{
		PlayerProgress.LoadSettings();
		PlayerLoadout loadout = PlayerProgress.Loadout;
		if (loadout.Weapons != null && loadout.Weapons.Length > 0)
			return;
		loadout.Character.Value = 10;
		loadout.Weapons = SafeVariable.ToSafeArray(new int[] { 40, 41 });
		loadout.Items = SafeVariable.ToSafeArray(new int[] { 100, 105 });
		loadout.Rewards = SafeVariable.ToSafeArray(new int[0]);
		loadout.Upgrades = SafeVariable.ToSafeArray(new int[0]);
	}

	// A weapon prefab holds its animated model as a child, which the weapon code moves and parents;
	// the data gives the model as an object of its own.
	private static void WeaponArt()
	{
		foreach (EquipOptionAsset option in PlayerProfile.Weapons)
		{
			WeaponPrefab weapon = ResourceLoader.Instance.Load(option.Hash) as WeaponPrefab;
			if (weapon != null && weapon.weaponAnimations != null && weapon.weaponAnimations.transform.parent == null)
				weapon.weaponAnimations.transform.parent = weapon.transform;
		}
	}

	private static void Services()
	{
		if (!GameObject.Find("AudioManager"))
		{
			GameObject go = Scenery.Make("AudioManager", null, typeof(CAudioManager));
			List<AudioPackage> packages = new List<AudioPackage>();
			foreach (string name in new string[] { "PlayerDeath", "PlayerPain", "CriticalHitBodyYell", "CriticalHitHeadYell", "ZombieEngage", "ZombieMouns", "ZombieAttack", "ZombieDeath" })
				packages.Add(new AudioPackage { Name = name, Clips = new AudioClip[] { new AudioClip { name = name, length = 1 } } });
			go.GetComponent<CAudioManager>().Packages = packages.ToArray();
			Scenery.Fill(go.GetComponent<CAudioManager>());
			go.SetActive(true);
		}
	}

	private static Player MakePlayer(GameObject root)
	{
		GameObject go = Scenery.Make("Player", root, typeof(CharacterController), typeof(NetworkView), typeof(PlayerHUD),
			typeof(IngameMenu), typeof(OptionsMenu2), typeof(GameplayMenu), typeof(CHitMarking), typeof(Player));
		go.tag = "Player";
		go.layer = PlayerLayer;
		Player player = go.GetComponent<Player>();
		player.Collisions = go.GetComponent<CharacterController>();
		// The player's transform stays on the floor (y 0): its capsule stands on it.
		player.Collisions.center = new Vector3(0, 1, 0);
		IngameMenu menu = go.GetComponent<IngameMenu>();
		menu.options = go.GetComponent<OptionsMenu2>();
		menu.gameplay = go.GetComponent<GameplayMenu>();
		Scenery.Options(menu.options, menu.gameplay);
		player.enemyDeathRewards = Rewards();
		player.bossDeathRewards = Rewards();
		player.SlowmotionCurve = new AnimationCurve(new Keyframe(0, 1));
		// Damage markers: top, right, left, bottom.
		go.GetComponent<CHitMarking>().HitMarkers = new UITexture[] { Scenery.Texture(), Scenery.Texture(), Scenery.Texture(), Scenery.Texture() };
		return player;
	}

	// The gamepad layouts (ControlMapping takes the user's own mapping first, then a known pad by its
	// name, then the default): sticks on the X/Y and 3rd/4th axes (up is negative), A fires, the
	// shoulders scope and change weapon, X reloads, B uses the item, Y changes it, Start pauses;
	// the known pads also fire and scope with their triggers (8th and 7th axes).
	private static ControlMapping Controls(GameObject root)
	{
		ControlMapping mapping = Scenery.Make("ControlMapping", root, typeof(ControlMapping)).GetComponent<ControlMapping>();
		mapping.defaultConfig = Pad();
		mapping.configurations = new ControlMapPair[] { new ControlMapPair { contains = new string[] { "xbox", "x-box" }, mapAsset = Pad(
			new ControlMap.Analog { id = "8th Axis", target = AnalogInputs.Axis.Fire, map = Range.positive },
			new ControlMap.Analog { id = "7th Axis", target = AnalogInputs.Axis.Scope, map = Range.positive }) } };
		return mapping;
	}

	private static ControlMapAsset Pad(params ControlMap.Analog[] triggers)
	{
		ControlMapAsset pad = ScriptableObject.CreateInstance<ControlMapAsset>();
		List<ControlMap.Analog> analogs = new List<ControlMap.Analog>
		{
			new ControlMap.Analog { id = "X Axis", target = AnalogInputs.Axis.MoveX },
			new ControlMap.Analog { id = "Y Axis", target = AnalogInputs.Axis.MoveZ, scale = -1 },
			new ControlMap.Analog { id = "3rd Axis", target = AnalogInputs.Axis.LookY },
			new ControlMap.Analog { id = "4th Axis", target = AnalogInputs.Axis.LookX, scale = -1 }
		};
		analogs.AddRange(triggers);
		pad.analogInputs = analogs.ToArray();
		pad.keys = new ControlMap.Keys
		{
			fire = new KeyCode[] { KeyCode.JoystickButton0 },
			useItem = new KeyCode[] { KeyCode.JoystickButton1 },
			reload = new KeyCode[] { KeyCode.JoystickButton2 },
			nextItem = new KeyCode[] { KeyCode.JoystickButton3 },
			scope = new KeyCode[] { KeyCode.JoystickButton4 },
			nextWeapon = new KeyCode[] { KeyCode.JoystickButton5 },
			pause = new KeyCode[] { KeyCode.JoystickButton10 }
		};
		return pad;
	}

	// Licence drops for each skull count.
	private static Dead.NestedLicenseList[] Rewards()
	{
		Dead.NestedLicenseList[] lists = new Dead.NestedLicenseList[6];
		for (int i = 0; i < lists.Length; i++)
			lists[i] = new Dead.NestedLicenseList { items = new License[] { Resources.Load("Items/Bandage") as License } };
		return lists;
	}

	// The camera rig the CameraHandler moves onto the player.
	private static void Cameras(GameObject root, Player player)
	{
		GameObject rig = Scenery.Make("Cameras", root, typeof(CameraHandler));
		rig.GetComponent<CameraHandler>().player = player.transform;
		GameObject main = Scenery.Make("MainCamera", rig, typeof(Camera), typeof(AudioListener));
		player.MainCamera = main;
		player.WeaponCamera = Scenery.Make("WeaponCamera", main, typeof(Camera));
		player.ScopeCamera = Scenery.Make("ScopeCamera", rig, typeof(Camera));
	}

	private static GameObject Story(GameObject root, Player player, string level)
	{
		GameObject go = Scenery.Make("Story", root, typeof(GuiStory));
		GuiStory story = go.GetComponent<GuiStory>();
		story.playerObject = player;
		story.storyId = level;
		// The level's first story text (the Shanty level's texts are named Shantytown).
		StorySlide.Content text = new StorySlide.Content();
		text.localized = (StoryLocalizedID)System.Enum.Parse(typeof(StoryLocalizedID), (level == "Shanty" ? "Shantytown" : level) + "1");
		story.slides = new StorySlide[] { new StorySlide { texture = "Story/Intro", texts = new StorySlide.Content[] { text } } };
		return go;
	}

	// Two waves of zombies from one pool.
	private static void Waves(GameObject root, GameObject enemies)
	{
		GameObject go = Scenery.Make("WaveManager", root, typeof(NetworkView), typeof(WaveManager));
		WaveManager manager = go.GetComponent<WaveManager>();
		GameObject zombies = Scenery.Make("Zombies", enemies);
		zombies.SetActive(true);
		GameObject prefab = Zombie();
		prefab.SetActive(false);
		// The pool: inactive copies, which the wave manager activates one by one.
		for (int i = 0; i < ZombiesPerGroup; i++)
		{
			((GameObject)Object.Instantiate(prefab)).transform.parent = zombies.transform;
		}
		manager.enemyPrefabs = new EnemyPrefabs[] { new EnemyPrefabs { type = zombies, prefab = prefab } };
		manager.waves = new CWave[] { Wave(zombies, 6), Wave(zombies, 8) };
	}

	private static CWave Wave(GameObject type, int count)
	{
		return new CWave { Count = count, spawns = new Spawn[] { new Spawn { type = type, percentage = 100 } } };
	}

	// A zombie: its body, the components its code reads, and plain values.
	private static GameObject Zombie()
	{
		GameObject prefab = EngineLoop.CreatePrefab("Zombie", typeof(Animation), typeof(CharacterController), typeof(NavMeshAgent),
			typeof(AudioSource), typeof(NetworkView), typeof(CEnemy));
		prefab.tag = "Enemy";
		prefab.layer = EnemyLayer;
		GameObject body = new GameObject("Enemy_Body", typeof(SkinnedMeshRenderer), typeof(SphereCollider));
		body.transform.parent = prefab.transform;
		body.layer = ShotLayer;
		GameObject head = new GameObject("Enemy_Head", typeof(SphereCollider));
		head.transform.parent = prefab.transform;
		head.layer = ShotLayer;
		// The parts that are hit are enemies too (revives and items look for the tag on what they touch).
		body.tag = head.tag = "Enemy";
		GameObject blood = new GameObject("Blood", typeof(ParticleSystem));
		blood.transform.parent = prefab.transform;
		CEnemy enemy = prefab.GetComponent<CEnemy>();
		enemy.MaxHealth = 100;
		enemy.WalkSpeed = 1;
		enemy.RunSpeed = 2;
		enemy.TurnSpeed = 2;
		enemy.Damage = 10;
		enemy.Score = 10;
		enemy.Experience = 10;
		enemy.FieldOfView = 60;
		enemy.Order = eOrder.ROAM;
		enemy.EyeHeight = 1.6f;
		// Fixed steps (1/30 s) from the start of an attack to its hit: a second.
		enemy.AttackDelay = 30;
		enemy.AttackDelay2 = 30;
		enemy.AnimList = prefab.GetComponent<Animation>();
		enemy.HeadTransform = head.transform;
		enemy.Collisions = prefab.GetComponent<CharacterController>();
		enemy.NavAgent = prefab.GetComponent<NavMeshAgent>();
		enemy.Blood = blood.GetComponent<ParticleSystem>();
		enemy.DieEffect = new GameObject("DieEffect");
		enemy.DieEffect.transform.parent = prefab.transform;
		enemy.DieEffect.SetActive(false);
		Scenery.Fill(enemy);
		return prefab;
	}

	private static void Screens(GameObject root, Player player)
	{
		Scenery.Make("GenericPopup", root, typeof(GenericPopup));
		// The revive offer, with the status bar it draws (no shop to link to in a level).
		ItemSale sale = Scenery.Make("ItemSale", root, typeof(ItemSale), typeof(StatusBar)).GetComponent<ItemSale>();
		sale.statusBar = sale.GetComponent<StatusBar>();
		SummaryScreen2 summary = Scenery.Make("SummaryScreen", root, typeof(BackgroundArea), typeof(SummaryScreen2)).GetComponent<SummaryScreen2>();
		summary.backgroundAreaController = summary.GetComponent<BackgroundArea>();
		summary.backgroundAreaController.background = Scenery.Background();
		summary.genericButton = Scenery.Button();
		summary.leaderboard = Scenery.Make("InGameLeaderboard", root, typeof(BackgroundArea), typeof(InGameLeaderboard)).GetComponent<InGameLeaderboard>();
		summary.leaderboard.backgroundAreaController = summary.leaderboard.GetComponent<BackgroundArea>();
		summary.leaderboard.summaryscreen = summary;
		// The session's earnings are the coins (the licence named Cash), as the Store's Gold.
		summary.Gold = Resources.Load("Currencies/Cash") as License;
		player.summaryScreen = summary;
		TimedEventController timed = Scenery.Make("TimedEvent", root, typeof(TimedEventController)).GetComponent<TimedEventController>();
		timed.player = player;
		player.timedEvent = timed;
	}

	// The level's boss, where the game's achievements place them: the larva king in the Cabin, the
	// Russian and her dancers in the Club, the crocodile and its bats in the Sewers, the shanty boss,
	// the rat in the Subway. One copy in its group under "Enemys", the pools of its helpers, and a
	// last wave that brings it.
	private static void Boss(string level, GameObject root, GameObject enemies)
	{
		WaveManager manager = root.transform.Find("WaveManager").GetComponent<WaveManager>();
		GameObject prefab;
		string group = "Boss";
		switch (level)
		{
			case "Cabin":
				prefab = LarvaKing(root, Pool("Larvas", enemies, Zombie(), 4, manager));
				break;
			case "Club":
				Pool("BossAdds", enemies, Zombie(), 2, manager);
				prefab = Russian();
				break;
			case "Sewers":
				Pool("BatZombies", enemies, Zombie(), 2, manager);
				prefab = Crock();
				group = "Croco_Bosses";
				break;
			case "Shanty":
				prefab = Shanty();
				group = "Shanty_boss";
				break;
			case "Subway":
				prefab = Rat();
				break;
			default:
				return;
		}
		GameObject bosses = Pool(group, enemies, prefab, 1, manager);
		List<CWave> waves = new List<CWave>(manager.waves);
		waves.Add(new CWave { Count = 1, waveType = eWaveType.Boss, spawns = new Spawn[] { new Spawn { type = bosses, percentage = 100 } } });
		manager.waves = waves.ToArray();
	}

	// A group under "Enemys" of count inactive copies of prefab, known to the wave manager.
	private static GameObject Pool(string name, GameObject enemies, GameObject prefab, int count, WaveManager manager)
	{
		GameObject group = Scenery.Make(name, enemies);
		group.SetActive(true);
		prefab.SetActive(false);
		for (int i = 0; i < count; i++)
			((GameObject)Object.Instantiate(prefab)).transform.parent = group.transform;
		List<EnemyPrefabs> prefabs = new List<EnemyPrefabs>(manager.enemyPrefabs);
		prefabs.Add(new EnemyPrefabs { type = group, prefab = prefab });
		manager.enemyPrefabs = prefabs.ToArray();
		return group;
	}

	// A boss's body and head (hit by shots), its skin, blood, the model and sound of its grab, its
	// clips (a second each; Walk and Idle loop) and the components its code reads.
	private static GameObject BossBody(string name, System.Type type, params string[] clips)
	{
		GameObject prefab = EngineLoop.CreatePrefab(name, typeof(Animation), typeof(CharacterController), typeof(NavMeshAgent),
			typeof(AudioSource), typeof(NetworkView), type);
		prefab.tag = "Enemy";
		prefab.layer = EnemyLayer;
		GameObject body = new GameObject("Body", typeof(SkinnedMeshRenderer), typeof(SphereCollider));
		GameObject head = new GameObject("Head", typeof(SphereCollider));
		body.transform.parent = head.transform.parent = prefab.transform;
		body.layer = head.layer = ShotLayer;
		new GameObject("Blood", typeof(ParticleSystem)).transform.parent = prefab.transform;
		new GameObject("TimedEvent", typeof(Animation), typeof(AudioSource)).transform.parent = prefab.transform;
		foreach (string clip in clips)
			prefab.animation.AddClip(new AnimationClip { name = clip, length = 1 }, clip);
		return prefab;
	}

	private static T Part<T>(GameObject prefab, string name) where T : Component
	{
		return prefab.transform.Find(name).GetComponent<T>();
	}

	private static GameObject Rat()
	{
		GameObject prefab = BossBody("BossRat", typeof(BossRat), "Attack", "Death", "Hit", "Roar");
		BossRat rat = prefab.GetComponent<BossRat>();
		rat.m_blood = Part<ParticleSystem>(prefab, "Blood");
		rat.m_weapon = new WeaponStats { Range = 2, Damage = 10 };
		rat.m_stats = new BossRat.Stats { maxHealth = 300, score = 100, xp = 100, reward = 50, walkSpeed = 2, minRoarDelay = 10, maxRoarDelay = 20 };
		Scenery.Fill(rat);
		return prefab;
	}

	private static GameObject Crock()
	{
		GameObject prefab = BossBody("Crock", typeof(Crock), "Attack", "Death", "Hit", "Charge");
		Crock crock = prefab.GetComponent<Crock>();
		crock.MaxHealth = 300;
		crock.Score = 100;
		crock.Experience = 100;
		crock.CashReward = 50;
		crock.SpeedWalk = 2;
		crock.Weapon = new WeaponStats { Range = 2, Damage = 10 };
		crock.ChargeAnim = prefab.animation.GetClip("Charge");
		crock.Blood = Part<ParticleSystem>(prefab, "Blood");
		crock.Skin = prefab.transform.Find("Body").gameObject;
		crock.TimedEventAnimation = Part<Animation>(prefab, "TimedEvent");
		crock.QuickTimeBGMusic = Part<AudioSource>(prefab, "TimedEvent");
		Scenery.Fill(crock);
		return prefab;
	}

	private static GameObject Shanty()
	{
		GameObject prefab = BossBody("ShantyBoss", typeof(ShantyBoss), "Fire_prepare", "Fire", "Melee", "Throw", "Reload", "Death", "Hit");
		ShantyBoss boss = prefab.GetComponent<ShantyBoss>();
		boss.MaxHealth = 300;
		boss.Score = 100;
		boss.Experience = 100;
		boss.CashReward = 50;
		boss.MeleeDamage = 10;
		boss.Weapon = new WeaponStats { Range = 8, Damage = 5, FirerateDelay = 200 };
		boss.FireMask = 1 << PlayerLayer;
		boss.MeleeAnimation = prefab.animation.GetClip("Melee");
		boss.ThrowAnimation = prefab.animation.GetClip("Throw");
		boss.ReloadAnimation = prefab.animation.GetClip("Reload");
		boss.Blood = Part<ParticleSystem>(prefab, "Blood");
		boss.Skin = prefab.transform.Find("Body").gameObject;
		boss.FirePath = Projectile(prefab, "FirePath").AddComponent<LineRenderer>();
		boss.GrenadeProjectile = Projectile(prefab, "Grenade").AddComponent<WeaponProjectile>();
		boss.SmokeProjectile = Projectile(prefab, "Smoke").AddComponent<WeaponProjectile>();
		boss.GrenadeProjectile.damageTargets = 1 << PlayerLayer;
		boss.SmokeProjectile.damageTargets = 1 << PlayerLayer;
		Scenery.Fill(boss);
		return prefab;
	}

	// A thrown or spat object the boss carries until it lets it go.
	private static GameObject Projectile(GameObject prefab, string name)
	{
		GameObject go = new GameObject(name, typeof(Rigidbody), typeof(SphereCollider), typeof(NetworkView));
		go.transform.parent = prefab.transform;
		return go;
	}

	// The larva king hides under the ground (a sphere below the cabin, its top the floor) until the
	// player cannot see it; it comes up in front of the player. Its larvas come from their own spawn
	// point.
	private static GameObject LarvaKing(GameObject root, GameObject larvas)
	{
		GameObject ground = Scenery.Make("Ground", root.transform.Find("Level").gameObject, typeof(SphereCollider));
		ground.GetComponent<SphereCollider>().radius = 1000;
		ground.transform.position = new Vector3(0, -1000, 0);
		GameObject spawn = Scenery.Make("Larvas", root.transform.Find("Level/SpawnPoints").gameObject, typeof(SpawnPoint));
		spawn.GetComponent<SpawnPoint>().categorySpecific = larvas;
		GameObject prefab = BossBody("LarvaKing", typeof(LarvaKing), "Attack", "Attack2", "Death", "Hit");
		prefab.transform.position = new Vector3(0, 0, 8);
		prefab.transform.rotation = Quaternion.Euler(0, 180, 0);
		LarvaKing king = prefab.GetComponent<LarvaKing>();
		king.MaxHealth = 300;
		king.Score = 100;
		king.Experience = 100;
		king.CashReward = 50;
		king.Weapon = new WeaponStats { Damage = 10 };
		king.Blood = Part<ParticleSystem>(prefab, "Blood");
		king.SpitProjectile = Projectile(prefab, "Spit").AddComponent<WeaponProjectile>();
		king.SpitProjectile.damageTargets = 1 << PlayerLayer;
		king.larvaSpawn = spawn.GetComponent<SpawnPoint>();
		Scenery.Fill(king);
		return prefab;
	}

	// The Russian comes out of her smoke near the player, winds up and charges; hidden, she sends
	// her dancers.
	private static GameObject Russian()
	{
		GameObject prefab = BossBody("Russian", typeof(Russian), "Appear", "Hide", "Death", "Hit", "Attack", "Prepare", "Charge", "ChargeAttack", "Recover");
		Russian boss = prefab.GetComponent<Russian>();
		boss.MaxHealth = 300;
		boss.Score = 100;
		boss.Experience = 100;
		boss.CashReward = 50;
		boss.ChargeSpeed = 6;
		boss.ChargeLoadTime = 1;
		boss.DamageToInterupt = 100;
		boss.Weapon = new WeaponStats { Range = 2, Damage = 10 };
		Animation clips = prefab.animation;
		boss.IdleAnim = clips["Idle"].clip;
		boss.WalkAnim = clips["Walk"].clip;
		boss.AppearAnim = clips.GetClip("Appear");
		boss.HideAnim = clips.GetClip("Hide");
		boss.DeathAnim = clips.GetClip("Death");
		boss.HitAnim = clips.GetClip("Hit");
		boss.AttackAnim = clips.GetClip("Attack");
		boss.PrepareChargeAnim = clips.GetClip("Prepare");
		boss.ChargeAnim = clips.GetClip("Charge");
		boss.ChargeAttackAnim = clips.GetClip("ChargeAttack");
		boss.RecoverAnim = clips.GetClip("Recover");
		boss.AnimList = clips;
		boss.Collisions = prefab.GetComponent<CharacterController>();
		boss.NavAgent = prefab.GetComponent<NavMeshAgent>();
		boss.Blood = Part<ParticleSystem>(prefab, "Blood");
		boss.Skin = prefab.transform.Find("Body").gameObject;
		boss.TimedEventAnimation = Part<Animation>(prefab, "TimedEvent");
		boss.SlowMotion = Part<AudioSource>(prefab, "TimedEvent");
		boss.SmokeScreen = new GameObject("SmokeScreen");
		boss.SmokeScreen.transform.parent = prefab.transform;
		Scenery.Fill(boss);
		return prefab;
	}
}
