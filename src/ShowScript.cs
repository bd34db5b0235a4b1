using UnityEngine;

public class ShowScript : MonoBehaviour {
	public bool isRendering;
	float lastTime;
	float curtTime;

	public bool isShow;


	// Use this for initialization
	void Start () {


	}


	// Update is called once per frame
	void Update () {

		// Rendering happens after Update, so this reflects whether the object was drawn in the
		// previous frame.
		isRendering = (curtTime != lastTime);
		lastTime = curtTime;

	}
	//at the end of rendering we remember the current time 
	//if it is different from the previous remembered time then the object was rendered

	void OnWillRenderObject () {
		// Runs once for each camera that renders the object.
		curtTime = Time.time;
	}
}
