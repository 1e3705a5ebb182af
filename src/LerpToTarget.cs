using UnityEngine;

/// <summary>
/// Carries a cue icon from its start position to the target's position plus tarOffset in
/// finishTime seconds, then destroys it. The path bows out by lerpOffset, a bend that is gone by
/// offsetEndPerc of the way.
/// </summary>
public class LerpToTarget : MonoBehaviour {
	public GameObject target;
	public Vector3 tarOffset;
	public float finishTime;
	public Vector3 lerpOffset;
	public float offsetEndPerc;

	private Vector3 startPos;
	private float startTime;

	// Use this for initialization
	void Start () {
		startPos = gameObject.transform.position;
		startTime = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
		float rate = (MyTime.time - startTime) / finishTime;
		Vector3 endPos = target.transform.position + tarOffset;
		if (rate >= 1f) {
			gameObject.transform.position = endPos;
			Destroy (gameObject);
			return;
		}
		// The bend rises and falls over the first offsetEndPerc of the way, so the icon still
		// leaves from its start and runs straight in at the end.
		float bend = 0f;
		if (rate < offsetEndPerc)
			bend = Mathf.Sin (rate / offsetEndPerc * Mathf.PI);
		gameObject.transform.position = Vector3.Lerp (startPos, endPos, rate) + lerpOffset * bend;
	}
}
