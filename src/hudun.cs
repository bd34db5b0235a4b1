using UnityEngine;

/// <summary>
/// The boss's shield: takes the hits, shown on the boss MP bar, until its HP is gone.
/// </summary>
public class hudun : MonoBehaviour {

	public int maxHP = 16;
	public int curHP = 16;

	public void Hitby(int _demage,Vector3 _pos){
		curHP -= _demage;
		if(curHP <= 0){
			curHP = 0;
			gameObject.SetActive(false);
		}
		GameManager.gm.BossHitby(1,maxHP,curHP);
	}
}
