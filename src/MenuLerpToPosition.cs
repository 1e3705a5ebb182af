/*
 * Moves its object from the position it had at Start to tarPos over finishTime seconds of MyTime,
 * after an optional delayTime, then removes itself. Vector3.Lerp clamps the rate, so the last
 * frame lands exactly on tarPos.
 */
using UnityEngine;

public class MenuLerpToPosition : MonoBehaviour {
	public float delayTime;
	public Vector3 tarPos;
	public float finishTime;
	public float startTime;

	private Vector3 startPos;
	private float delayTimer;
	private bool moving;

	// Use this for initialization
	void Start () {
		delayTimer = MyTime.time;
		if (delayTime == 0) {
			moving = true;
		} else {
			moving = false;
		}
		startTime = MyTime.time;
		startPos = this.gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (moving) {
			float time = MyTime.time - startTime;
			float rate = (time / finishTime);
			this.gameObject.transform.position = Vector3.Lerp (startPos, tarPos, rate);
			if (rate >= 1f) {
				Destroy (this);
			}
		} else if (MyTime.time - delayTimer >= delayTime) {
			moving = true;
			startTime = MyTime.time;
		}
	}
}
