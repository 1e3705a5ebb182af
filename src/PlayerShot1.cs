/*
 * Moves a shot from its spawn point to its target over lifetime seconds of MyTime, turning each
 * frame to face the target's current position. SetTarget stores the target and reruns Start. That
 * restarts the timer from that moment, adds the target's name to the shared allTargets list and
 * sets the target's destroyable flag to false. When the rate reaches 1 the shot destroys itself.
 * If the target's Health is then below 1, it spawns the target's explosion prefab with a 10-second
 * lifetime and destroys the target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerShot1 : MonoBehaviour {

	#region Enable/Disable Properties

	public bool doShotPause = true;

	#endregion

	#region Boss logger

	[HideInInspector]
	private GameObject target;
	public float lifetime;
	public static List<string> allTargets;
	private string tarName;

	#endregion

	#region Other Private Methods and Fields

	private Vector3 startPos;
	private float startTime;
	private bool wasNull;

	#endregion

	public void SetTarget (GameObject t) {
		this.target = t;
		Start ();
	}

	private void DoDamage () {
		if (this.target != null) {
			this.target.GetComponent<EnemyData> ().Health--;
		} else {
			UnityEngine.Object.Destroy (this.gameObject);
			Debug.LogError ("PlayerShot1 target is null!");
		}
	}

	// Use this for initialization
	void Start () {
		startTime = MyTime.time;
		startPos = this.gameObject.transform.position;
		wasNull = target == null;
		if (this.target != null) {
			allTargets.Add (target.name);
			tarName = target.name;
			this.target.GetComponent<EnemyData> ().destroyable = false;
		}
	}

	// Update is called once per frame
	void Update () {
		float time = MyTime.time - startTime;
		float rate = time / this.lifetime;
		if (target == null) {
			Debug.Log ("Null shot target [" + startTime + "] was null = " + wasNull + " tarName " + tarName);
			Debug.LogError ("Null shot target [" + startTime + "] was null = " + wasNull + " tarName " + tarName);
		}
		if (target != null) {
			this.gameObject.transform.rotation = Quaternion.LookRotation ((target.transform.position - this.gameObject.transform.position));
			this.gameObject.transform.position = Vector3.Lerp (this.startPos, this.target.transform.position, rate);
		}

		if (rate >= 1f) {
			Destroy (this.gameObject);
			// Destroy is deferred to the end of the frame, so these target checks still run after
			// the shot's own Destroy call.
			if (this.target != null && this.target.GetComponent<EnemyData> ().Health < 1) {
				EnemyData tarData = this.target.GetComponent<EnemyData> ();
				GameObject go = GameObject.Instantiate (tarData.explodeFab);
				go.transform.position = target.transform.position;
				TimedObject to = go.AddComponent<TimedObject> ();
				to.lifetime = 10f;
				Debug.Log ("Destroyed " + target.name);
				Destroy (this.target);
			}
		}
	}
}
