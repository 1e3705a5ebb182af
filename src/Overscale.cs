/*
 * Plays a two-step scale pop on its object. The scale lerps from its value at Start to overScale
 * over scaleTime, then from there to tarScale over overTime, and then the component removes
 * itself. Both steps use MyTime.time, and state indexes the actions list, moving from 0 to 1 once
 * the first lerp reaches rate 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Overscale : MonoBehaviour {
	public Vector3 tarScale;
	public Vector3 overScale;
	public float scaleTime;
	public float overTime;

	private delegate void action_t ();

	private Vector3 startScale;
	private List<action_t> actions;
	private float startTime;
	private int state;

	// Use this for initialization
	void Start () {
		startTime = MyTime.time;
		startScale = this.gameObject.transform.localScale;
		actions = new List<action_t> () {
			ScaleUp,
			ScaleDown
		};
	}
	
	// Update is called once per frame
	void Update () {
		actions [state] ();
	}

	private void ScaleUp () {
		float time = MyTime.time - startTime;
		float rate = time / this.scaleTime;
		this.gameObject.transform.localScale = Vector3.Lerp (startScale, overScale, rate);
		if (rate >= 1f) {
			startScale = this.gameObject.transform.localScale;
			startTime = MyTime.time;
			state++;
		}
	}

	private void ScaleDown () {
		float time = MyTime.time - startTime;
		float rate = time / this.overTime;
		this.gameObject.transform.localScale = Vector3.Lerp (startScale, tarScale, rate);
		if (rate >= 1f) {
			Destroy (this);
		}
	}
}
