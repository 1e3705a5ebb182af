using UnityEngine;
using System.Collections.Generic;

public class RotatePlayerShip : MonoBehaviour {

	Quaternion startRot;
	public Quaternion tarRot;
	float timer;
	float moveSpeed;

	int state;

	delegate void action_t(float prog);

	List<action_t> actions;

	void Start () {
		timer = MyTime.time;
		startRot = gameObject.transform.rotation;
		moveSpeed = gameObject.GetComponent<ShipLerpToPosition>().moveSpeed;
		actions = new List<action_t>();
		actions.Add(RotateAway);
		actions.Add(RotateBack);
	}

	void Update () {

		// Rotates away, then back; RotateBack destroys the component when it is done.
		float prog = (MyTime.time - timer) * moveSpeed;

		actions[state](prog);
	}

	/// <summary>
	/// At the end, the start and target rotations are swapped and the timer restarted, so a
	/// following RotateBack lerps back to the original rotation.
	/// </summary>
	void RotateAway(float prog){
		gameObject.transform.rotation = Quaternion.Lerp(startRot,tarRot,prog);
		if(prog >= 1f){

			Quaternion tmp = tarRot;
			tarRot = startRot;
			startRot = tmp;
			timer = MyTime.time;
			state++;
		}
	}
	void RotateBack(float prog){
		gameObject.transform.rotation = Quaternion.Lerp(startRot,tarRot,prog);
		if(prog >= 1f){
			GameObject.Destroy(this);
		}
	}
}
