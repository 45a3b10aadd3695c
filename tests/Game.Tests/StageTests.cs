/*
 * The stage tests drive levels 1 to 3 through the Engine harness. Level loads a level straight
 * after clearing saves, and FromFactory sets parts on RobotSelection in level 0 before loading
 * level 1. After a 3.2 s intro, input comes as touches at the left stick (120,120) and the right
 * stick (840,120). RunUntil, Shots and Mobs poll the scene once per frame. Results come from the
 * robot's components, static counters on StartStage and Player, HP bar textures and the saved
 * "IrMain" record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stage (levels 1-3): its jobs and the rules under them, driven by the sticks, pause and frames.
public class StageTests
{
	/// <summary>
	/// Every step in these tests advances time by this one frame, so durations are counted in
	/// frames of 1/30 s.
	/// </summary>
	private const float Frame = 1 / 30f;

	// A new game started straight on a level: body, booster (1 slot) and main weapon 0, no sub weapons.
	private static StartStage Level(int level)
	{
		Engine.Reset();
		// With no prefs file, each level starts from new-game progress.
		System.IO.File.Delete(PlayerPrefs.path);
		Scenes.Register();
		Engine.LoadLevel(level);
		// One frame lets StartStage exist before it is looked up by name.
		Engine.Step(Frame);
		return GameObject.Find("StartStage").GetComponent<StartStage>();
	}

	// The parts chosen in the factory, then the Jungle loaded as EnterGameLevel loads it.
	private static StartStage FromFactory(int booster, int subA, int subB, int core, bool autoAim, int mainWeapon = 0)
	{
		Engine.Reset();
		System.IO.File.Delete(PlayerPrefs.path);
		Scenes.Register();
		Engine.LoadLevel(0);
		Engine.Step(Frame);
		// Every part is set on the selection before LoadLevel(1), since level 1 builds the robot
		// from it.
		RobotSelection selection = GameObject.FindWithTag("RobotSelection").GetComponent<RobotSelection>();
		selection.SetBoosterId(booster);
		selection.SetSubWeaponAId(subA);
		selection.SetSubWeaponBId(subB);
		selection.SetCoreId(core);
		selection.SetMainWeaponId(mainWeapon);
		selection.SetAutoAim(autoAim);
		Engine.LoadLevel(1);
		Engine.Step(Frame);
		return GameObject.Find("StartStage").GetComponent<StartStage>();
	}

	private static GameObject Robot()
	{
		return GameObject.FindWithTag("Player");
	}

	private static bool RunUntil(Func<bool> done, float seconds)
	{
		// The condition is checked before each step, so one already true costs no frame; the final
		// check after the loop covers the last step. For 2 s this is about 60 steps.
		for (float t = 0; t < seconds; t += Frame) {
			if (done()) {
				return true;
			}
			Engine.Step(Frame);
		}
		return done();
	}

	// Holds the left stick toward a point on the ground (the camera looks along +z).
	private static void Walk(Vector3 target)
	{
		// Flattening and normalising gives a drag of 80 pixels whatever the distance; screen x
		// maps to world x and screen y to world z.
		Vector3 dir = target - Robot().transform.position;
		dir.y = 0;
		dir = dir.normalized;
		Engine.Touch(120, 120);
		Engine.Drag(120 + dir.x * 80, 120 + dir.z * 80);
	}

	private static List<Mob01> Mobs()
	{
		List<Mob01> mobs = new List<Mob01>();
		// Keys are GameObjects; the truth test skips destroyed ones and the active check skips
		// parked ones.
		foreach (DictionaryEntry pair in StartStage.activeMobs) {
			GameObject mob = (GameObject)pair.Key;
			if (mob && mob.active) {
				mobs.Add(mob.GetComponent<Mob01>());
			}
		}
		return mobs;
	}

	// Counts the bullets of each kind that appear over the given time, and as "hit " + name those that
	// vanish inside the arena: they hit a mob (the bounds lie 50 out).
	private static Dictionary<string, int> Shots(float seconds)
	{
		Dictionary<string, int> shots = new Dictionary<string, int>();
		HashSet<GameObject> flying = new HashSet<GameObject>();
		// Bullets already flying are seeded here so they are not counted as new in the first
		// frame.
		foreach (GameObject hit in GameObject.FindGameObjectsWithTag("Bullet")) {
			// The tagged object is a child; its parent carries the bullet's name, such as "Rifle
			// Bullet(Clone)".
			flying.Add(hit.transform.parent.gameObject);
		}
		for (float t = 0; t < seconds; t += Frame) {
			Engine.Step(Frame);
			HashSet<GameObject> now = new HashSet<GameObject>();
			foreach (GameObject hit in GameObject.FindGameObjectsWithTag("Bullet")) {
				GameObject bullet = hit.transform.parent.gameObject;
				now.Add(bullet);
				if (!flying.Contains(bullet)) {
					Add(shots, bullet.name);
				}
			}
			foreach (GameObject bullet in flying) {
				// The position read is where the bullet was left when it vanished; inside 40 it
				// cannot have reached the bounds.
				if (!now.Contains(bullet) && bullet.transform.position.magnitude < 40) {
					Add(shots, "hit " + bullet.name);
				}
			}
			flying = now;
		}
		return shots;
	}

	private static void Add(Dictionary<string, int> shots, string name)
	{
		int n;
		// A missing name leaves n at 0, so the first add stores 1.
		shots.TryGetValue(name, out n);
		shots[name] = n + 1;
	}

	private static int Count(Dictionary<string, int> shots, string name)
	{
		int n;
		// Clones carry the "(Clone)" suffix, and a hit key passes through too: "hit Left Pod
		// Bullet" becomes "hit Left Pod Bullet(Clone)", matching "hit " plus the bullet's name.
		shots.TryGetValue(name + "(Clone)", out n);
		return n;
	}

	private static int FullCells()
	{
		int full = 0;
		foreach (HpCell cell in GameObject.Find("HpBar").GetComponentsInChildren<HpCell>()) {
			// A cell counts as full only by the name of the texture it shows.
			if (cell.guiTexture.texture.name == "HpFull") {
				full++;
			}
		}
		return full;
	}

	// Kill counts of the Jungle in the saved record: gun/sword/bomb x mob/boss.
	private static string[] JungleKills()
	{
		// The kills sit in the record's fourth field; by the order above, index 4 is bomb kills of
		// mobs.
		return PlayerPrefs.GetString("IrMain").Split(';')[3].Split(',');
	}

	[Fact]
	public void S1_TheChosenRobotSpawnsArmedAndTheSticksShowAfterTheIntro()
	{
		// Booster 1 with sub weapons 0 and 1, core 0 and auto-aim on.
		StartStage stage = FromFactory(1, 0, 1, 0, true);
		GameObject robot = Robot();
		Transform spine = robot.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
		Assert.NotNull(spine.Find("Booster Twin(Clone)"));
		Assert.NotNull(spine.Find("Left Pod(Clone)"));
		Assert.NotNull(spine.Find("Right Missile(Clone)"));
		Assert.NotNull(robot.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Rifle(Clone)"));
		Assert.NotNull(robot.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Rifle Sword(Clone)"));
		Assert.NotNull(robot.GetComponent("Shooting"));
		Assert.NotNull(robot.GetComponent("Wielding"));
		Assert.NotNull(robot.GetComponent("ShoulderGunRShooting"));
		Assert.NotNull(robot.GetComponent("AutoAim"));
		// Body 3 armor, 2 speed; the twin booster adds 1 speed; its 2 slots leave the core out.
		Assert.Equal(3, robot.GetComponent<Player>().GetArmor());
		Assert.Equal(3, robot.GetComponent<Player>().GetSpeed());
		// Both sticks stay hidden during the intro.
		Assert.False(GameObject.Find("LeftJoystick").guiTexture.enabled);

		// At 1 s the BattleStart banner is up; at 3.2 s play begins, the sticks show and the
		// banner goes.
		Engine.Run(1);
		Assert.True(GameObject.Find("BattleStart").guiTexture.enabled);
		Engine.Run(2.2f);
		Assert.Equal(StartStage.StageState.Start, stage.GetStageState());
		Assert.True(GameObject.Find("LeftJoystick").guiTexture.enabled);
		Assert.True(GameObject.Find("RightJoystick").guiTexture.enabled);
		Assert.False(GameObject.Find("BattleStart").guiTexture.enabled);
	}

	[Theory]
	[InlineData(0, true, false, 3, 3)]
	[InlineData(1, true, true, 3, 3)]
	[InlineData(2, true, true, 4, 5)]
	public void TheBoosterSlotsGateTheSubWeaponsAndTheCore(int booster, bool left, bool right, int armor, int speed)
	{
		// Both sub weapons are asked for, so only the booster's slots decide which appear; with
		// booster 2 the core's stats also join, giving armor 4 and speed 5.
		FromFactory(booster, 0, 0, 0, false);
		GameObject robot = Robot();
		Transform spine = robot.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine");
		Assert.Equal(left, spine.Find("Left Pod(Clone)") != null);
		Assert.Equal(right, spine.Find("Right Pod(Clone)") != null);
		Assert.Equal(armor, robot.GetComponent<Player>().GetArmor());
		Assert.Equal(speed, robot.GetComponent<Player>().GetSpeed());
		// With auto-aim off in the factory, no AutoAim component is added.
		Assert.Null(robot.GetComponent("AutoAim"));
	}

	[Fact]
	public void S2_TheLeftStickMovesTheRobotAtItsSpeedAndTheCameraFollows()
	{
		Level(1);
		Engine.Run(3.2f);
		Engine.Touch(120, 120);
		// Dragging 80 pixels up from the touch point pushes the robot along +z.
		Engine.Drag(120, 200);
		Engine.Run(1);
		Vector3 p = Robot().transform.position;
		// Speed 3: body 2 + booster 1, about one second of play.
		Assert.InRange(p.z, 2.6f, 3.1f);
		// The last argument is decimal precision: x stays 0 to one place.
		Assert.Equal(0, p.x, 1);
		Assert.Equal(0, Robot().transform.eulerAngles.y, 1);
		Assert.True((GameObject.Find("CameraPivot").transform.position - p).magnitude < 0.2f);

		// The same touch dragged right turns the robot to a yaw of 90 and moves it along +x.
		Engine.Drag(200, 120);
		Engine.Run(1);
		Assert.InRange(Robot().transform.position.x, 2.6f, 3.1f);
		Assert.Equal(90, Robot().transform.eulerAngles.y, 1);
		// After release, another second leaves x in the same range, so movement stops with the
		// stick.
		Engine.Release();
		Engine.Run(1);
		Assert.InRange(Robot().transform.position.x, 2.6f, 3.1f);
	}

	[Fact]
	public void S3_TheRightStickFiresTheMainGunAndTheShoulderGuns()
	{
		// Core -1 puts no core on the robot.
		FromFactory(1, 0, 0, -1, true);
		Engine.Run(3.2f);
		Engine.Touch(840, 120);
		// The rifle's first shot comes 5 s into the level, the pods' one a second.
		Dictionary<string, int> shots = Shots(2.5f);
		// The window runs from 3.2 s to 5.7 s: the rifle's first shot at 5 s gives 1, and the pods
		// at one a second give 3 each.
		Assert.Equal(1, Count(shots, "Rifle Bullet"));
		Assert.Equal(3, Count(shots, "Left Pod Bullet"));
		Assert.Equal(3, Count(shots, "Right Pod Bullet"));
		Engine.Release();
		// With the stick released, nothing fires for 6 s.
		shots = Shots(6);
		Assert.Equal(0, Count(shots, "Rifle Bullet") + Count(shots, "Left Pod Bullet") + Count(shots, "Right Pod Bullet"));
		// Held again, auto-aim turns the robot to the mobs, and the pods' bullets hit them from 1.7 above their feet.
		Engine.Touch(840, 120);
		Dictionary<string, int> hits = Shots(10);
		Assert.True(Count(hits, "hit Left Pod Bullet") + Count(hits, "hit Right Pod Bullet") > 0);
	}

	[Fact]
	public void TheMainGunFiresAtItsRateAndSpreadsItsBullets()
	{
		// The blaster, equipped in the factory: a volley of 3 bullets 30 degrees wide every 5 s.
		FromFactory(0, -1, -1, -1, false, 1);
		Engine.Run(3.2f);
		Engine.Touch(840, 120);
		// The truth test of the found object ends the wait on the first frame a bullet exists.
		Assert.True(RunUntil(delegate { return GameObject.FindWithTag("Bullet"); }, 2.5f));
		float facing = Robot().transform.eulerAngles.y;
		List<float> yaws = new List<float>();
		foreach (GameObject hit in GameObject.FindGameObjectsWithTag("Bullet")) {
			// Adding 360 before the modulo keeps angles in 0 to 360, so a bullet 15 degrees left
			// of facing reads as 345.
			yaws.Add((float)Math.Round((hit.transform.eulerAngles.y - facing + 360) % 360));
		}
		yaws.Sort();
		Assert.Equal(new List<float> { 0, 15, 345 }, yaws);
		// The next volley is due 5 s after the first, so none falls in the next 4.8 s and three
		// come in the 0.4 s after.
		Assert.Equal(0, Count(Shots(4.8f), "Blaster Bullet"));
		Assert.Equal(3, Count(Shots(0.4f), "Blaster Bullet"));
	}

	[Fact]
	public void TheShoulderGunsKeepToTheirCoolDownUnlessTheCoolDownBuffIsOn()
	{
		FromFactory(0, 0, -1, -1, true);
		Engine.Run(3.2f);
		// With booster 0 only the first slot's icon shows.
		Assert.True(GameObject.Find("slot1").guiTexture.enabled);
		Assert.False(GameObject.Find("slot2").guiTexture.enabled);
		Engine.Touch(840, 120);
		// freq 1, gauge 100, 25 a shot, 10 back a second: 6 shots in 6 s, then one every 2.5 s.
		Assert.Equal(6, Count(Shots(6), "Left Pod Bullet"));
		// The slot icon is hidden once the gauge has been drawn down.
		Assert.False(GameObject.Find("slot1").guiTexture.enabled);
		Assert.Equal(2, Count(Shots(5.5f), "Left Pod Bullet"));

		// The CoolDown item: no gauge for its 10 s, one shot a second.
		FromFactory(0, 0, -1, -1, true);
		Engine.Run(3.2f);
		Walk(GameObject.Find("ItemCoolDown").transform.position);
		Assert.True(RunUntil(delegate { return Robot().GetComponent<Player>().GetBuff() == StartStage.BuffType.CoolDown; }, 4));
		Engine.Release();
		// One released frame lets the right stick's next touch start fresh.
		Engine.Step(Frame);
		Engine.Touch(840, 120);
		// At one shot a second, 9 s gives 9 shots, and the slot icon stays shown because the gauge
		// is not used.
		Assert.Equal(9, Count(Shots(9), "Left Pod Bullet"));
		Assert.True(GameObject.Find("slot1").guiTexture.enabled);
		Engine.Release();
		// Within 2 s more the buff's 10 s run out and it returns to Undefined.
		Assert.True(RunUntil(delegate { return Robot().GetComponent<Player>().GetBuff() == StartStage.BuffType.Undefined; }, 2));
	}

	[Fact]
	public void S4_WavesBringMobsThatChaseAndDieUnderFireForScoreAndKillRecords()
	{
		StartStage stage = Level(1);
		Engine.Run(3.2f);
		// No mob spawns during the intro.
		Assert.Empty(Mobs());
		Assert.True(RunUntil(delegate { return Mobs().Count > 0; }, 2));
		Mob01 first = Mobs()[0];
		Assert.Equal(Mob01.State.Spawning, first.GetState());
		Vector3 spawned = first.transform.position;
		Engine.Run(2.5f);
		Assert.Equal(Mob01.State.Attacking, first.GetState());
		// While attacking, the mob has moved more than 1 closer to the origin, where the robot
		// starts.
		Assert.True(first.transform.position.magnitude < spawned.magnitude - 1);
		// Lifted 1 off the ground, it falls at its gravity of 1 a second, not 1 a frame.
		first.transform.position += Vector3.up;
		Engine.Step(Frame);
		// One frame at 1 per second lowers it by about 0.033, to about 0.967.
		Assert.InRange(first.transform.position.y, 0.9f, 0.99f);

		Engine.Touch(840, 120);
		Assert.True(RunUntil(delegate { return Player.score > 0; }, 20));
		// Every kill adds a multiple of 10, so the total does too.
		Assert.Equal(0, Player.score % 10);
		Assert.True(RunUntil(delegate { return stage.GetStageState() == StartStage.StageState.GameOver; }, 30));
		string[] kills = JungleKills();
		// Gun and sword kills of mobs score 10 each and of bosses 100 each: 3 mob kills and 1 boss
		// kill give 130.
		Assert.Equal(Player.score, 10 * (int.Parse(kills[0]) + int.Parse(kills[2])) + 100 * (int.Parse(kills[1]) + int.Parse(kills[3])));
	}

	[Fact]
	public void NoMoreMobsThanTheCapAreOut()
	{
		StartStage stage = Level(1);
		// The level sets its cap to 5.
		Assert.Equal(5, stage.maxMobCount);
		int most = 0;
		RunUntil(delegate {
			// Every frame, the static count must equal the number of live mobs found in
			// activeMobs.
			Assert.Equal(Mobs().Count, StartStage.mobCount);
			most = Math.Max(most, StartStage.mobCount);
			return stage.GetStageState() == StartStage.StageState.GameOver;
		}, 40);
		// Over the whole level, the count reaches the cap exactly.
		Assert.Equal(5, most);
	}

	[Fact]
	public void AHitStunsAMobAndTheLastHitKillsItWithAnExplosion()
	{
		Level(1);
		Engine.Run(3.2f);
		Engine.Touch(840, 120);
		Mob01 hit = null;
		Assert.True(RunUntil(delegate {
			foreach (Mob01 mob in Mobs()) {
				if (mob.GetState() == Mob01.State.BeingHit) {
					hit = mob;
				}
			}
			return hit != null;
		}, 15));
		Vector3 stunned = hit.transform.position;
		Engine.Step(Frame);
		// A stunned mob does not move on the next frame.
		Assert.Equal(stunned, hit.transform.position);
		Engine.Run(0.3f);
		// Within 0.3 s it is back to attacking.
		Assert.Equal(Mob01.State.Attacking, hit.GetState());

		Mob01 dying = null;
		Assert.True(RunUntil(delegate {
			foreach (Mob01 mob in Mobs()) {
				if (mob.GetState() == Mob01.State.Destroyed) {
					dying = mob;
				}
			}
			return dying != null;
		}, 15));
		int score = Player.score;
		int count = StartStage.mobCount;
		// A mob in the Destroyed state has 0 lives.
		Assert.Equal(0, dying.GetLives());
		Engine.Run(0.6f);
		Assert.False(dying.gameObject.active);
		// After 0.6 s the dead mob is inactive and parked at (0, 500, 0).
		Assert.Equal(new Vector3(0, 500, 0), dying.transform.position);
		Assert.Equal(score, Player.score);
		// At most one more mob can have come out meanwhile.
		Assert.True(StartStage.mobCount < count + 2);
		// The explosion takes its name from the mob's tag.
		Assert.NotNull(GameObject.Find(dying.tag + " Explode(Clone)"));
	}

	[Fact]
	public void S5_MobsCostLivesTheRobotBlinksAndAtNoLivesTheStageEndsInTheFactory()
	{
		StartStage stage = Level(1);
		Engine.Run(3.2f);
		// The HP bar starts with three full cells, one per life.
		Assert.Equal(3, FullCells());
		Assert.True(RunUntil(delegate { return Player.lives < 3; }, 15));
		Assert.Equal(2, FullCells());
		Player robot = Robot().GetComponent<Player>();
		Assert.Equal(Player.State.Invincible, robot.GetState());
		Renderer mesh = Robot().transform.Find("Mesh").GetComponent<Renderer>();
		bool blinked = false;
		// The condition never ends the wait, so this runs the full 0.5 s, noting whether the mesh
		// was ever hidden.
		RunUntil(delegate { blinked |= !mesh.enabled; return false; }, 0.5f);
		Assert.True(blinked);
		// About 2.8 s after the hit the robot is still invincible and has lost only one life;
		// within 0.4 s more it is back to Normal with its mesh shown.
		Engine.Run(2.3f);
		Assert.Equal(Player.State.Invincible, robot.GetState());
		Assert.Equal(2, Player.lives);
		Assert.True(RunUntil(delegate { return robot.GetState() == Player.State.Normal; }, 0.4f));
		Assert.True(mesh.enabled);

		Assert.True(RunUntil(delegate { return Player.lives == 0; }, 30));
		Assert.Equal(0, FullCells());
		Engine.Run(0.3f);
		// At no lives the robot object is gone within 0.3 s.
		Assert.Null(Robot());
		GameObject explosion = GameObject.Find("Body Standard Explode(Clone)");
		Assert.True(explosion.active);
		// The explosion has no parent, so it stays after the robot is removed.
		Assert.Null(explosion.transform.parent);
		Assert.Equal(StartStage.StageState.GameOver, stage.GetStageState());
		int score = Player.score;
		// The stage stays at game over until the game-over screen's button sets End.
		Engine.Run(3.2f);
		Assert.Equal(StartStage.StageState.GameOver, stage.GetStageState());
		// Setting End here stands in for the game-over screen's button.
		stage.SetStageState(StartStage.StageState.End);
		Engine.Step(Frame);
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("StartFactory"));
		// The score and the reward of the first game over's achievement (300).
		Assert.Equal(score + 300, IronSlaysMain.money);
	}

	[Fact]
	public void AHitMakesTheRobotInvincibleForThreeSeconds()
	{
		Level(1);
		Engine.Run(3.2f);
		Assert.True(RunUntil(delegate { return Player.lives < 3; }, 15));
		// Walk into the nearest mob: it touches the robot but neither side is hurt.
		Mob01 nearest = null;
		foreach (Mob01 mob in Mobs()) {
			// Finds the mob nearest the robot by distance.
			if (nearest == null || (mob.transform.position - Robot().transform.position).magnitude < (nearest.transform.position - Robot().transform.position).magnitude) {
				nearest = mob;
			}
		}
		Walk(nearest.transform.position);
		bool touched = false;
		RunUntil(delegate {
			// Distances under 1.8 count as a touch; the wait ends as soon as invincibility ends.
			touched |= (nearest.transform.position - Robot().transform.position).magnitude < 1.8f;
			return Robot().GetComponent<Player>().GetState() == Player.State.Normal;
		}, 3);
		Assert.True(touched);
		// Touching during invincibility costs no life and does not remove the mob.
		Assert.Equal(2, Player.lives);
		Assert.True(nearest.gameObject.active);
		Engine.Release();
		// Once back to Normal, contact costs a life within a second.
		Assert.True(RunUntil(delegate { return Player.lives < 2; }, 1));
	}

	[Fact]
	public void AMobFromBehindHitsTheBoosterBeforeTheBody()
	{
		Level(1);
		Engine.Run(3.2f);
		Assert.True(RunUntil(delegate { return Mobs().Count > 0 && Mobs()[0].GetState() == Mob01.State.Attacking; }, 5));
		Mob01 mob = Mobs()[0];
		// Set 3 behind the robot: out of the body's reach, close to the booster's.
		mob.transform.position = Robot().transform.position - Robot().transform.forward * 3;
		float distance = 0;
		Assert.True(RunUntil(delegate {
			if (Player.lives == 3) {
				// The distance is recorded on every frame before the hit, so it holds the last gap
				// before contact.
				distance = (mob.transform.position - Robot().transform.position).magnitude;
			}
			return Player.lives < 3;
		}, 1));
		// The mob behind hit and went while still well out of the body's reach.
		Assert.False(mob.gameObject.active);
		Assert.True(distance > Robot().collider.radius + mob.collider.radius + 0.2f);
	}

	[Fact]
	public void S6_TheExplodeItemKillsTheMobsAroundWithABomb()
	{
		Level(1);
		Engine.Run(3.2f);
		RunUntil(delegate { return Mobs().Count > 0 && Mobs()[0].GetState() == Mob01.State.Attacking; }, 5);
		// The item disappears when the robot reaches it, which ends the wait below.
		Walk(GameObject.Find("ItemExplode").transform.position);
		Assert.True(RunUntil(delegate { return !GameObject.Find("ItemExplode"); }, 5));
		Engine.Release();
		Engine.Run(1);
		Assert.True(Player.score > 0);
		Engine.Step(Frame);
		// The bomb's effect object is found one frame later.
		Assert.NotNull(GameObject.Find("ExplodeEffect(Clone)"));
		Assert.True(RunUntil(delegate { return StartStage.stageState == StartStage.StageState.GameOver; }, 40));
		// Bomb kills of mobs are recorded in the Jungle's kill record.
		Assert.NotEqual("0", JungleKills()[4]);
	}

	[Fact]
	public void TheFirePowerItemFiresBurstingSuperBullets()
	{
		Level(1);
		Engine.Run(3.2f);
		Walk(GameObject.Find("ItemFirePower").transform.position);
		Assert.True(RunUntil(delegate { return Robot().GetComponent<Player>().GetBuff() == StartStage.BuffType.FirePower; }, 4));
		// The effect object hangs under the robot while the buff lasts.
		Assert.NotNull(Robot().transform.Find("FirePowerEffect(Clone)"));
		Engine.Release();
		Engine.Step(Frame);
		Engine.Touch(840, 120);
		Dictionary<string, int> shots = Shots(6);
		// While the buff lasts, the rifle fires only super bullets: 2 in 6 s and no plain ones.
		Assert.Equal(2, Count(shots, "Rifle Super Bullet"));
		Assert.Equal(0, Count(shots, "Rifle Bullet"));
		// After its 10 s the buff and its effect are gone.
		Engine.Run(4);
		Assert.Equal(StartStage.BuffType.Undefined, Robot().GetComponent<Player>().GetBuff());
		Assert.Null(Robot().transform.Find("FirePowerEffect(Clone)"));
	}

	[Fact]
	public void S7_PauseStopsPlayAndRestartBanksTheScoreAndReloadsTheMap()
	{
		StartStage stage = Level(2);
		// A pause during loading is ignored: the state stays Loading and time keeps running.
		Engine.Pause(true);
		Engine.Step(Frame);
		Assert.Equal(StartStage.StageState.Loading, stage.GetStageState());
		Assert.Equal(1, Time.timeScale);
		Engine.Run(3.2f);
		Engine.Touch(840, 120);
		Assert.True(RunUntil(delegate { return Player.score > 0; }, 20));
		Engine.Release();

		Engine.Pause(true);
		Engine.Step(Frame);
		// A pause during play sets Pause and stops time.
		Assert.Equal(StartStage.StageState.Pause, stage.GetStageState());
		Assert.Equal(0, Time.timeScale);
		float time = Time.time;
		Vector3 robot = Robot().transform.position;
		Engine.Touch(120, 120);
		Engine.Drag(120, 200);
		Engine.Run(1);
		Engine.Release();
		// With time scale 0, a second of input moves neither the clock nor the robot.
		Assert.Equal(time, Time.time);
		Assert.Equal(robot, Robot().transform.position);
		// Coming back does not resume; the pause menu's resume does.
		Engine.Pause(false);
		Engine.Step(Frame);
		Assert.Equal(StartStage.StageState.Pause, stage.GetStageState());

		int score = Player.score;
		// The state is set first, as the pause menu sets it, then Restart runs.
		stage.SetStageState(StartStage.StageState.Restart);
		stage.Restart();
		Engine.Step(Frame);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		// The fresh save started at 0 money, so money now equals the score banked by Restart.
		Assert.Equal(score, IronSlaysMain.money);
		Engine.Step(Frame);
		// One more frame into the reloaded level, the score is reset, a new robot exists and the
		// stage is loading again.
		Assert.Equal(0, Player.score);
		Assert.NotNull(Robot());
		Assert.Equal(StartStage.StageState.Loading, StartStage.stageState);
	}

	[Fact]
	public void RestartFromGameOverWithoutAPauseStartsTheMapRunning()
	{
		// As at a fresh start of the game: no pause has saved a time scale yet.
		typeof(StartStage).TypeInitializer.Invoke(null, null);
		StartStage stage = Level(1);
		Assert.True(RunUntil(delegate { return stage.GetStageState() == StartStage.StageState.GameOver; }, 40));
		stage.SetStageState(StartStage.StageState.Restart);
		stage.Restart();
		Engine.Step(Frame);
		Assert.Equal(1, Application.loadedLevel);
		// With no pause before it, Restart still leaves the time scale at 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ResumeGoesOnAndQuitBanksTheScoreAndReturnsToTheFactory()
	{
		StartStage stage = Level(3);
		Engine.Run(3.2f);
		Engine.Touch(840, 120);
		Assert.True(RunUntil(delegate { return Player.score > 0; }, 20));
		Engine.Pause(true);
		Engine.Step(Frame);
		// Setting Start stands in for the resume button; time runs again, so the clock advances
		// over the next frame.
		stage.SetStageState(StartStage.StageState.Start);
		Assert.Equal(1, Time.timeScale);
		float time = Time.time;
		Engine.Step(Frame);
		Assert.True(Time.time > time);

		Engine.Pause(true);
		Engine.Step(Frame);
		int score = Player.score;
		stage.SetStageState(StartStage.StageState.Quit);
		// The state is set first, then Quit banks the score and leaves the level.
		stage.Quit();
		Engine.Step(Frame);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Engine.Step(Frame);
		// The factory's new progress object loads what Quit saved.
		Assert.Equal(score, IronSlaysMain.money);
		Assert.Contains(";" + score + ";", PlayerPrefs.GetString("IrMain"));
	}

	[Fact]
	public void S8_PropsBreakBulletsLeaveTheBoundsAndTheSwordTrailsShowDuringASwing()
	{
		Level(1);
		Engine.Run(3.2f);
		// The first shot passes the mobs while they spawn and flies on to the bounds, 50 out, which park it in the pool.
		Engine.Touch(840, 120);
		Assert.True(RunUntil(delegate { return GameObject.FindWithTag("Bullet"); }, 2.5f));
		GameObject bullet = GameObject.FindWithTag("Bullet").transform.parent.gameObject;
		Engine.Release();
		// The bullet is inactive but not destroyed, and lies beyond 49 from the origin, at the
		// bounds.
		Assert.True(RunUntil(delegate { return !bullet.active; }, 3));
		Assert.True(bullet);
		Assert.True(bullet.transform.position.magnitude > 49);

		GameObject props = GameObject.Find("Props");
		Walk(GameObject.Find("Crate").transform.position);
		// Walking into the crate starts its "broken" animation.
		Assert.True(RunUntil(delegate { return GameObject.Find("Crate").animation.IsPlaying("broken"); }, 5));
		Engine.Release();
		Engine.Run(1.1f);
		// About a second later the props object is inactive and the crate is gone.
		Assert.False(props.active);
		Assert.Null(GameObject.Find("Crate"));

		// The first trail renderer anywhere under the robot is the one watched.
		TrailRenderer trail = Robot().GetComponentsInChildren<TrailRenderer>()[0];
		Engine.Touch(840, 120);
		bool swung = false;
		RunUntil(delegate {
			swung = Robot().animation.IsPlaying(Player.attack_anim);
			return swung;
		}, 15);
		Assert.True(swung);
		// The trail is off on the swing's first frame, on the next, and off again 0.6 s after
		// release.
		Assert.False(trail.enabled);
		Engine.Step(Frame);
		Assert.True(trail.enabled);
		Engine.Release();
		Engine.Run(0.6f);
		Assert.False(trail.enabled);
	}

	[Fact]
	public void TheMobHandleShowsWhileTheMobOfItsSpawnPointLives()
	{
		Level(1);
		Engine.Run(3.2f);
		Engine.Touch(840, 120);
		Assert.True(RunUntil(delegate { return Mobs().Count > 0; }, 2));
		Mob01 mob = Mobs()[0];
		string point = null;
		// Finds which of the six spawn points the mob sits on, to within 0.1.
		for (int i = 1; i <= 6; i++) {
			if ((GameObject.Find("SpawnPoint" + i).transform.position - mob.transform.position).magnitude < 0.1f) {
				point = i.ToString();
			}
		}
		GameObject handle = GameObject.Find("MobHandle" + point);
		GameObject marker = GameObject.Find("MobMarker" + point);
		Assert.True(RunUntil(delegate { return !mob.gameObject.active; }, 20));
		Assert.False(handle.active);
		Assert.False(marker.active);
		// Another point's marker still exists: point 2's if the mob was at 1, otherwise point 1's.
		Assert.NotNull(GameObject.Find("MobMarker" + (point == "1" ? 2 : 1)));
	}

	[Fact]
	public void EffectMobHitsOnlyTheMobsInRange()
	{
		Level(1);
		Engine.Run(3.2f);
		Assert.True(RunUntil(delegate { return Mobs().Count == 2 && Mobs()[0].GetState() == Mob01.State.Attacking; }, 5));
		Mob01 near = Mobs()[0];
		Mob01 far = Mobs()[1];
		int nearLives = near.GetLives();
		int farLives = far.GetLives();
		// The effect is centred on the near mob: it loses exactly one life and the far one none.
		StartStage.EffectMob(Robot(), near.transform.position, 1, 1.9f);
		Assert.Equal(nearLives - 1, near.GetLives());
		Assert.Equal(farLives, far.GetLives());
	}
}
