using UnityEngine;

/// <summary>
/// Moves from where it was placed to the top-centre cell in enterTime seconds, then strafes along
/// the top row, one crossing from column 0 to the last column every strafeTime seconds.
/// </summary>
public class Boss1 : MonoBehaviour {
	public float enterTime;
	public float strafeTime;

	private Vector3 startPos;
	private float startTime;

	// Use this for initialization
	void Start () {
		startPos = gameObject.transform.position;
		startTime = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
		float time = MyTime.time - startTime;
		int cols = Globals.Instance.cols;
		int top = Globals.Instance.rows - 1;
		if (time < enterTime) {
			gameObject.transform.position = Vector3.Lerp (startPos, Globals.GetWorldGridPosition (new Vector2 (cols / 2, top)), time / enterTime);
			return;
		}
		// Strafes right from the centre column and bounces off both edges; e.g. with 10 columns
		// and strafeTime 3 it crosses 9 cells every 3 seconds.
		float span = cols - 1;
		float col = cols / 2;
		if (strafeTime > 0 && span > 0) {
			col = (col + (time - enterTime) * span / strafeTime) % (2 * span);
			if (col > span)
				col = 2 * span - col;
		}
		gameObject.transform.position = Globals.GetWorldGridPosition (new Vector2 (col, top));
	}
}
