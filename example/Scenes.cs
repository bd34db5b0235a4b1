// Builds the scenes in code, wired as the inspector would have; art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Vuforia;

public static class Scenes {
	static Transform ui;

	public static void Build(int index) {
		if (index == 4) {
			Add<Serial>("Serial");
		} else if (index == 3) {
			Room();
		} else {
			Battle(index == 1);
		}
	}

	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component, new() => Go(name, parent).AddComponent<T>();

	static T Ui<T>(string name, float alpha = 1) where T : UIRect, new() {
		T w = Add<T>(name, ui);
		w.alpha = alpha;
		return w;
	}

	static Collider Sphere(GameObject g, float radius, string tag) {
		g.tag = tag;
		Collider c = g.AddComponent<Collider>();
		c.radius = radius;
		return c;
	}

	// Sets a private [SerializeField] field.
	static void Wire(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

	// The UI root scales as NGUI's: 2/720 of a unit a pixel, seen by the orthographic Camera1.
	static Camera UiRoot() {
		ui = Go("UI Root").transform;
		ui.localScale = new Vector3(2 / 720f, 2 / 720f, 2 / 720f);
		Camera c = Add<Camera>("Camera1", ui);
		c.orthographic = true;
		return c;
	}

	static GameObject MainCamera(string name, float y) {
		GameObject g = Go(name, null, 0, y, 0);
		g.tag = "MainCamera";
		g.AddComponent<Camera>();
		return g;
	}

	static void Battle(bool upgrade) {
		Go("mine");
		GameObject cam = MainCamera("Main Camera", 0);
		cam.AddComponent<GyroController>();
		cam.AddComponent<BackgroundPlaneBehaviour>();
		cam.AddComponent<CloudRecoBehaviour>();
		cam.AddComponent<CylinderTargetBehaviour>();
		GameObject sight = Go("sight", cam.transform, 0, 0, 15);
		sight.layer = 2;
		Sphere(sight, 8, "Untagged").isTrigger = true;
		sight.AddComponent<TriggerEvent>();
		Transform guns = Go("guns", cam.transform).transform;
		GameObject machineGun = Go("machineGun", guns, active: false);
		Add<MultiShooter>("MultiShooter").eff = new[] { Add<ParticleSystem>("muzzle", guns) };
		Camera camera1 = UiRoot();

		TextManager hpText = Engine.Prefab(Add<TextManager>("hpText"));
		hpText.gameObject.AddComponent<UISlider>();
		hpText.gameObject.AddComponent<UISprite>();
		TextManager lockText = Engine.Prefab(Add<TextManager>("lockText"));
		lockText.id = 1;
		BulletManager bullet = Engine.Prefab(Add<BulletManager>("bullet"));
		Sphere(bullet.gameObject, 0.5f, "bullet");
		GameObject icon = Engine.Prefab(Go("icon")), hitTx = Engine.Prefab(Go("hit_tx"));
		NpcManager Enemy(string name, int typeID, int id, float x, float y, float z) {
			GameObject g = Go(name, null, x, y, z, false);
			Sphere(g, 1.5f, "npc");
			NpcManager npc = g.AddComponent<NpcManager>();
			npc.typeID = typeID;
			npc.id = id;
			npc.myIconPref = icon;
			npc.myBulletPref = bullet;
			npc.hit_tx = hitTx;
			npc.hpText = hpText;
			npc.lockText = lockText;
			npc.myBody = g.AddComponent<MeshRenderer>();
			npc.myMat = new Material();
			Go("pos", g.transform);
			Go("posUI", g.transform, 0, 2, 0);
			npc.shootPosList = new[] { Go("shootPos0", g.transform, -1, 0, 1).transform, Go("shootPos1", g.transform, 1, 0, 1).transform, Go("shootPos2", g.transform, 0, 1, 1).transform };
			return npc;
		}
		NpcManager boss = Enemy("boss", 0, 3, -8, 4, 30);
		boss.npcType = NpcManager.NPCTYPE.boss;
		boss.max_HP = boss.cur_HP = 24;
		GameObject shield = Go("hudun", boss.transform, 0, 0, 2);
		Sphere(shield, 2.5f, "hudun");
		boss.myHudun = shield.AddComponent<hudun>();

		GameObject gmObject = Go("GameManager");
		gmObject.AddComponent<AudioSource>();
		gmObject.AddComponent<Animator>();
		GameManager gm = gmObject.AddComponent<GameManager>();
		Wire(gm, "shootPos", Go("shootPos", cam.transform, 0, -0.5f, 0.5f).transform);
		gm.npc_level = new List<NpcManager> { Enemy("npc0", 0, 0, 0, 0, 22), Enemy("npc1", 1, 1, -15, 0, 18), Enemy("npc2", 0, 2, 15, 0, 18) };
		gm.Boss_level = new List<NpcManager> { boss };
		gm.hitbyAnim_1 = guns.gameObject.AddComponent<Animator>();
		gm.hitbyAnim_2 = Add<Animator>("hitbyAnim", ui);
		gm.allAudio = Enumerable.Range(0, 10).Select(i => new AudioClip { name = "clip" + i }).ToArray();
		gm.hp_us = Ui<UISlider>("hp_us");
		gm.ammo_us = Ui<UISlider>("ammo_us");
		gm.tips_text = Ui<UILabel>("tips_text", 0);
		gm.tips_text.gameObject.AddComponent<TweenAlpha>().enabled = false;
		gm.score_text = Ui<UILabel>("score_text");
		gm.score_text.gameObject.AddComponent<TweenScale>().enabled = false;
		gm.skill_us = Ui<UISprite>("skill_us");
		gm.winUI = Ui<UIPanel>("winUI", 0);
		gm.loseUI = Ui<UIPanel>("loseUI", 0);
		gm.AllUI = Ui<UIPanel>("AllUI", 0);
		gm.startUI = Ui<UIPanel>("startUI", 0);
		gm.winText = Ui<UILabel>("winText");
		gm.ballMask = Go("ballMask", ui);
		gm.firstGun = Go("pistol", guns);
		gm.SecondGun = Go("skillGun", guns, active: false);
		gm.firstGunList = new[] { machineGun };
		gm.bullet = Engine.Prefab(Add<bulletPlayer>("bulletPlayer"));
		if (upgrade) {
			gm.uplevel_ui = Go("uplevel_ui", ui, active: false);
			gm.uplevel_ui1 = Go("uplevel_ui1", ui, active: false);
		}
		gm.fireTX = Go("fireTX", machineGun.transform, active: false);
		gm.defUP = Ui<UISlider>("defUP");
		gm.defUP_parent = Ui<UITexture>("defUP_parent", 0);
		gm.ut = Ui<UITexture>("ut", 0);
		gm.bossTips = Ui<UISprite>("bossTips", 0);
		gm.bossHP_us = Ui<UISlider>("bossHP_us");
		gm.bossMP_us = Ui<UISlider>("bossMP_us");
		gm.camera_ui = camera1;
		gm.s_pos = Go("s_pos", ui).transform;

		ReciveBluetooth bluetooth = Add<ReciveBluetooth>("Bluetooth");
		bluetooth.obj = gm.s_pos;
		bluetooth.obj1 = Go("cursor", ui).transform;
		bluetooth.gm11 = gm;
	}

	static void Room() {
		GameObject player = MainCamera("ShootManager", 1.5f);
		ShootManager sm = player.AddComponent<ShootManager>();
		Camera camera1 = UiRoot();
		Wire(sm, "myBody", player.transform);
		Wire(sm, "ammoText", Ui<UILabel>("ammoText"));
		sm.allBirthPosList = new[] { Go("birth0", null, 0, 0, 20).transform, Go("birth1", null, 0, 0, 26).transform };
		sm.maskList = new LayerMask { value = 1 << 8 };
		sm.eff = new[] { Add<ParticleSystem>("eff", player.transform) };
		sm.myIconPref = Engine.Prefab(Go("playerIcon"));
		sm.viewObj = Go("radar", ui).transform;
		sm.npcSRoot = Go("npcSRoot").transform;
		sm.doorAnim = Add<Animator>("door");
		sm.camera_ui = camera1;
		sm.s_pos = Go("s_pos", ui).transform;
		test11112 monster = Engine.Prefab(Add<test11112>("monster"));
		foreach (var (part, type, x, y) in new[] { ("hand", HitBodyManager.HIT_TYPE.hand, 0.6f, 1f), ("leg", HitBodyManager.HIT_TYPE.leg, 0.2f, 0.4f), ("head", HitBodyManager.HIT_TYPE.head, 0, 1.5f) }) {
			GameObject g = Go(part, monster.transform, x, y, 0);
			g.layer = 8;
			Sphere(g, 0.3f, "npc");
			HitBodyManager body = g.AddComponent<HitBodyManager>();
			body.hit_type = type;
			body.myRoot = monster;
		}
		sm.monsterList_pref.Add(monster);

		Spawn spawn = Add<Spawn>("Spawn");
		spawn.spawnPoint = Go("spawnPoint", null, 0, 1, 5).transform;
		spawn.objectToSpawn = Engine.Prefab(Go("ball"));
		spawn.objectToSpawn.AddComponent<Rigidbody>();
		GameObject cube = Go("cube", null, 2, 1.5f, 10);
		cube.AddComponent<MeshRenderer>();
		cube.AddComponent<ShowScript>();
	}
}
