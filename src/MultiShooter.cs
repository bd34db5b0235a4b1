using UnityEngine;

/// <summary>
/// Muzzle flash beside each controller shot.
/// </summary>
public class MultiShooter : MonoBehaviour {

	public static MultiShooter ms;

	public ParticleSystem[] eff;

	void Awake () {
		ms = this;
	}

	public void Shoot(){
		for (int i = 0; i < eff.Length; i++) {
			eff[i].gameObject.SetActive(true);
			eff[i].Stop();
			eff[i].Play();
		}
	}
}
