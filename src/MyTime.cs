/*
 * Keeps a game clock tied to the main camera's AudioSource. time is the clip's playback position,
 * and deltaTime is frame time scaled by pitch, which drops to 0 while the audio is not playing, so
 * gameplay follows the music. Pause and Play also set Time.timeScale and Globals.isPaused.
 */
using UnityEngine;

public class MyTime : MonoBehaviour {
	private static AudioSource aSrc;
	public static MyTime Instance;
	public static float time;
	public static float deltaTime;
	private static float muteTimer;
	private static float muteTimeout = 0.35f;
	private static bool muted;
	private static float lastVol;

	public static float startTime;
	public static float endTime = float.MaxValue;
	public static float playSpeed = 1f;

	// Use this for initialization
	void Start () {
		Instance = this;
		aSrc = Globals.mainCam.gameObject.GetComponent<AudioSource> ();
		if (aSrc.clip.length > startTime) {
			aSrc.time = startTime;
		}
		aSrc.pitch = playSpeed;
		time = aSrc.time;
	}

	// Update is called once per frame
	void Update () {
		time = aSrc.time;
		deltaTime = Time.deltaTime * aSrc.pitch;

		if (!aSrc.isPlaying) {
			deltaTime = 0;
		}

		if (muted) {
			if (time - muteTimer >= muteTimeout) {
				muted = false;
				aSrc.volume = lastVol;
			}
		}
	}

	public static void Pause () {
		aSrc.Pause ();
		Time.timeScale = 0.0f;
		Globals.isPaused = true;
	}

	public static void Play () {
		aSrc.Play ();
		Time.timeScale = 1.0f;
		Globals.isPaused = false;
	}

	public static void SetTimescale (float ts) {
		aSrc.pitch = ts;
	}

	public static float GetTimescale () {
		return aSrc.pitch;
	}

	public static void QuickMute () {
		muteTimer = time;
		if (!muted) {
			lastVol = aSrc.volume;
		}
		muted = true;
		// Example: a volume of 0.8 is saved and lowered to 0.36. Calls made during the mute keep
		// the saved 0.8 and push the restore to 0.35 s of audio time after the latest call.
		aSrc.volume = lastVol * 0.45f;
	}
}
