/*
 * Spins the object about a world-space axis, turning speed degrees per game-time second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

	public Vector3 axis;
	public float speed;
	void Start () {
	
	}
	
	void Update () {
		gameObject.transform.Rotate(gameObject.transform.InverseTransformDirection(axis), MyTime.deltaTime * speed);
	}
}
