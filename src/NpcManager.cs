/*
 * Drives one enemy NPC. After a one-second start delay it bobs up and down, faces and orbits the
 * main camera, and closes in until it is within a random distance. On repeating timers it fires
 * BulletManager shots at the object named "mine", and it mirrors its position as an icon on a
 * radar panel. Hitby lowers its health but is blocked while a hudun shield is active; on death it
 * reports the score and its removal to GameManager.gm, then destroys itself. The isStart flag, set
 * at the end of Start, gates Update, Hitby and every timer callback.
 */
using UnityEngine;
using System.Collections;

public class NpcManager : MonoBehaviour {

	//计算转换参数，主要用户Radar盘和地图上图标的匹配
	float x_min_world=-55.65f;
	float x_max_world=55.65f; //对应X的最大值
	float z_min_world=-55.65f;
	float z_max_world=55.65f;  //对应Y的最大值
	
	float x_min_ui=-598f;  //ui上最小x的值
	float x_max_ui=-349.5f;  //ui上最大x的值
	float y_min_ui=96.1f;  //ui上最小y的值
	float y_max_ui=335.9f;  //ui上最大y的值

	public int max_HP=100;
	public int cur_HP=100;

	public int demage=100;

	private GameObject myTarget;

	public GameObject myIconPref;
	private GameObject myIcon;

	public int myScore = 5;

	/// <summary>
	/// A xiaoguai gets its own floating HP bar, while a boss reports its health through
	/// GameManager's boss display instead.
	/// </summary>
	public NPCTYPE npcType;
	/// <summary>
	/// typeID 1 fires two bullets per volley and can use the skill volley; any other value fires
	/// one bullet.
	/// </summary>
	public int typeID;

	private float tempValue_ui_x;
	private float tempValue_ui_y;
	private float tempValue_world_x;
	private float tempValue_world_y;

	public enum NPCTYPE
	{
		xiaoguai,
		boss
	}

	private Transform myAttackTarget;

	public BulletManager myBulletPref;

	public GameObject hit_tx;
	public GameObject hit_tx1;

	private Transform pos1;
	private Transform pos2;

	public int id = 0;


	public TextManager hpText;
	private TextManager _hpText;

	public TextManager lockText;
	private TextManager _lockText;

	public hudun myHudun;

	/// <summary>
	/// Start is a coroutine so the NPC can wait one second after spawning before it acts. It
	/// expects child objects named "pos" and "posUI" and a scene object named "mine".
	/// </summary>
	IEnumerator Start(){
		// Integer Random.Range excludes the upper bound, so the stopping distance is 10 to 19.
		randDis = Random.Range(10,20);
		pos1 = transform.FindChild("pos").transform;
		pos2 = transform.FindChild("posUI").transform;
		myAttackTarget = GameObject.Find("mine").transform;
		myTarget = Camera.main.gameObject;
		transform.LookAt(myTarget.transform.position);

		tempValue_ui_x = x_max_ui - x_min_ui;
		tempValue_ui_y = y_max_ui - y_min_ui;
		tempValue_world_x = x_max_world - x_min_world;
		tempValue_world_y = z_max_world - z_min_world;
		
		// This is the fraction of the way from the max edge. At world x 0 it is 55.65 / 111.3 =
		// 0.5, giving UI x -349.5 - 248.5 * 0.5 = -473.75.
		float targetVector_X=(x_max_world-this.transform.position.x)/tempValue_world_x;
		float targetVector_Y=( z_max_world-this.transform.position.z)/tempValue_world_y;

		Vector3 pos= new Vector3(x_max_ui-(tempValue_ui_x)*targetVector_X,y_max_ui-(tempValue_ui_y)*targetVector_Y,0); //显示出来定位的点
		myIcon= Instantiate(myIconPref);
		myIcon.transform.localScale = new Vector3(1,1,1);
		myIcon.transform.position=pos;

		if (npcType == NPCTYPE.xiaoguai) {
			_hpText = Instantiate (hpText);
			_hpText.Init (max_HP, pos2);
			// The bar starts hidden until ShowHP makes it visible.
			_hpText.GetComponent<UISprite> ().alpha = 0;
		} else {
			GameManager.gm.ShowBossData(true);
		}
		// The first shot comes after 8 s and then every 8 s, the turn direction is re-rolled every
		// 5 s, and the skill is armed every 15 s.
		InvokeRepeating("Instans",8,8);
		InvokeRepeating("Turn",5,5);
		InvokeRepeating("SkillOut",15,15);

		yield return new WaitForSeconds(1);
		// Swapping to myMat and setting isStart ends the spawn phase, during which the NPC neither
		// moves, shoots nor takes damage.
		myBody.material = myMat;
		isStart = true;
	}

	void SkillOut(){
		if(!isStart){
			return;
		}
		// This only arms the skill; the next Instans call fires it.
		if(typeID==1){
			isSkill = true;
		}
	}

	void Instans(){
		if(!isStart){
			return;
		}
		if(isSkill){
			// For that tick the skill volley replaces the normal shot.
			StartCoroutine(ShootInstans());
		}else{
			if(typeID == 1){
				BulletManager bm = Instantiate(myBulletPref,transform.position,Quaternion.identity);
				// The two bullets differ only in the last Init argument, 0 and 1.
				bm.Init(myAttackTarget,typeID,0);
				BulletManager bm1 = Instantiate(myBulletPref,transform.position,Quaternion.identity);
				bm1.Init(myAttackTarget,typeID,1);
			}else{
				BulletManager bm2 = Instantiate(myBulletPref,transform.position,Quaternion.identity);
				bm2.Init(myAttackTarget,typeID,0);
			}

		}
	}

	/// <summary>
	/// Fires three bullets 0.1 s apart from shootPosList entries 0 to 2, so that array needs at
	/// least three elements. The bullets use typeID + 1, and isSkill is cleared only after the
	/// third one.
	/// </summary>
	IEnumerator ShootInstans(){
		BulletManager clone = Instantiate(myBulletPref, shootPosList[0].position, shootPosList[0].transform.rotation);
		clone.Init(myAttackTarget,typeID+1,0);
		yield return new WaitForSeconds(0.1f);
		BulletManager clone1 = Instantiate(myBulletPref, shootPosList[1].position, shootPosList[1].transform.rotation);
		clone1.Init(myAttackTarget,typeID+1,1);
		yield return new WaitForSeconds(0.1f);
		BulletManager clone2 = Instantiate(myBulletPref, shootPosList[2].position, shootPosList[2].transform.rotation);
		clone2.Init(myAttackTarget,typeID+1,0);
		isSkill=false;
	}

	void Turn(){
		// The range is 0 to 9, so isTurn becomes true on 2, 4, 6 or 8. That gives four chances in
		// ten to orbit one way and six to orbit the other.
		int temp = Random.Range(0,10);
		if(temp == 2 ||temp == 4||temp == 6||temp == 8||temp == 10){
			isTurn = true;
		}else{
			isTurn = false;
		}
	}

	public float MoveTimer = 0;
	public bool isMove = false;
	void Update () {
		if(!isStart){
			return;
		}
		// isMove flips after each second, so the NPC rises at 1 unit per second for about a second
		// and then sinks back.
		MoveTimer += Time.deltaTime;
			if(MoveTimer > 1){
				isMove = !isMove;
				MoveTimer = 0;
			}
		if(isMove){
			transform.Translate(Vector3.up*1f*Time.deltaTime);
		}else{
			transform.Translate(-Vector3.up*1f*Time.deltaTime);
		}

		if(myIcon!=null){
			float targetVector_X=(x_max_world-this.transform.position.x)/tempValue_world_x;
			float targetVector_Y=( z_max_world-this.transform.position.z)/tempValue_world_y;

			Vector3 pos= new Vector3(x_max_ui-(tempValue_ui_x)*targetVector_X,y_max_ui-(tempValue_ui_y)*targetVector_Y,0); //显示出来定位的点
			// Uses the same mapping as Start, written to localPosition every frame.
			myIcon.transform.localPosition=pos;
		}

		// Calling LookAt first makes both the orbit and the forward step relative to the direction
		// of the camera.
		transform.LookAt(myTarget.transform.position);
		if(isTurn){
			// Orbits the camera around the world up axis at 5 degrees per second.
			transform.RotateAround(myTarget.transform.position,Vector3.up,5*Time.deltaTime);
		}else{
			transform.RotateAround(myTarget.transform.position,-Vector3.up,5*Time.deltaTime);
		}
		// Approaches at 1 unit per second only while it is farther away than randDis.
		if(Vector3.Distance(transform.position,myTarget.transform.position) > randDis){
			transform.Translate(Vector3.forward*1f*Time.deltaTime);
		}
	}
	private int randDis;
	public Transform[] shootPosList;
	private bool isStart;
	private bool isSkill = false;
	private bool isTurn = false;

	public Material birthMat;
	public Material myMat;
	public MeshRenderer myBody;

	/// <summary>
	/// Hits are ignored before isStart is set and while a hudun with positive curHP is active.
	/// </summary>
	public void Hitby(int _demage){
		if(!isStart){
			return;
		}
		if(myHudun != null){
			if(myHudun.curHP>0 && myHudun.gameObject.activeSelf){
				return;
			}
		}
		// Damage equal to the remaining health kills. With cur_HP 100, a _demage of 100 gives 0,
		// which counts as lethal, while 30 would leave 70.
		if(cur_HP - _demage <= 0 ){
			GameManager.gm.RemoveTarget(this);
			Instantiate(hit_tx,pos1.position,Quaternion.identity);
			GameManager.gm.SetScore(myScore);
			RemoveLock();
			// The icon and the HP bar are separate objects and stay on screen unless they are
			// destroyed here.
			Destroy(myIcon.gameObject);
			if(_hpText!=null){
				Destroy(_hpText.gameObject);
			}
			if(npcType == NPCTYPE.boss){
				GameManager.gm.ShowBossData(false);
				// Each type is removed from its own level list before CheckGameOver runs, so the
				// check sees the updated count.
				GameManager.gm.Boss_level.Remove(this);
			}else{
				GameManager.gm.npc_level.Remove(this);
			}

			GameManager.gm.CheckGameOver();
			Destroy(this.gameObject);
		}else{
			cur_HP -= _demage;
			Instantiate(hit_tx,pos1.position,Quaternion.identity);
		}
		// Boss NPCs have no _hpText, so their health goes to the boss display instead.
		if(_hpText!=null){
			_hpText.SetHP(cur_HP);
		}else{
			GameManager.gm.BossHitby(0,max_HP,cur_HP);
		}
	}

	/// <summary>
	/// Creates at most one lock marker, which follows this NPC's transform.
	/// </summary>
	public void ShowLock(){
		if (_lockText == null) {
			_lockText = Instantiate (lockText);
			_lockText.Init (max_HP, this.transform);
			print("sdfsdfsdf");
		}
	}

	public void RemoveLock(){
		if (_lockText != null) {
			Destroy (_lockText.gameObject);
			_lockText = null;
		}
	}

	/// <summary>
	/// Hiding also removes any lock marker; showing only changes the bar's alpha.
	/// </summary>
	public void ShowHP(bool _isShow){
		if (_isShow) {
			if (_hpText != null) {
				_hpText.GetComponent<UISprite> ().alpha = 1;
			}
		} else {
			if (_hpText != null) {
				_hpText.GetComponent<UISprite> ().alpha = 0;
			}
			if (_lockText != null) {
				RemoveLock();
			}
		}
	}
}
