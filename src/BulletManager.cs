using UnityEngine;

/// <summary>
/// Enemy bullet: flies to its target (the player) and costs it HP on arrival. It can be shot down.
/// </summary>
public class BulletManager : MonoBehaviour {

	public float speed = 6;
	public int typeID;

	private Transform target;

	public void Init(Transform _target,int _typeID,int _side){
		target = _target;
		typeID = _typeID;
		// The two bullets of a pair leave to either side, so they don't overlap.
		transform.Translate(new Vector3(_side - 0.5f,0,0));
	}

	void Update () {
		transform.LookAt(target.position);
		transform.Translate(Vector3.forward*speed*Time.deltaTime);
		if(Vector3.Distance(transform.position,target.position) < 0.5f){
			GameManager.gm.Hitby();
			Destroy(this.gameObject);
		}
	}

	public void Hitby(int _demage){
		Destroy(this.gameObject);
	}
}
