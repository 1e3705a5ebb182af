using UnityEngine;

/// <summary>
/// Destroys its GameObject after lifetime seconds of MyTime, which means the countdown stops while
/// the game is paused.
/// </summary>
public class TimedObject : MonoBehaviour {
	public float lifetime;
	private float lifetimer;

	// Use this for initialization
	void Start () {
		lifetimer = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (MyTime.time - lifetimer >= lifetime) {
			Destroy(gameObject);
		}
	}
}
