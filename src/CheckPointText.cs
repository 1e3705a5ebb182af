using UnityEngine;

/// <summary>
/// After shrinkTime seconds the section text shrinks to nothing over shrinkDuration, before its
/// TimedObject removes it.
/// </summary>
public class CheckPointText : MonoBehaviour {
	public float shrinkTime;

	private float shrinkDuration = 0.3f;
	private float startTime;
	private bool shrinking;
	private Vector3 startScale;

	// Use this for initialization
	void Start () {
		startTime = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
		float time = MyTime.time - startTime - shrinkTime;
		if (time < 0)
			return;
		// The scale reached by then is the one shrunk from.
		if (!shrinking) {
			shrinking = true;
			startScale = gameObject.transform.localScale;
		}
		gameObject.transform.localScale = Vector3.Lerp (startScale, Vector3.zero, Mathf.Min (1f, time / shrinkDuration));
	}
}
