/*
 * Runs the player side of the game. In Start it registers itself as ShootManager.sManager and maps
 * myBody's position onto a radar icon. Every frame it rotates viewObj against the player's yaw.
 * After one frame it starts spawning a test11112 from the first prefab at a random birth point
 * every 5 seconds. Shoot spends ammo, replays the muzzle particle systems and casts a ray from the
 * screen point of s_pos to damage tagged NPC colliders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShootManager : MonoBehaviour {

	/// <summary>
	/// This is set in Start, so it is null for any caller that runs before this component starts.
	/// </summary>
	public static ShootManager sManager;
	
	public Transform[] allBirthPosList;

	public LayerMask maskList;

	public ParticleSystem[] eff;

	[SerializeField]
	private UILabel ammoText;

	[SerializeField]
	private int ammo = 30;

	// 我的显示



	[SerializeField]
	private UILabel hpText;
	[SerializeField]
	private UISprite hpSilce;
	[SerializeField]
	private int hp = 100;

	[SerializeField]
	private UILabel acText;
	[SerializeField]
	private UISprite acSilce;
	[SerializeField]
	private int ac = 100;

	private int demage = 10;
	private int cur_Ammo = 100;

	//计算转换参数，主要用户Radar盘和地图上图标的匹配
	float x_min_world=-21.3f;
	float x_max_world=21.3f; //对应X的最大值
	float z_min_world=-21.3f;
	float z_max_world=21.3f;  //对应Y的最大值
	
	float x_min_ui=-609f;  //ui上最小x的值
	float x_max_ui=-385.2f;  //ui上最大x的值
	float y_min_ui=109f;  //ui上最小y的值
	float y_max_ui=332.2f;  //ui上最大y的值

	[SerializeField]
	private Transform myBody;

	private float tempValue_ui_x;
	private float tempValue_ui_y;
	private float tempValue_world_x;
	private float tempValue_world_y;

	public GameObject myIconPref;
	private GameObject myIcon;
	public Transform viewObj;

	IEnumerator Start (){
		sManager = this;

		tempValue_ui_x = x_max_ui - x_min_ui;
		tempValue_ui_y = y_max_ui - y_min_ui;
		tempValue_world_x = x_max_world - x_min_world;
		tempValue_world_y = z_max_world - z_min_world;
		
		// At myBody x 21.3 this is 0 and the icon sits at UI x -385.2; at -21.3 it is 1, giving
		// -609.
		float targetVector_X=(x_max_world-myBody.position.x)/tempValue_world_x;
		float targetVector_Y=( z_max_world-myBody.position.z)/tempValue_world_y;
		
		Vector3 pos= new Vector3(x_max_ui-(tempValue_ui_x)*targetVector_X,y_max_ui-(tempValue_ui_y)*targetVector_Y,0); //显示出来定位的点
		myIcon= Instantiate(myIconPref);
		myIcon.transform.localScale = new Vector3(1,1,1);
		myIcon.transform.localPosition=pos;
		

		// Spawning starts one frame after the icon is placed, with the first spawn after 5 s.
		yield return null;
		InvokeRepeating("BirthNPC_start",5,5);
		
	}

	void BirthNPC_start(){
		BirthNPC (0);
	}
	
	void BirthNPC(int _index){
		// allBirthPosList must not be empty. Each spawn picks any point, so repeats are allowed.
		int clone_birth = Random.Range(0,allBirthPosList.Length);
		test11112 clone = Instantiate(monsterList_pref[_index],allBirthPosList[clone_birth].position,Quaternion.identity);
		clone.transform.parent = npcSRoot;
		clone.transform.localScale = new Vector3(1,1,1);
		// Spawned monsters are parented under npcSRoot, start with isMove1 set and are tracked in
		// allMonster.
		clone.isMove1 = true;
		allMonster.Add(clone);
	}

	public List<test11112> monsterList_pref = new List<test11112>();
	public List<test11112> allMonster = new List<test11112>();
	public Transform npcSRoot;
	public Animator doorAnim;
	public void StartGame(){
		doorAnim.SetBool("isOpen",true);
		for (int i = 0; i < allMonster.Count; i++) {
		}
	}
	bool isShoot;
	bool isSkill;
	// Update is called once per frame
	void Update () {
		// Counter-rotates by the player's yaw so the radar view stays aligned.
		viewObj.rotation = Quaternion.Euler(0,0,-transform.eulerAngles.y);
		
		if(myIcon!=null){
			float targetVector_X=(x_max_world-myBody.position.x)/tempValue_world_x;
			float targetVector_Y=( z_max_world-myBody.position.z)/tempValue_world_y;
			
			Vector3 pos= new Vector3(x_max_ui-(tempValue_ui_x)*targetVector_X,y_max_ui-(tempValue_ui_y)*targetVector_Y,0); //显示出来定位的点
			myIcon.transform.localPosition=pos;
		}

		if(Input.GetKeyDown(KeyCode.L)){
			Shoot();
		}
	}
	public Camera camera_ui;
	public Transform s_pos;
	/// <summary>
	/// The first call only sets isShoot, so hits register from the second call on. Effects and
	/// the ammo label update on every call until the ammo runs out; then nothing fires.
	/// </summary>
	public void Shoot(){
		if(ammo<=0){
			ammoText.text = "0";
			ammoText.text = ammo.ToString ()+"/30";
			return;
		}
		for (int i = 0; i < eff.Length; i++) {
			eff[i].gameObject.SetActive(true);
			// Calling Stop before Play restarts each effect even if it is still playing.
			eff[i].Stop();
			eff[i].Play();
		}

		ammo --;
		ammoText.text = ammo.ToString ()+"/30";
		if (!isShoot) {
			isShoot = true;
		} else {

			if(isSkill){
			}else{
				// s_pos is projected through the UI camera into screen space. That point then
				// casts a ray from the main camera, limited to maskList layers and 10000 units.
				Vector3 pos = camera_ui.WorldToScreenPoint(s_pos.position);
				pos.z = 1;
				Ray ray = Camera.main.ScreenPointToRay (pos);
				RaycastHit hit;
				if(Physics.Raycast(ray,out hit,10000,maskList)){
					if(hit.collider.CompareTag("npc")){
						Debug.Log(hit.collider.name);
						// An npc-tagged collider must carry a HitBodyManager; each hit deals 1 at
						// the hit point.
						hit.collider.GetComponent<HitBodyManager>().Hitby(1,hit.point);
					}
					if(hit.collider.CompareTag("bullet")){

					}
					if(hit.collider.CompareTag("hudun")){

					}
				}
			}
		}
	}

}
