using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the player ship through queued grid cells in turn, each move taking 1/moveSpeed seconds.
/// </summary>
public class ShipLerpToPosition : MonoBehaviour {
	public float moveSpeed = 10f;

	private Queue<Vector2> targets = new Queue<Vector2> ();
	private bool moving;
	private Vector3 startPos;
	private Vector3 tarPos;
	private float startTime;

	public void AddTarget (Vector2 cell) {
		targets.Enqueue (cell);
	}
	
	// Update is called once per frame
	void Update () {
		if (!moving) {
			if (targets.Count == 0)
				return;
			// Each move starts from where the ship stands now.
			startPos = gameObject.transform.position;
			tarPos = Globals.GetWorldGridPosition (targets.Dequeue ());
			startTime = MyTime.time;
			moving = true;
		}
		float rate = (MyTime.time - startTime) * moveSpeed;
		if (rate >= 1f) {
			gameObject.transform.position = tarPos;
			moving = false;
		} else {
			gameObject.transform.position = Vector3.Lerp (startPos, tarPos, rate);
		}
	}
}
