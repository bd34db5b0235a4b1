// What each scene does, then the rules it rests on, played on the example's scenes.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test calls Load to reset the shared static state and open a scene, advances time with Wait,
/// Click and Stick, then asserts on GameManager.gm and the scene objects. Because that state is
/// static, the assembly attribute turns off parallel test runs.
/// </summary>
public class SceneTests {
	/// <summary>
	/// Console output is redirected here in Load, so tests can search the printed text.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	static GameManager gm => GameManager.gm;

	/// <summary>
	/// Every reset happens before LoadScene, so the scene starts from empty PlayerPrefs, a fixed
	/// random seed, a fresh gyroscope and a cleared quit flag.
	/// </summary>
	void Load(int scene) {
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		Random.InitState(1);
		Input.gyro = new Gyroscope();
		Engine.quit = false;
		Engine.loader = Scenes.Build;
		SceneManager.LoadScene(scene);
	}

	/// <summary>
	/// Time advances at 30 frames per second, rounded to the nearest frame: Wait(0.1f) runs 3
	/// frames and Wait(12.6f) runs 378.
	/// </summary>
	static void Wait(float seconds) {
		for (int i = (int)Math.Round(seconds * 30); i > 0; i--) {
			Engine.Frame();
		}
	}

	/// <summary>
	/// The press and the release both happen before the single frame that is run.
	/// </summary>
	static void Click(KeyCode key = KeyCode.Mouse0) {
		Input.Press(key);
		Input.Release(key);
		Engine.Frame();
	}

	/// <summary>
	/// Controller input arrives as an "eee" message carrying the raw string, either a letter
	/// command or a "y,x" stick reading.
	/// </summary>
	static void Stick(string data) => GameObject.Find("Bluetooth").SendMessage("eee", data);

	// The player turns the phone, and the camera with it, toward a target.
	static void Aim(Transform target) {
		Camera.main.transform.LookAt(target.position);
		Engine.Frame();
	}

	/// <summary>
	/// Reads a private instance field by name. GetField gives null for a missing name, so a wrong
	/// name fails with NullReferenceException.
	/// </summary>
	static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	static NpcManager Npc(string name) => GameObject.Find(name).GetComponent<NpcManager>();
	/// <summary>
	/// Passes when actual lies within ±1 of expected.
	/// </summary>
	static void Near(float expected, float actual) => Assert.InRange(actual, expected - 1, expected + 1);

	[Fact]
	public void LevelStartShowsStartScreenThenEnemiesOneASecondThenBoss() {
		Load(2);
		Wait(0.1f);
		Assert.Equal(1, gm.startUI.alpha);
		GameObject arCamera = GameObject.Find("Main Camera");
		Assert.True(arCamera.GetComponent<BackgroundPlaneBehaviour>() != null && arCamera.GetComponent<CloudRecoBehaviour>() != null && arCamera.GetComponent<CylinderTargetBehaviour>() != null);
		// The start screen has gone after 0.1 + 3.4 = 3.5 s.
		Wait(3.4f);
		Assert.Equal(0, gm.startUI.alpha);
		Assert.Equal(1, gm.AllUI.alpha);
		// The counts 0, 1, 2 and 3 are checked a second apart, so one enemy appears each second.
		for (int i = 0; i <= 3; i++) {
			Assert.Equal(i, Object.FindObjectsOfType<NpcManager>().Length);
			Wait(1);
		}
		Assert.Equal(NpcManager.NPCTYPE.boss, Npc("boss").npcType);
	}

	[Fact]
	public void GunUpgradeBringsTheMachineGunAndGyroAimAndIsSavedUntilKeyA() {
		Load(1);
		Wait(0.1f);
		Assert.True(gm.uplevel_ui.activeSelf);
		GameObject.Find("GameManager").SendMessage("UpLevelGun", "1");
		Wait(1);
		Assert.True(gm.uplevel_ui1.activeSelf);
		Wait(3);
		Assert.Equal(1, gm.curGunID);
		Assert.True(gm.firstGunList[0].activeSelf);
		Input.gyro.attitude = Quaternion.Euler(0, 90, 0);
		Wait(1);
		Near(90, Camera.main.transform.eulerAngles.y);
		Assert.NotNull(GameObject.Find("npc0"));
		// Reloading without Load keeps PlayerPrefs, so the saved gun is still selected. Key A then
		// deletes the gunID key.
		SceneManager.LoadScene(2);
		Wait(0.1f);
		Assert.Equal(1, gm.curGunID);
		Assert.True(gm.firstGunList[0].activeSelf);
		Click(KeyCode.A);
		Assert.False(PlayerPrefs.HasKey("gunID"));
	}

	[Fact]
	public void PistolShotDropsAmmoHitsAndKillScores() {
		Load(2);
		Wait(5.5f);
		Click();
		// The first click leaves the magazine full at 30. Only the aimed click spends a round
		// (29/30) and takes 8 HP, from 100 to 92.
		Assert.Equal(30, gm.cur_Ammo);
		NpcManager npc = Npc("npc0");
		Aim(npc.transform);
		Click();
		Assert.Equal(29 / 30f, gm.ammo_us.value);
		Assert.Equal(92, npc.cur_HP);
		Assert.Equal(0.92f, Get<TextManager>(npc, "_hpText").GetComponent<UISlider>().value, 3);
		GameObject icon = Get<GameObject>(npc, "myIcon");
		// npc == null becomes true once the enemy is destroyed, because destroyed objects compare
		// equal to null. At 8 per hit, the 13th hit takes 100 HP below zero.
		for (int i = 0; i < 20 && npc != null; i++) {
			Aim(npc.transform);
			Click();
		}
		Assert.True(npc == null && icon == null);
		Assert.Equal("5", gm.score_text.text);
		Assert.Equal(2, gm.npc_level.Count);
		Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "hit_tx(Clone)");
	}

	[Fact]
	public void MachineGunFiresWhileHeldAndStopsOnReleaseOrJ() {
		Load(2);
		// The gun ID is stored after Load and the scene is reloaded, so the level opens with gun
		// 1.
		PlayerPrefs.SetInt("gunID", 1);
		SceneManager.LoadScene(2);
		Click();
		Input.Press(KeyCode.Mouse0);
		Wait(1);
		Assert.True(gm.fireTX.activeSelf);
		Assert.Equal(25, gm.cur_Ammo);
		Input.Release(KeyCode.Mouse0);
		Engine.Frame();
		Assert.False(gm.fireTX.activeSelf);
		Input.Press(KeyCode.Mouse0);
		Wait(0.5f);
		Stick("j");
		Input.Release(KeyCode.Mouse0);
		Assert.False(gm.fireTX.activeSelf);
	}

	[Fact]
	public void EmptyGunShowsTipAndFiresNothingUntilReload() {
		Load(2);
		// The loop makes 32 clicks against 30 rounds, so the last clicks hit an empty gun.
		for (int i = 0; i <= 31; i++) {
			Click();
		}
		Assert.Equal(0, gm.cur_Ammo);
		Assert.Equal("子弹不足!", gm.tips_text.text);
		Stick("b");
		Assert.Equal(1, gm.ammo_us.value);
	}

	[Fact]
	public void EnemyBulletCanBeShotDown() {
		Load(2);
		Click();
		// Single also checks that exactly one enemy bullet exists at this point.
		Wait(12.6f);
		Aim(Object.FindObjectsOfType<BulletManager>().Single().transform);
		Click();
		Assert.Empty(Object.FindObjectsOfType<BulletManager>());
		Assert.Equal(100, gm.cur_HP);
	}

	[Fact]
	public void BossShieldTakesHitsOnMpBarAndBlocksDamageThenBossHpBarFollows() {
		Load(2);
		Click();
		Wait(8.5f);
		Assert.Equal(1, gm.bossTips.alpha);
		NpcManager boss = Npc("boss");
		// This direct hit leaves the boss at full HP, which is 24.
		boss.Hitby(gm.demage);
		Assert.Equal(24, boss.cur_HP);
		Aim(boss.myHudun.transform);
		Click();
		// Each aimed shield hit takes half the MP bar, so the second hit switches the shield off.
		Assert.Equal(0.5f, gm.bossMP_us.value);
		Aim(boss.myHudun.transform);
		Click();
		Assert.False(boss.myHudun.gameObject.activeSelf);
		Aim(boss.transform);
		Click();
		// With the shield down, one hit takes 8 of 24 HP, leaving 16/24. Two more hits finish the
		// boss.
		Assert.Equal(16 / 24f, gm.bossHP_us.value, 3);
		for (int i = 0; i < 5 && boss != null; i++) {
			Aim(boss.transform);
			Click();
		}
		Assert.Equal(0, gm.bossTips.alpha);
	}

	[Fact]
	public void EnemyBulletsCostHpAndTypeOneFiresAVolleyAfterItsSkill() {
		Load(2);
		// The loop runs at most 600 frames (20 s) and stops at the first HP loss.
		for (int i = 0; i < 600 && gm.cur_HP == 100; i++) {
			Engine.Frame();
		}
		Assert.Equal(90, gm.cur_HP);
		Assert.Equal(0.2f, gm.ut.alpha);
		Assert.Contains("Android Move(s1)", log.ToString());
		Wait(7);
		Assert.Contains(Object.FindObjectsOfType<BulletManager>(), b => b.typeID == 2);
	}

	[Fact]
	public void ShieldBlocksHitsWhileChargedAndRefills() {
		Load(2);
		Input.Press(KeyCode.R);
		Wait(1);
		// After one second holding R the bar reads 10/15, and a hit taken then costs no HP. After
		// another 2.5 s the same hit costs 10.
		Assert.Equal(10 / 15f, gm.defUP.value, 2);
		gm.Hitby();
		Assert.Equal(100, gm.cur_HP);
		Wait(2.5f);
		gm.Hitby();
		Assert.Equal(90, gm.cur_HP);
		Input.Release(KeyCode.R);
		Wait(1);
		Assert.InRange(gm.defUP.value, 0.05f, 0.1f);
		Stick("e");
		Wait(0.1f);
		Assert.Equal(1, gm.defUP_parent.alpha);
		Stick("h");
		Wait(0.1f);
		Assert.Equal(0, gm.defUP_parent.alpha);
	}

	[Fact]
	public void SkillChargesLocksTargetsInSightAndTheNextShotHitsThem() {
		Load(2);
		Click();
		Wait(10.5f);
		Assert.Equal(Color.yellow, gm.skill_us.color);
		NpcManager npc = Npc("npc0");
		Aim(npc.transform);
		// The right mouse button locks the enemy in sight, which needs the charged (yellow) skill
		// bar.
		Click(KeyCode.Mouse1);
		Assert.True(gm.SecondGun.activeSelf && Get<TextManager>(npc, "_lockText") != null);
		Click();
		Wait(1);
		Assert.Equal(92, npc.cur_HP);
		Assert.False(gm.isSkill || gm.SecondGun.activeSelf);
		Assert.True(Get<TextManager>(npc, "_lockText") == null);
	}

	[Fact]
	public void EnemyEnteringAndLeavingSightIsTargetedWithItsHpMarker() {
		Load(2);
		Wait(4.5f);
		NpcManager npc = Npc("npc0");
		Assert.Equal(new[] { npc }, gm.targetNpcList);
		UISprite marker = Get<TextManager>(npc, "_hpText").GetComponent<UISprite>();
		Assert.Equal(1, marker.alpha);
		// Turning to face (0,0,-10) puts the enemy out of sight, which clears the target list and
		// hides the marker.
		Camera.main.transform.LookAt(new Vector3(0, 0, -10));
		Engine.Frame();
		Assert.Empty(gm.targetNpcList);
		Assert.Equal(0, marker.alpha);
	}

	[Fact]
	public void WinCountsDownAndReloadsAndAfterALossAReloadsAndCQuits() {
		Load(2);
		Wait(8.5f);
		// Killing every ordinary enemy is not enough while the boss lives. The shield must be
		// drained before the boss dies.
		gm.npc_level.ToList().ForEach(npc => npc.Hitby(1000));
		Assert.Equal(0, gm.winUI.alpha);
		NpcManager boss = Npc("boss");
		boss.myHudun.Hitby(16, boss.transform.position);
		boss.Hitby(1000);
		Assert.Equal(1, gm.winUI.alpha);
		// The countdown shows "2" at 1.5 s, and 1 s later the scene has reloaded with a new
		// GameManager.
		Wait(1.5f);
		Assert.Equal("2", gm.winText.text);
		GameManager won = gm;
		Wait(1);
		Assert.NotSame(won, gm);
		// Ten hits from full HP bring up the lose screen.
		for (int i = 0; i < 10; i++) {
			gm.Hitby();
		}
		Assert.Equal(1, gm.loseUI.alpha);
		Stick("c");
		Assert.True(Engine.quit);
		GameManager lost = gm;
		Stick("a");
		Assert.NotSame(lost, gm);
	}

	[Fact]
	public void WinNeedsNoBossWhenIsBossIsClear() {
		Load(2);
		Wait(7.5f);
		gm.isBoss = false;
		gm.npc_level.ToList().ForEach(npc => npc.Hitby(1000));
		Assert.Equal(1, gm.winUI.alpha);
	}

	[Fact]
	public void EnemyTakesNoDamageInItsFirstSecondAndIsListedOnceWhateverItsId() {
		Load(2);
		NpcManager boss = gm.Boss_level[0];
		// The boss is given id 0 before it spawns. AddTarget still lists it later, so targets are
		// not deduplicated by id.
		boss.id = 0;
		Wait(4.5f);
		NpcManager npc = Npc("npc0");
		// At 4.5 s the enemy has just spawned, so this hit does nothing. The same hit after one
		// more second takes 8.
		npc.Hitby(8);
		Assert.Equal(100, npc.cur_HP);
		gm.AddTarget(npc);
		Assert.Single(gm.targetNpcList);
		Wait(1);
		npc.Hitby(8);
		Assert.Equal(92, npc.cur_HP);
		Wait(2);
		gm.AddTarget(boss);
		Assert.Contains(boss, gm.targetNpcList);
	}

	[Fact]
	public void EnemiesBobOrbitCloseInAndTheirRadarIconsFollow() {
		Load(2);
		Wait(5.5f);
		NpcManager npc = Npc("npc0");
		Vector3 start = npc.transform.position;
		Wait(15);
		Vector3 p = npc.transform.position;
		Assert.InRange(Vector3.Distance(p, new Vector3()), 9.5f, 19.5f);
		Assert.True(p.x != start.x && p.y != start.y);
		Vector3 icon = Get<GameObject>(npc, "myIcon").transform.localPosition;
		// The radar maps world x and z linearly onto the icon. At p = (0,0,0) the icon sits at x =
		// -349.5 - 124.25 = -473.75 and y = 335.9 - 119.9 = 216.
		Near(-349.5f - 248.5f * (55.65f - p.x) / 111.3f, icon.x);
		Near(335.9f - 239.8f * (55.65f - p.z) / 111.3f, icon.y);
	}

	[Fact]
	public void ControllerMovesCursorRecentresAndShoots() {
		Load(2);
		Transform cursor = GameObject.Find("cursor").transform;
		// The stick string is read as "y,x", so "512,1023" holds x full right.
		Stick("512,1023");
		Wait(1);
		Near(108, cursor.localPosition.x);
		Assert.Equal(cursor.position.x, gm.s_pos.position.x);
		// "o" recentres the cursor. Two "a" messages fire one shot, and key Y fires another.
		Stick("o");
		Assert.Equal(0, cursor.localPosition.x);
		Stick("a");
		Stick("a");
		Assert.Equal(29, gm.cur_Ammo);
		Assert.True(MultiShooter.ms.eff[0].isPlaying);
		Click(KeyCode.Y);
		Assert.Equal(28, gm.cur_Ammo);
	}

	[Fact]
	public void StickReadsYThenXKeepsOldValueOnRawZeroAndCursorStaysInBounds() {
		Load(2);
		ReciveBluetooth bluetooth = GameObject.Find("Bluetooth").GetComponent<ReciveBluetooth>();
		Stick("256,1023");
		// "256,1023" reads as y = -0.5 and x = 1. A raw "0,0" leaves both unchanged.
		Assert.Equal((-0.5f, 1f), (Get<float>(bluetooth, "y"), Get<float>(bluetooth, "x")));
		Stick("0,0");
		Assert.Equal((-0.5f, 1f), (Get<float>(bluetooth, "y"), Get<float>(bluetooth, "x")));
		Wait(20);
		// After 20 s of that input the cursor stops at its bounds, (600, -326).
		Assert.Equal((600f, -326f), (bluetooth.obj1.localPosition.x, bluetooth.obj1.localPosition.y));
	}

	[Fact]
	public void HpAndLockMarkersFollowTheirEnemyOnTheUiCamera() {
		Load(2);
		Wait(5.5f);
		NpcManager npc = Npc("npc0");
		npc.ShowLock();
		Wait(0.5f);
		// Each marker, seen through the UI camera, must land within 1 pixel of the screen point of
		// its target on the main camera.
		foreach (var (marker, target) in new[] { ("_hpText", npc.transform.FindChild("posUI")), ("_lockText", npc.transform) }) {
			Vector3 seen = Camera.main.WorldToScreenPoint(target.position), shown = gm.camera_ui.WorldToScreenPoint(Get<TextManager>(npc, marker).transform.position);
			Near(seen.x, shown.x);
			Near(seen.y, shown.y);
		}
	}

	[Fact]
	public void RoomRadarIconFollowsPlayerAndTurnsWithItsHeading() {
		Load(3);
		Engine.Frame();
		Camera.main.transform.position = new Vector3(2, 1.5f, 4);
		Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Frame();
		// A camera yaw of 90 gives a view icon z near 270. The position maps as in the level, for
		// example x = -385.2 - 223.8 * 19.3 / 42.6 ≈ -486.6.
		Near(270, ShootManager.sManager.viewObj.eulerAngles.z);
		Vector3 icon = Get<GameObject>(ShootManager.sManager, "myIcon").transform.localPosition;
		Near(-385.2f - 223.8f * (21.3f - 2) / 42.6f, icon.x);
		Near(332.2f - 223.2f * (21.3f - 4) / 42.6f, icon.y);
	}

	[Fact]
	public void RoomMonstersSpawnEveryFiveSecondsAndWalkInAndStartGameOpensTheDoor() {
		Load(3);
		Wait(5.2f);
		test11112 monster = ShootManager.sManager.allMonster.Single();
		float distance = Vector3.Distance(monster.transform.position, Camera.main.transform.position);
		Wait(5);
		// In 5 s the monster gets more than 4 units closer, and a second monster appears.
		Assert.True(Vector3.Distance(monster.transform.position, Camera.main.transform.position) < distance - 4);
		Assert.Equal(2, ShootManager.sManager.allMonster.Count);
		GameObject.Find("ShootManager").SendMessage("StartGame");
		Assert.True(ShootManager.sManager.doorAnim.bools["isOpen"]);
	}

	[Fact]
	public void RoomShotCountsAmmoAndFromTheSecondPressHitsHandThenHead() {
		Load(3);
		Wait(5.2f);
		test11112 monster = ShootManager.sManager.allMonster.Single();
		// The first press spends a round but leaves hp at 3. Aimed presses then take 1 at the hand
		// and kill at the head.
		Click(KeyCode.L);
		Assert.Equal("29/30", GameObject.Find("ammoText").GetComponent<UILabel>().text);
		Assert.True(ShootManager.sManager.eff[0].isPlaying);
		Assert.Equal(3, monster.hp);
		Aim(monster.transform.FindChild("hand"));
		Click(KeyCode.L);
		Assert.Equal(2, monster.hp);
		Aim(monster.transform.FindChild("head"));
		Click(KeyCode.L);
		Assert.True(monster == null);
		Assert.Empty(ShootManager.sManager.allMonster);
		// That makes 31 presses in all against 30 rounds, and the counter stops at 0/30.
		for (int i = 0; i < 28; i++) {
			Click(KeyCode.L);
		}
		Assert.Equal("0/30", GameObject.Find("ammoText").GetComponent<UILabel>().text);
	}

	[Fact]
	public void SpawnThrowsACopyThatIsGoneAfterTenSeconds() {
		Load(3);
		Click(KeyCode.Space);
		Transform ball = GameObject.Find("ball(Clone)").transform;
		Vector3 start = ball.position;
		Wait(0.5f);
		// The thrown copy moves more than 1 unit in 0.5 s. It is gone 10.1 s after the throw.
		Assert.True(Vector3.Distance(start, ball.position) > 1);
		Wait(9.6f);
		Assert.Null(GameObject.Find("ball(Clone)"));
	}

	[Fact]
	public void ShowScriptIsRenderingOnlyWhileItsObjectIsDrawn() {
		Load(3);
		Wait(0.2f);
		ShowScript show = GameObject.Find("cube").GetComponent<ShowScript>();
		Assert.True(show.isRendering);
		Camera.main.transform.LookAt(new Vector3(0, 1.5f, -10));
		Wait(0.2f);
		Assert.False(show.isRendering);
	}

	[Fact]
	public void SerialPrintsEachLineFromCom9WithoutWaitingOnIt() {
		// The device sends half a line, nothing for 2 s, then the rest. A killed socat leaves its link.
		File.Delete("COM9");
		using Process socat = Process.Start(new ProcessStartInfo("socat") { ArgumentList = { "pty,raw,echo=0,link=COM9", "SYSTEM:printf 10\\,2; sleep 2; while true; do echo 0\\,30; sleep 0.1; done" } });
		// This waits up to 5 s for socat to create the link.
		for (int i = 0; i < 50 && !File.Exists("COM9"); i++) {
			Thread.Sleep(100);
		}
		try {
			Load(4);
			Stopwatch clock = Stopwatch.StartNew();
			Wait(0.2f);
			// Six frames finishing in under a second show that reading the half line does not
			// block a frame.
			Assert.True(clock.Elapsed.TotalSeconds < 1);
			Thread.Sleep(2000);
			Wait(0.2f);
			Assert.Contains("10,20,30", log.ToString());
		} finally {
			// Kill(true) ends socat's whole process tree, including the shell loop it started.
			socat.Kill(true);
		}
	}
}
