/*
 * Forwards a hit on a body part to myRoot with damage 1 and a part code, hand 0, leg 1, head 2;
 * _demage is not passed on.
 */
using UnityEngine;

public class HitBodyManager : MonoBehaviour {
	public enum HIT_TYPE{
		hand,head,leg
	}
	public HIT_TYPE hit_type;
	public test11112 myRoot;
	void Awake () {
		
	}
	void Start () {
	
	}
	
	public void Hitby(int _demage,Vector3 _pos){
		if (hit_type == HIT_TYPE.hand) {
			myRoot.Hitby(1,_pos,0);
		} else if (hit_type == HIT_TYPE.leg) {
			myRoot.Hitby(1,_pos,1);
		} else {
			myRoot.Hitby(1,_pos,2);
		}
	}
}
