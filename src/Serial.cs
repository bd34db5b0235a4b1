using UnityEngine;
using System.IO.Ports;

public class Serial : MonoBehaviour {
	Vector3 rot;
	Vector3 offset;
	SerialPort stream = new SerialPort("COM9", 9600);  // change COM port number accordingly
	
	float[] lastRot = new float[3];

	// Use this for initialization
	void Start () {
		// Opening throws if the port is missing or already in use.
		stream.ReadTimeout = 1;
		stream.Open();
	}
	
	// Update is called once per frame
	void Update () {
	
		// ReadLine waits at most 1 ms; a line not yet whole is kept for a later frame.
		string rotationString;
		try {
			rotationString = stream.ReadLine();
		} catch (System.TimeoutException) {
			return;
		}
		if (rotationString != string.Empty)
		{
			print(rotationString);
			
			stream.BaseStream.Flush();
		}
	
	
	}

	void OnDestroy () {
		stream.Close();
	}
}
