/*
 * Keeps a UI element pinned over a world target by projecting through the camera named "Main
 * Camera" and back through "Camera1". With id 0 the element works as a health slider.
 */
using UnityEngine;

public class TextManager : MonoBehaviour {

	private UISlider us;
	private int max;
	private Transform target;
	private Vector3 pos;
	private Vector3 pos1;
	public Camera uc;
	public Camera mCamera;
	public int id = 0;
	// Use this for initialization
	void Awake () {
		if(id == 0){
			us = this.GetComponent<UISlider>();
		}

		uc = GameObject.Find("Camera1").GetComponent<Camera>();
		mCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if(target!=null){
			pos = mCamera.WorldToScreenPoint(target.position);
			pos1 = uc.ScreenToWorldPoint(pos);
			pos1.z = 0;
			transform.position = pos1;
		}
		if(id==0){
			// Caps an id 0 bar at 0.4 scale once it grows past 0.5.
			if(transform.localScale.x > 0.5f){
				transform.localScale = new Vector3(0.4f,0.4f,1);
			}
		}


	}

	public void Init(int _max,Transform _target){
		max = _max;
		target = _target;
	}

	public void SetHP(int _cur){
		// Init must run first. For example, 30 of a max of 100 gives 0.3. Only id 0 has a slider.
		us.value = (float)_cur / max;
	}
}
