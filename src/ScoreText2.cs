/*
 * A reduced copy of ScoreText's intro. It spawns the effect 0.75 units below the object and starts
 * the object at a tenth of its scale with a factor-10 Rescaler. It also triggers one screen shake
 * about 30 ms in, which a thread-pool timer hands to Update through doShake.
 */
using UnityEngine;
using System.Threading;

public class ScoreText2 : MonoBehaviour {
		public GameObject spawnEffect;
		
		private delegate void actions_t();
		
		private bool doShake;
		
		private System.Threading.Timer shakeTimer;
			
	// Use this for initialization
	void Start ()
	{
		GameObject spawnedEffect = GameObject.Instantiate(spawnEffect);
		spawnedEffect.transform.position = gameObject.transform.position + -gameObject.transform.up * 0.75f;
		spawnedEffect.AddComponent<TimedObject>().lifetime = 0.5f;
		
		shakeTimer = new System.Threading.Timer(ShakeScreen, null, 30, 1000);
		
		Rescaler rescaler = gameObject.AddComponent<Rescaler>();
		rescaler.scaleFactor = 10.0f;
		rescaler.scaleTime = 0.2f;
		gameObject.transform.localScale *= 0.1f;
	}
		
	private void ShakeScreen(System.Object o)
	{
		doShake = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (doShake)
		{
			shakeTimer.Dispose();
			doShake = false;
			Globals.mainCam.gameObject.GetComponent<ScreenShaker>().DoScreenShake();
		}
	}
}
