using UnityEngine;

/// <summary>
/// Shakes the camera for shakeTime seconds of Time.time, then puts it back exactly where it stood.
/// </summary>
public class ScreenShaker : MonoBehaviour {
	private float shakeTime = 0.3f;
	private float shakeSize = 0.15f;

	private Vector3 restPos;
	private float startTime;
	private bool shaking;

	public void DoScreenShake () {
		// A shake during a shake only restarts the timer, keeping the first rest position.
		if (!shaking)
			restPos = gameObject.transform.position;
		startTime = Time.time;
		shaking = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (!shaking)
			return;
		if (Time.time - startTime >= shakeTime) {
			gameObject.transform.position = restPos;
			shaking = false;
		} else {
			gameObject.transform.position = restPos + new Vector3 (Random.Range (-shakeSize, shakeSize), Random.Range (-shakeSize, shakeSize), 0);
		}
	}
}
