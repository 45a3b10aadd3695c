// The stage levels 1-3 (Jungle, SeaBase, FrontLine) and the robot part prefabs the catalog holds.
using UnityEngine;

public static partial class Scenes
{
	/// A stage: the robot spawns at the origin, mobs come from six spawn points 14 units around it.
	private static void BuildStage(int level)
	{
		GameObject go = new GameObject("StartStage");
		StartStage stage = go.AddComponent<StartStage>();
		stage.mapType = (RobotSelection.AchMapType)level;
		stage.maxMobCount = 4 + level;
		stage.robotSelection = BuildCatalog(Engine.Prefab("RobotSelection")).gameObject;
		stage.ironSlaysMain = BuildMain(Engine.Prefab("IronSlaysMain")).gameObject;

		GameObject pivot = new GameObject("CameraPivot");
		pivot.AddComponent<FollowTransform>();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 14, -10);
		camera.transform.rotation = Quaternion.Euler(55, 0, 0);
		camera.transform.parent = pivot.transform;

		// The HUD: sticks at the bottom corners, HP cells and the scores at the top, slots beside the right stick.
		GameObject sticks = new GameObject("DualJoysticks");
		GameObject leftStick = StageGui("LeftJoystick", 0, 0, new Rect(40, 40, 160, 160), true);
		leftStick.AddComponent<Joystick>();
		leftStick.transform.parent = sticks.transform;
		GameObject rightStick = StageGui("RightJoystick", 1, 0, new Rect(-200, 40, 160, 160), true);
		rightStick.AddComponent<Joystick>();
		rightStick.transform.parent = sticks.transform;

		GameObject hpBar = new GameObject("HpBar");
		Texture hpFull = new Texture("HpFull", 24, 24);
		Texture hpEmpty = new Texture("HpEmpty", 24, 24);
		for (int i = 0; i < 10; ++i) {
			GameObject cell = StageGui("HpCell" + (i + 1), 0, 1, new Rect(20 + i * 28, -50, 24, 24), true);
			HpCell hpCell = cell.AddComponent<HpCell>();
			hpCell.index = i;
			hpCell.fullTexture = hpFull;
			hpCell.emptyTexture = hpEmpty;
			cell.guiTexture.texture = hpEmpty;
			cell.transform.parent = hpBar.transform;
		}

		stage.displayScore = Numbers("Score", 660, 580).gameObject;
		GameObject scores = new GameObject("PlayerScores");
		scores.tag = "PlayerScores";
		scores.AddComponent<GUIText>();
		scores.AddComponent<PlayerScores>();
		stage.slot1 = StageGui("slot1", 1, 0, new Rect(-300, 40, 80, 80), false);
		stage.slot2 = StageGui("slot2", 1, 0, new Rect(-300, 130, 80, 80), false);

		GameObject battleStart = new GameObject("BattleStartScene");
		StageGui("BattleStart", 0.5f, 0.5f, new Rect(-240, -60, 480, 120), false).transform.parent = battleStart.transform;
		StageGui("LoadingBg", 0, 0, new Rect(0, 0, 960, 640), true).AddComponent<Loading>();
		StageGui("LoadingTitle", 0.5f, 0.5f, new Rect(-200, -40, 400, 80), true).AddComponent<Loading>();

		// The arena: bounds, spawn points (one with a handle), pickups and a prop.
		for (int i = 0; i < 4; ++i) {
			GameObject bound = new GameObject("OutOfBoundBox");
			bound.transform.position = Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 130);
			StageCollider(bound, 100, true);
			bound.AddComponent<OutOfBoundBox>();
		}

		// Each spawn point has a handle whose marker shows while the point's mob lives.
		GameObject spawnEffect = StageEffect("SpawnEffect");
		for (int i = 0; i < 6; ++i) {
			GameObject point = new GameObject("SpawnPoint" + (i + 1));
			point.tag = "SpawnPoint";
			point.transform.position = Quaternion.Euler(0, 60 * i, 0) * new Vector3(0, 0, 14);
			point.transform.rotation = Quaternion.Euler(0, 60 * i + 180, 0);
			SpawnPoint spawnPoint = point.AddComponent<SpawnPoint>();
			spawnPoint.spawnEffect = spawnEffect;
			spawnPoint.mobHandle = new GameObject("MobHandle" + (i + 1));
			GameObject marker = new GameObject("MobMarker" + (i + 1));
			marker.AddComponent<MeshRenderer>();
			marker.transform.parent = spawnPoint.mobHandle.transform;
			spawnPoint.mobHandle.AddComponent<MobHandle>();
		}

		GameObject waves = new GameObject("SpawnWave");
		SpawnWave spawnWave = waves.AddComponent<SpawnWave>();
		spawnWave.mobs = new GameObject[] { MobPrefab("Mob", false), MobPrefab("Mob", false), MobPrefab("Boss", true) };
		spawnWave.waves = new SpawnWave.WaveProperty[] { new SpawnWave.WaveProperty(), new SpawnWave.WaveProperty() };
		spawnWave.waves[0].timeToSpawn = 4;
		spawnWave.waves[0].numOfMob = 2;
		spawnWave.waves[1].timeToSpawn = 10;
		spawnWave.waves[1].numOfMob = 2 + level;

		StageItem("ItemCoolDown", new Vector3(6, 0, 6), StartStage.BuffType.CoolDown, 1, 0, 10);
		StageItem("ItemExplode", new Vector3(-6, 0, 6), StartStage.BuffType.Explode, 12, 10, 1);
		StageItem("ItemFirePower", new Vector3(0, 0, -7), StartStage.BuffType.FirePower, 1, 0, 10);

		GameObject props = new GameObject("Props");
		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(7, 0, -5);
		crate.transform.parent = props.transform;
		crate.AddComponent<MeshRenderer>();
		crate.AddComponent<Animation>().AddClip("broken", 1);
		StageCollider(crate, 1, true);
		crate.AddComponent<Props>();
	}

	/// The robot body with the bones the scripts attach parts to: with stage true the playable prefab
	/// (Player and its controls), else the factory's display model.
	public static GameObject BodyPrefab(string name, bool stage)
	{
		GameObject body = Engine.Prefab(name);
		Transform spine = StageBone(StageBone(StageBone(body.transform, "Bip001", new Vector3(0, 1, 0)), "Bip001 Pelvis", Vector3.zero), "Bip001 Spine", new Vector3(0, 0.2f, 0));
		StageBone(spine, "Bip001 Z Booster", new Vector3(0, 0.2f, -0.5f));
		StageBone(spine, "ShouldergunL", new Vector3(-0.5f, 0.5f, 0));
		StageBone(spine, "ShouldergunR", new Vector3(0.5f, 0.5f, 0));
		Transform neck = StageBone(spine, "Bip001 Neck", new Vector3(0, 0.4f, 0));
		Transform hand = StageBone(StageBone(StageBone(StageBone(neck, "Bip001 R Clavicle", new Vector3(0.3f, 0, 0)), "Bip001 R UpperArm", new Vector3(0.2f, -0.2f, 0)), "Bip001 R Forearm", new Vector3(0, -0.3f, 0.2f)), "Bip001 R Hand", new Vector3(0, 0, 0.2f));
		StageBone(hand, "GunTip01", new Vector3(0, 0, 0.5f));
		StageBone(StageBone(StageBone(neck, "Bip001 L Clavicle", new Vector3(-0.3f, 0, 0)), "Bip001 L UpperArm", new Vector3(-0.2f, -0.2f, 0)), "Bip001 L Forearm", new Vector3(0, -0.3f, 0.2f));
		StageBone(body.transform, "Mesh", Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		if (!stage) {
			return body;
		}

		body.tag = "Player";
		StageBone(body.transform, "Shadow", Vector3.zero).gameObject.AddComponent<Projector>();
		Animation animation = body.AddComponent<Animation>();
		animation.AddClip("idle", 1);
		animation.AddClip("run", 1);
		animation.AddClip("hit", 0.5f);
		animation.AddClip(Player.attack_anim, 0.5f);
		StageCollider(body, 1, false);
		body.AddComponent<CameraRelativeControl>();
		body.AddComponent<AnimationController>();
		Player player = body.AddComponent<Player>();
		// The player's effects stay parked inactive until a hit or the explosion.
		player.hitEffect = StageEffect(name + " Hit");
		player.hitEffect.active = false;
		player.DestroyEffect = StageEffect(name + " Explode");
		player.DestroyEffect.active = false;
		return body;
	}

	/// A booster; its collider sits on a child tagged "Booster".
	public static GameObject BoosterPrefab(string name)
	{
		GameObject booster = Engine.Prefab(name);
		booster.AddComponent<MeshRenderer>();
		booster.AddComponent<Booster>();
		GameObject hit = StageBone(booster.transform, "BoosterCollider", Vector3.zero).gameObject;
		hit.tag = "Booster";
		StageCollider(hit, 0.8f, true);
		return booster;
	}

	/// A main gun (child "Fire") or, with shoulder true, a shoulder gun (child "GunFire"), with its
	/// bullet and the bursting super bullet.
	public static GameObject GunPrefab(string name, bool shoulder)
	{
		GameObject gun = Engine.Prefab(name);
		gun.AddComponent<MeshRenderer>();
		StageBone(gun.transform, shoulder ? "GunFire" : "Fire", new Vector3(0, 0, 0.5f)).gameObject.AddComponent<MeshRenderer>();
		Gun gunScript = gun.AddComponent<Gun>();
		gunScript.gunProperty.bullet = StageBullet(name + " Bullet", 0);
		gunScript.gunProperty.bullet_super = StageBullet(name + " Super Bullet", 3);
		return gun;
	}

	/// A sword with its trail and swing sound.
	public static GameObject SwordPrefab(string name)
	{
		GameObject sword = Engine.Prefab(name);
		sword.tag = "Sword";
		sword.AddComponent<MeshRenderer>();
		sword.AddComponent<AudioSource>().clip = new AudioClip("swing");
		sword.AddComponent<Sword>();
		StageBone(sword.transform, "TrailRender", new Vector3(0, 0, 1)).gameObject.AddComponent<TrailRenderer>();
		return sword;
	}

	private static GameObject MobPrefab(string name, bool boss)
	{
		GameObject mob = Engine.Prefab(name);
		mob.tag = boss ? "Boss" : "Mob";
		StageBone(mob.transform, "Mesh", Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		Animation animation = mob.AddComponent<Animation>();
		animation.AddClip("run", 1);
		animation.AddClip("hitted", 0.3f);
		animation.AddClip("idle", 1);
		animation.AddClip("die", 0.5f);
		StageCollider(mob, boss ? 1.5f : 0.8f, false);
		Mob01 mobScript = mob.AddComponent<Mob01>();
		mobScript.gravity = -1;
		mobScript.speed = boss ? 1.5f : 2.5f;
		mobScript.rotationSpeed = 5;
		mobScript.lives = boss ? 20 : 3;
		mobScript.score = boss ? 100 : 10;
		mobScript.icon = new Texture(name + " icon", 32, 32);
		mobScript.hitEffect = StageEffect(name + " Hit");
		mobScript.explodeEffect = StageEffect(name + " Explode");
		return mob;
	}

	/// A bullet: Bullet on the root, the hit collider on a child tagged "Bullet".
	private static GameObject StageBullet(string name, float effectRange)
	{
		GameObject bullet = Engine.Prefab(name);
		bullet.AddComponent<Bullet>().effectRange = effectRange;
		GameObject hit = StageBone(bullet.transform, "Sphere00", Vector3.zero).gameObject;
		hit.tag = "Bullet";
		hit.AddComponent<MeshRenderer>();
		StageCollider(hit, 0.3f, true);
		return bullet;
	}

	private static void StageItem(string name, Vector3 position, StartStage.BuffType type, float value, int value2, float time)
	{
		GameObject go = new GameObject(name);
		go.tag = "DropDownItem";
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		StageCollider(go, 1, true);
		Item item = go.AddComponent<Item>();
		item.buffType = type;
		item.buffValue = value;
		item.buffValue2 = value2;
		item.buffTime = time;
		item.playerBuffEffect = StageEffect(type + "Effect");
	}

	private static GameObject StageEffect(string name)
	{
		return Engine.Prefab(name);
	}

	private static Transform StageBone(Transform parent, string name, Vector3 localPosition)
	{
		GameObject bone = new GameObject(name);
		bone.transform.parent = parent;
		bone.transform.localPosition = localPosition;
		return bone.transform;
	}

	private static void StageCollider(GameObject go, float radius, bool trigger)
	{
		Collider collider;
		if (go.tag == "Player" || go.tag == "Mob" || go.tag == "Boss") {
			collider = go.AddComponent<CharacterController>();
		}
		else {
			collider = go.AddComponent<Collider>();
		}
		collider.radius = radius;
		collider.isTrigger = trigger;
	}

	/// A GUITexture at a screen fraction plus an inset in pixels, with a blank texture of its name.
	private static GameObject StageGui(string name, float x, float y, Rect inset, bool enabled)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		GUITexture gui = go.AddComponent<GUITexture>();
		gui.texture = new Texture(name, (int)inset.width, (int)inset.height);
		gui.pixelInset = inset;
		gui.enabled = enabled;
		return go;
	}
}
