using UnityEngine;

public class PlayerCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Touches are received here but nothing is done with them.
	/// </summary>
	void OnTriggerEnter (Collider col) {
	}
}
