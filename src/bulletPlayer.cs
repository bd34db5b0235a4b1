using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The skill shot: flies to each locked enemy in turn and hits it, then ends the skill.
/// </summary>
public class bulletPlayer : MonoBehaviour {

	public float speed = 30;

	private List<NpcManager> targets;
	private int demage;

	public void Init(NpcManager _target,int _demage){
		demage = _demage;
		targets = new List<NpcManager>(GameManager.gm.targetNpcList);
		if(_target != null){
			targets.Insert(0,_target);
		}
	}

	void Update () {
		if(targets.Count <= 0){
			GameManager.gm.SkillOver();
			Destroy(this.gameObject);
			return;
		}
		if(targets[0] == null){
			targets.RemoveAt(0);
			return;
		}
		transform.LookAt(targets[0].transform.position);
		transform.Translate(Vector3.forward*speed*Time.deltaTime);
		if(Vector3.Distance(transform.position,targets[0].transform.position) < 1){
			targets[0].Hitby(demage);
			targets.RemoveAt(0);
		}
	}
}
