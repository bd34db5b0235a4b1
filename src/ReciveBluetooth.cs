/*
 * Turns short text commands passed into eee into game actions. A comma-separated pair of readings
 * steers the obj1 cursor, and single letters call GameManager methods such as RecordAmmo,
 * StartSkill or StopMachineGun or set isDef. Update moves obj1 along the last steering direction
 * inside fixed bounds and copies its position to obj.
 */
using UnityEngine;

public class ReciveBluetooth : MonoBehaviour {

	public UILabel text;

	public Transform obj;
	public Transform obj1;

	public GameManager gm11;


	private float X,Y;
	private float x,y;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Single-letter commands are matched exactly, but an "o" or "p" anywhere in the message
	/// recenters obj1 and stops movement.
	/// </summary>
	public void eee(string _data){
		if(_data.Contains("o") || _data.Contains("p")){
			obj1.transform.localPosition = new Vector3(0,0,0);
			isMove = false;
		}
		if(_data.Contains(",")){
			// The second field sets X and the first sets Y.
			X = float.Parse(_data.Split (","[0])[1]);
			Y = float.Parse(_data.Split (","[0])[0]);
			
			// Maps a reading around 512 onto -1..1. For example, 256 gives -0.5, 1023 gives 1, and
			// 0 leaves the previous value unchanged.
			if(X<=512){
				float t1 = X/512;
				if(t1==0)
				{
					
				}
				else
				{
					x=-(1-t1);
				}
				
			}else{
				float t2 = (X-512)/511;
				x=t2;
			}
			
			
			
			if(Y<=512){
				float t3 =  Y/512;
				if(t3==0)
				{
					
				}
				else
				{
					y=-(1-t3);
				}
				
			}else{
				float t4=(Y-512)/511;
				y = (t4);
			}
			isMove = true;
		}
		if(_data == "a"){
			Shoot();
		}
		if(_data == "b"){
			if(GameManager.gm.isGameOver){
			}else{
				GameManager.gm.RecordAmmo();
			}
		}
		if(_data == "c"){
			if(GameManager.gm.isGameOver){
				GameManager.gm.ExitGame();
			}else{
				GameManager.gm.StartSkill();
			}
		}
		if(_data == "e"){
			GameManager.gm.isDef = true;
		}
		if(_data== "h"){
			GameManager.gm.isDef = false;
		}
		if(_data== "j"){
			GameManager.gm.StopMachineGun();
		}

	}
	/// <summary>
	/// After game over, the fire command restarts the game instead of shooting.
	/// </summary>
	void Shoot(){
		if(gm11.isGameOver){
			gm11.ResetGame();
		}else{
			gm11.Shoot();
			MultiShooter.ms.Shoot();
		}
	}

	private bool isMove = false;
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Y)){
			if(GameManager.gm.isGameOver){
				GameManager.gm.ResetGame();
			}else{
				GameManager.gm.Shoot();
				MultiShooter.ms.Shoot();
			}
		}
		if(isMove){
			// Aims obj1 at a point offset by (x, y) and moves it along that heading at 0.3 units
			// per second.
			obj1.transform.LookAt(new Vector3(obj1.transform.position.x+x,obj1.transform.position.y+y,0));
			obj1.transform.Translate(Vector3.forward*0.3f*Time.deltaTime);
			// Clamps the local position to x in -600..600 and y in -326..326.
			if(obj1.localPosition.y < -326){
				obj1.localPosition = new Vector3(obj1.localPosition.x,-326,0);
			}else if(obj1.localPosition.y > 326){
				obj1.localPosition = new Vector3(obj1.localPosition.x,326,0);
			}

			if(obj1.localPosition.x < -600){
				obj1.localPosition = new Vector3(-600,obj1.localPosition.y,0);
			}else if(obj1.localPosition.x > 600){
				obj1.localPosition = new Vector3(600,obj1.localPosition.y,0);
			}
		}



		 obj.position = obj1.position;
	}




}
