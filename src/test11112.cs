using UnityEngine;

/// <summary>
/// Room monster: walks toward the player and stops close to it. A head hit kills it.
/// </summary>
public class test11112 : MonoBehaviour {

	public bool isMove1;
	public float speed = 1;
	public float stopDis = 3;
	public int hp = 3;

	void Update () {
		if(isMove1){
			Transform player = ShootManager.sManager.transform;
			if(Vector3.Distance(transform.position,player.position) > stopDis){
				transform.LookAt(new Vector3(player.position.x,transform.position.y,player.position.z));
				transform.Translate(Vector3.forward*speed*Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Part codes: hand 0, leg 1, head 2.
	/// </summary>
	public void Hitby(int _demage,Vector3 _pos,int _part){
		if(_part == 2){
			hp = 0;
		}else{
			hp -= _demage;
		}
		if(hp <= 0){
			ShootManager.sManager.allMonster.Remove(this);
			Destroy(this.gameObject);
		}
	}
}
