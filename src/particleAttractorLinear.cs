using UnityEngine;

/// <summary>
/// Holds the bolt halfway along the line from the lightning's origin (its parent) to the parent's
/// "target Sphere", swaying sideways along spreadDir.
/// </summary>
public class particleAttractorLinear : MonoBehaviour {
	public Vector3 spreadDir;

	private float swaySpeed = 12f;
	private Transform target;

	// Use this for initialization
	void Start () {
		target = gameObject.transform.parent.Find ("target Sphere");
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 mid = Vector3.Lerp (gameObject.transform.parent.position, target.position, 0.5f);
		gameObject.transform.position = mid + spreadDir * Mathf.Sin (MyTime.time * swaySpeed);
	}
}
