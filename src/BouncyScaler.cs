using UnityEngine;

/// <summary>
/// DoBounce grows the object to scaleFactor times its rest scale and back within scaleTime, and
/// keeps bouncing while loop is set. Runs on Time.time, which also serves the score screen.
/// </summary>
public class BouncyScaler : MonoBehaviour {
	public float scaleFactor = 1.2f;
	public float scaleTime = 0.2f;
	public bool loop;

	private Vector3 restScale;
	private float bounceStart;
	private bool bouncing;

	// Use this for initialization
	public void Start () {
		// ScoreText calls Start itself before the engine does; a bounce under way keeps its rest
		// scale.
		if (bouncing)
			return;
		restScale = gameObject.transform.localScale;
	}

	public void DoBounce () {
		bounceStart = Time.time;
		bouncing = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Idle scalers leave the scale alone, so other scalers on the object can work.
		if (!bouncing)
			return;
		float rate = (Time.time - bounceStart) / scaleTime;
		if (rate >= 1f && !loop) {
			gameObject.transform.localScale = restScale;
			bouncing = false;
			return;
		}
		rate -= Mathf.Floor (rate);
		gameObject.transform.localScale = restScale * (1f + (scaleFactor - 1f) * Mathf.Sin (rate * Mathf.PI));
	}
}
