using UnityEngine;

/// <summary>
/// Turns the camera with the phone once the gyro is started.
/// </summary>
public class GyroController : MonoBehaviour {

	public static GyroController gyroController;

	void Awake () {
		gyroController = this;
	}

	public void StartGyro(){
		Input.gyro.enabled = true;
	}

	void Update () {
		if(Input.gyro.enabled){
			transform.rotation = Input.gyro.attitude;
		}
	}
}
