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

		// prog is computed but no action is run; the component destroys itself on its first
		// Update.
		float prog = (MyTime.time - timer) * moveSpeed;

		GameObject.Destroy(this);
	}

	/// <summary>
	/// At the end, the start and target rotations are swapped, so a following RotateBack lerps back
	/// to the original rotation.
	/// </summary>
	void RotateAway(float prog){
		gameObject.transform.rotation = Quaternion.Lerp(startRot,tarRot,prog);
		if(prog >= 1f){

			Quaternion tmp = tarRot;
			tarRot = startRot;
			startRot = tmp;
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
