using UnityEngine;

/// <summary>
/// Flies from spawnSquare to tarSquare in enterTime seconds, holds there until the song reaches
/// leaveTime, then flies to leaveSquare in exitTime seconds and destroys its object.
/// </summary>
public class Enemy1 : MonoBehaviour {
	public Vector2 tarSquare;
	public Vector2 spawnSquare;
	public Vector2 leaveSquare;
	public float enterTime;
	public float leaveTime;
	public float exitTime;

	private float startTime;

	// Use this for initialization
	void Start () {
		// Only the clock is read here: pooled enemies are restarted by SendMessage("Start") before
		// their fields are written.
		startTime = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
		float time = MyTime.time - startTime;
		if (time < enterTime) {
			gameObject.transform.position = Vector3.Lerp (Globals.GetWorldGridPosition (spawnSquare), Globals.GetWorldGridPosition (tarSquare), time / enterTime);
		} else if (MyTime.time < leaveTime) {
			gameObject.transform.position = Globals.GetWorldGridPosition (tarSquare);
		} else if (MyTime.time < leaveTime + exitTime) {
			// leaveTime is an absolute song time; the exit is counted from it.
			float rate = (MyTime.time - leaveTime) / exitTime;
			gameObject.transform.position = Vector3.Lerp (Globals.GetWorldGridPosition (tarSquare), Globals.GetWorldGridPosition (leaveSquare), rate);
		} else {
			gameObject.transform.position = Globals.GetWorldGridPosition (leaveSquare);
			Destroy (gameObject);
		}
	}
}
