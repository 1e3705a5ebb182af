using UnityEngine;

/// <summary>
/// Moves its object from grid cell startPos to grid cell tarPos in lifetime seconds, then destroys
/// it. With turboPerc above zero, the path past turboPerc is covered twice as fast.
/// </summary>
public class LerpToGridPosition : MonoBehaviour {
	public Vector2 startPos;
	public Vector2 tarPos;
	public float lifetime;
	public float turboPerc;

	private float startTime;

	// Use this for initialization
	void Start () {
		startTime = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
		float time = MyTime.time - startTime;
		float rate = time / lifetime;
		// e.g. turboPerc 0.5 and lifetime 2: the first half takes 1 second, the second 0.5.
		if (turboPerc > 0 && rate > turboPerc)
			rate = turboPerc + (rate - turboPerc) * 2f;
		// A lifetime of zero or less (due time already past) lands at once.
		if (time >= lifetime || rate >= 1f) {
			gameObject.transform.position = Globals.GetWorldGridPosition (tarPos);
			Destroy (gameObject);
		} else {
			gameObject.transform.position = Vector3.Lerp (Globals.GetWorldGridPosition (startPos), Globals.GetWorldGridPosition (tarPos), rate);
		}
	}
}
