/*
 * Waits scoreDelay seconds of Time.time after Start, spawns the score text prefab once near the
 * top centre of the view, then destroys only this component so it never repeats.
 */
using UnityEngine;

public class ShowScore : MonoBehaviour {
	public float scoreDelay;
	public GameObject scoreTextFab;
	private float timer;

	// Use this for initialization
	void Start () {
		timer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - timer >= scoreDelay) {
			GameObject newScoreText = GameObject.Instantiate(scoreTextFab);
			newScoreText.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height * 0.85f, Mathf.Abs(Globals.mainCam.gameObject.transform.position.z + 0.135f)));

			Destroy(this);
		}
	}
}
