/*
 * Runs the player side of a shooter level: it holds health, ammo, score, shield energy and skill
 * charge, reads keyboard and mouse in Update, and fires shots as raycasts from the main camera
 * toward the on-screen point of s_pos. Other objects reach it through the static gm set in Awake
 * and use public entry points such as AddTarget, Hitby and CheckGameOver. Start, or UpLevelGun
 * after an upgrade, spawns npc_level and then Boss_level one per second. A win starts a short
 * countdown that reloads a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// isStart and isStart1 make each transform reset in Update happen at most once.
	/// </summary>
	bool isStart;
	bool isStart1;
	public LayerMask lm;
	[SerializeField]
	LineRenderer lr;
	[SerializeField]
	Transform shootPos;
	Transform targetPoint;

	Animator anim;
	/// <summary>
	/// Set in Awake to the latest instance; other objects reach this manager through it.
	/// </summary>
	public static GameManager gm;
	//血量
	public int max_HP = 100;
	public int cur_HP = 100;
	/// <summary>
	/// Damage passed to whatever a shot or skill bullet hits; damage taken in Hitby is a fixed 10
	/// instead.
	/// </summary>
	public int demage = 8;
	//弹药
	public int max_Ammo = 30;
	public int cur_Ammo = 30;

	public Animator hitbyAnim_1;
	public Animator hitbyAnim_2;

	public GameObject tx_pref;

	public UISlider hp_us;
	public UISlider ammo_us;
	AudioSource _audio;

	public AudioClip[] allAudio;
	public UILabel tips_text;
	public UILabel score_text;
	public int myScore;
	public bool isSkill;
	public UISprite skill_us;
	float skillTimer;
	bool isSkillOpen;
	/// <summary>
	/// Charge from 0 to 1, shown as skill_us fill; it gains 0.1 per second while charging, so it
	/// fills in about ten seconds.
	/// </summary>
	float skillPower;

	public List<NpcManager> targetNpcList = new List<NpcManager>();
	//每关提示
	public int level = 1;
	public int levelNpcNum = 8;
	public bool isBoss = true;
	public NpcManager[] BossPref;
	public NpcManager[] npcPref;

	public List<NpcManager> Boss_level = new List<NpcManager>();
	public List<NpcManager> npc_level = new List<NpcManager>();
	public int refrashTime = 5;

	public UIPanel winUI;
	public UIPanel loseUI;
	public UIPanel warnUI;
	public UIPanel AllUI;
	public UIPanel startUI;

	public bool isGameOver;
	bool isWinner;
	float winTimer = 1;
	public UILabel winText;
	/// <summary>
	/// Counts down from 3 once per second after a win; ResetGame runs when it reaches 1, about two
	/// seconds after winning.
	/// </summary>
	int countID = 3;

	public GameObject ballMask;
	public GameObject firstGun;
	public GameObject SecondGun;
	public GameObject[] firstGunList;
	public bulletPlayer bullet;

	public GameObject uplevel_ui;
	public GameObject uplevel_ui1;
	public GameObject fireTX;
	public ParticleSystem ps;

	public int curGunID = 0;

	//射击
	float shootTimer;
	public bool isDef;
	/// <summary>
	/// Shield energy from 0 to 15: it drains at 5 per second while R is held and refills at 1 per
	/// second, so a full bar lasts about 3 seconds and refills from empty in about 15.
	/// </summary>
	float def_timer = 15;
	public UISlider defUP;
	public UITexture defUP_parent;
	/// <summary>
	/// Stays false until the first Shoot call, which only sets it and returns without firing.
	/// </summary>
	public bool isShoot111;
	public Camera camera_ui;
	public Transform s_pos;

	/// <summary>
	/// Guards Hitby_1 so only one damage flash runs at a time.
	/// </summary>
	bool isOver;
	public UITexture ut;
	public UISprite bossTips;
	public UISlider bossHP_us;
	public UISlider bossMP_us;
	void Awake(){
		gm = this;
		_audio = GetComponent<AudioSource>();
		anim = GetComponent<Animator>();
		// Overwrites any inspector value with the LineRenderer on this object.
		lr = GetComponent<LineRenderer> ();
		// Brings both sliders in line with the starting values.
		SetHP ();
		SetAmmo ();
	}
	public void UpLevelGun(int _id){
		StartCoroutine (UpLevelGun_1 (_id));
	}
	IEnumerator UpLevelGun_1(int _id){
		yield return new WaitForSeconds (0.5f);
		_audio.PlayOneShot (allAudio[7]);
		uplevel_ui.SetActive (false);
		uplevel_ui1.SetActive (true);
		yield return new WaitForSeconds (3);
		// Saving the gun ID lets Start on a later load swap in firstGunList[0] and lets Update use
		// held fire for ID 1.
		curGunID = 1;
		PlayerPrefs.SetInt ("gunID", curGunID);
		firstGun.SetActive (false);
		firstGun = firstGunList [0];
		TurnGun (0);
		GyroController.gyroController.StartGyro ();
		uplevel_ui1.SetActive (false);
		startUI.alpha = 0;
		AllUI.alpha = 1;
		//刷新怪
		for (int i = 0; i < npc_level.Count; i++) {
			yield return new WaitForSeconds (1);
			npc_level [i].gameObject.SetActive (true);
		}
		//刷新boss
		for (int i = 0; i < Boss_level.Count; i++) {
			yield return new WaitForSeconds (1);
			Boss_level [i].gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// ID 0 shows firstGun; any other value shows SecondGun, which StartSkill uses during the
	/// skill.
	/// </summary>
	public void TurnGun(int _id){
		if (_id == 0) {
			firstGun.SetActive (true);
			SecondGun.SetActive (false);
		} else {
			firstGun.SetActive (false);
			SecondGun.SetActive (true);
		}
	}
	/// <summary>
	/// An enemy already listed is not added again; ShowHP runs for it all the same.
	/// </summary>
	public void AddTarget(NpcManager obj){
		bool isEnter = false;
		if (targetNpcList.Count > 0) {
			for(int i =0;i<targetNpcList.Count;i++){
				if (targetNpcList [i] == obj) {
					isEnter = true;
					break;
				}
			}
			if (!isEnter) {
				targetNpcList.Add (obj);
			}
		} else {
			targetNpcList.Add (obj);
		}
		obj.ShowHP (true);
		// While the skill is active, every listed target is marked again, so the new one gets a
		// lock too.
		if (isSkill) {
			Skill ();
		}
	}
	public void RemoveTarget(NpcManager obj){
		// Removing an object that is not listed leaves the list unchanged, but its lock and HP
		// display are still cleared.
		obj.RemoveLock ();
		targetNpcList.Remove (obj);
		obj.ShowHP (false);
	}
	public void ShowTips(string _t){
		tips_text.text = _t;
		// Restarting the tween lets a new tip fade again even while an earlier one is still
		// showing.
		tips_text.GetComponent<TweenAlpha> ().ResetToBeginning ();
		tips_text.GetComponent<TweenAlpha> ().enabled = true;
	}
	IEnumerator Start () {
		Application.targetFrameRate = 30;
		// A saved gun ID means the upgrade already happened, so firstGun is swapped for the
		// upgraded model and curGunID keeps the saved value.
		if (PlayerPrefs.HasKey ("gunID")) {
			curGunID = PlayerPrefs.GetInt ("gunID");
			firstGun.SetActive (false);
			firstGun = firstGunList [0];
			TurnGun (0);
		}
		// With an upgrade screen present, spawning waits for UpLevelGun; otherwise the start
		// screen shows for 3 seconds and spawning begins.
		if (uplevel_ui != null) {
			uplevel_ui.SetActive (true);
		} else {
			
			startUI.alpha = 1;
			yield return new WaitForSeconds (3);
			startUI.alpha = 0;
			AllUI.alpha = 1;
			//刷新怪
			for (int i = 0; i < npc_level.Count; i++) {
				yield return new WaitForSeconds (1);
				// Only this path numbers the enemies by their list index.
				npc_level [i].id = i;
				npc_level [i].gameObject.SetActive (true);
			}
			//刷新boss
			for (int i = 0; i < Boss_level.Count; i++) {
				yield return new WaitForSeconds (1);
				Boss_level [i].gameObject.SetActive (true);
			}
		}
	}
	public void StopMachineGun(){
		fireTX.SetActive (false);
		_audio.Stop ();
		shootTimer = 0;
	}

	void Update () {
		#region 护盾
		// Holding R drains energy; defUP_parent.alpha being 1 is what Hitby reads as the shield
		// being up.
		if (Input.GetKey(KeyCode.R))
		{
			isDef = true;
		}
		if (Input.GetKeyUp (KeyCode.R)) {
			isDef = false;
		}
		if (isDef) {
			// Once energy runs out the bar is hidden even with R held, so the shield drops.
			if (def_timer <= 0) {
				defUP_parent.alpha = 0;
			}
			if (def_timer <= 0) {
				def_timer = 0;
			} else {
				defUP_parent.alpha = 1;
				def_timer -= Time.deltaTime * 5;
			}
			defUP.value = def_timer / 15;
		} else {
			defUP_parent.alpha = 0;
			// The clamp applies only after passing 15, so the value can exceed 15 by one frame's
			// gain before being pulled back.
			if (def_timer > 15) {
				def_timer = 15;
			} else {
				def_timer += Time.deltaTime;
			}
			defUP.value = def_timer / 15;
		}
		#endregion
		if (Input.GetKeyDown (KeyCode.A)) {
			PlayerPrefs.DeleteAll();
		}
		// Shows 3, 2, 1 at one-second steps and reloads on reaching 1.
		if (isWinner) {
			winTimer -= Time.deltaTime;
			if (winTimer <= 0) {
				countID--;
				winTimer = 1;
			}
			winText.text = countID.ToString ();
			if (countID <= 1) {
				ResetGame ();
			}
		}
		// While charged, the skill stays ready and the ball mask shows; charging resumes only
		// after SkillOver clears isSkillOpen.
		if (isSkillOpen) {
			skill_us.color = Color.yellow;
			ballMask.SetActive (true);
		} else {
			skill_us.color = Color.white;
			skillTimer += Time.deltaTime;
			if (skillTimer >= 1) {
				skillPower += 0.1f;
				skillTimer = 0;
			}
			skill_us.fillAmount = skillPower;
			if (skillPower >= 1) {
				isSkillOpen = true;
			}
			ballMask.SetActive (false);
		}
		if(Input.GetMouseButtonDown(1))
		{
			StartSkill ();
		}
		// With gun 0 or during the skill, each click fires once; gun 1 also fires while the button
		// is held.
		if (curGunID == 0 || isSkill) {
			if (Input.GetMouseButtonDown (0)) {
				Shoot ();
			}
		} else if(curGunID == 1){
			if (Input.GetMouseButtonDown (0)) {
				Shoot ();
			}
			if (Input.GetMouseButton (0)) {
				shootTimer += Time.deltaTime;
				// Fires again each time more than 0.2 s of holding has built up, then restarts the
				// count.
				if (shootTimer > 0.2f) {
					Shoot ();
					shootTimer = 0;
				}
			} 
			if (Input.GetMouseButtonUp (0)) {
				fireTX.SetActive (false);
				_audio.Stop ();
				shootTimer = 0;
			}
		}

		// Snaps the object back to the origin the first time its x position is nonzero, and again
		// the first time its rotation's x component is nonzero.
		if (transform.position.x != 0 && !isStart) {
			transform.position = new Vector3 (0, 0, 0);
			transform.rotation = Quaternion.Euler (0, 0, 0);
			isStart = true;
		}
		if (transform.rotation.x != 0 && !isStart1) {
			transform.position = new Vector3 (0, 0, 0);
			transform.rotation = Quaternion.Euler (0, 0, 0);
			isStart1 = true;
		}
	}
	/// <summary>
	/// Sends the player back to gun 0 and empties the charge so it must refill from zero, and every
	/// target's lock is cleared.
	/// </summary>
	public void SkillOver(){
		TurnGun (0);
		skillPower = 0;
		skill_us.fillAmount = skillPower;
		isSkillOpen = false;
		if (targetNpcList.Count > 0) {
			for (int i = 0; i < targetNpcList.Count; i++) {
				targetNpcList [i].RemoveLock ();
			}
		}
	}
	public void Shoot(){
		if (!isShoot111) {
			isShoot111 = true;
			return;
		}
		if (isSkill) {
			_audio.PlayOneShot (allAudio [0]);
			// The skill shot spawns a bullet at shootPos with no target passed and uses no ammo;
			// clearing isSkill makes the next click a normal shot.
			bulletPlayer obj = Instantiate (bullet, shootPos.position, shootPos.transform.rotation);
			obj.Init (null, demage);
			isSkill = false;
		} else {
		Debug.Log ("碰撞对象");
		// With no ammo the shot is refused, the muzzle effect and sound stop, and nothing is
		// spent.
		if (cur_Ammo <= 0) {
			ShowTips ("子弹不足!");
			_audio.PlayOneShot (allAudio [1]);
			fireTX.SetActive (false);
			_audio.Stop ();
			return;
		}
		if (curGunID == 0) {
			_audio.PlayOneShot (allAudio [0]);
		} else {
			hitbyAnim_1.speed = 5;
			fireTX.SetActive (true);
			_audio.PlayOneShot (allAudio [8]);
		}
		cur_Ammo--;
		SetAmmo ();
		hitbyAnim_1.SetTrigger ("isShoot");
		// s_pos is projected to screen space with the UI camera, and the main camera casts a ray
		// through that pixel.
		Vector3 targetPos = camera_ui.WorldToScreenPoint (s_pos.position);
		targetPos.z = 1;
		Ray ray = Camera.main.ScreenPointToRay (targetPos);
		RaycastHit hit;
		// Only the first collider hit counts, with no layer mask, and its tag picks which
		// component receives the damage.
		if (Physics.Raycast (ray ,out hit)) {
			if (hit.collider.CompareTag ("npc")) {
				hit.collider.GetComponent<NpcManager> ().Hitby (demage);
			}
			if (hit.collider.CompareTag ("bullet")) {
				hit.collider.GetComponent<BulletManager> ().Hitby (demage);
			}
			if (hit.collider.CompareTag ("hudun")) {
				hit.collider.GetComponent<hudun> ().Hitby (demage,hit.point);
			}
		}
		}
	}
	public void Hitby(){
		// Calls Move with "s1" on the current Android activity before anything else, even when the
		// shield blocks the hit.
		AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject joo = jo.GetStatic<AndroidJavaObject>("currentActivity");
		joo.Call("Move","s1");
		if (defUP_parent.alpha == 1) {
			_audio.PlayOneShot (allAudio [9]);
			return;
		}
		_audio.PlayOneShot (allAudio [3]);
		// Each hit removes 10 HP, so 100 HP lasts 10 hits; HP is not clamped at zero.
		cur_HP -= 10;
		SetHP ();
		// The hit trigger is skipped while layer 0 is in a transition named gunAnim.
		if (!hitbyAnim_1.GetAnimatorTransitionInfo (0).IsName ("gunAnim")) {
			hitbyAnim_1.SetTrigger ("isHitby");
		}
		if (!hitbyAnim_2.GetAnimatorTransitionInfo (0).IsName ("gunAnim1")) {
			hitbyAnim_2.SetTrigger ("isHitby");
		}
		if (!isOver) {
			StartCoroutine (Hitby_1 ());
		}
		if (cur_HP <= 0) {
			loseUI.alpha = 1;
			isGameOver = true;
		}
	}
	/// <summary>
	/// Flashes ut through several alpha steps over 0.5 s, then hides it.
	/// </summary>
	IEnumerator Hitby_1(){
		isOver = true;
		ut.alpha = 0.2f;
		yield return new WaitForSeconds (0.2f);
		ut.alpha = 0.6f;
		yield return new WaitForSeconds (0.1f);
		ut.alpha = 0.3f;
		yield return new WaitForSeconds (0.1f);
		ut.alpha = 0.5f;
		yield return new WaitForSeconds (0.1f);
		ut.alpha = 0;
		isOver = false;
	}
	public void SetAmmo(){
		// The float cast avoids integer division: 15 of 30 gives 0.5, not 0.
		ammo_us.value = (float)cur_Ammo / max_Ammo;
	}
	public void SetHP(){
		hp_us.value = (float)cur_HP / max_HP;
	}
	public void RecordAmmo(){
		_audio.PlayOneShot (allAudio [2]);
		cur_Ammo = max_Ammo;
		SetAmmo ();
	}
	/// <summary>
	/// _score is added to the running total.
	/// </summary>
	public void SetScore(int _score){
		myScore += _score;
		score_text.GetComponent<TweenScale> ().ResetToBeginning ();
		score_text.GetComponent<TweenScale> ().enabled = true;
		score_text.text = myScore.ToString ();
	}
	public void Skill(){
		if (targetNpcList.Count > 0) {
			ballMask.SetActive (false);
			for (int i = 0; i < targetNpcList.Count; i++) {
				targetNpcList [i].ShowLock ();
			}
			for (int i = 0; i < targetNpcList.Count; i++) {
				targetNpcList [i].ShowLock ();
			}
		}
	}
	public void StartSkill(){
		if (isSkillOpen&&!isSkill) {
			TurnGun (1);
			isSkill = true;
			Skill ();
		}
	}

	/// <summary>
	/// i selects the bar, 0 for HP and 1 for MP, and other values change nothing; cur 50 of max 200
	/// sets 0.25.
	/// </summary>
	public void BossHitby(int i,int max,int cur){
		if(i ==0){
			bossHP_us.value = (float)cur / max;
		}
		if(i == 1){
			bossMP_us.value = (float)cur / max;
		}
	}
	public void ShowBossData(bool isShow){
		if (isShow) {
			bossTips.alpha = 1;
		} else {
			bossTips.alpha = 0;
		}
	}
	//npc死亡检查游戏是否结束
	public void CheckGameOver(){
		// A win needs npc_level to be empty and, when isBoss is set, Boss_level too; this method
		// only reads the lists.
		if (npc_level.Count <= 0) {
			if (isBoss) {
				if (Boss_level.Count <= 0) {
					winUI.alpha = 1;
					isWinner = true;
				}
			} else {
				winUI.alpha = 1;
				isWinner = true;
			}
		}
	}
	public void ResetGame(){
		// Reloads the scene at build index 2.
		SceneManager.LoadScene (2);
	}
	public void ExitGame(){
		Application.Quit ();
	}
	public void PlayAudio(int _index){
		// _index must be a valid position in allAudio.
		_audio.PlayOneShot (allAudio [_index]);
	}
}
