/*
 * Plays the results screen as a timed sequence: it spawns labels, counts up hit, miss and total
 * scores, then shows max combo and, if one was set, a new-high-score banner. Each ActionEnum value
 * indexes a delegate in actions, and Update calls the current one every frame. Steps never chain
 * directly; each ends with SetupNextAction(WAIT, next), so Wait holds for timeout seconds from the
 * recorded time before switching. timeout is 0.42 s between spawn steps, 0.12 s per hit or miss
 * tick and 0.1 s per total tick. A thread-pool timer requests one screen shake, which Update
 * carries out on the main thread.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class ScoreText : MonoBehaviour {
		
	public GameObject spawnEffect;
	public GameObject textFab;
	
	private delegate void actions_t();

	private bool doShake;

	/// <summary>
	/// Time.time at the last SetupNextAction call; Wait measures elapsed time against it.
	/// </summary>
	private float timer;
	private float timeout;
	private float origTimeout = 0.42f;
	private float scoreCountTimeout = 0.12f;
	private float scoreCountTimeout2 = 0.1f;
		
	/// <summary>
	/// Order must match the Add calls in Start, because the cast enum value is used as the list
	/// index.
	/// </summary>
	private enum ActionEnum
	{
		SPAWN_HIT,
		SPAWN_HIT_SCORE,
		COUNT_HIT_SCORE,

		SPAWN_MISS,
		SPAWN_MISS_SCORE,
		COUNT_MISS_SCORE,

		SPAWN_TOTAL,
		SPAWN_TOTAL_SCORE,
		COUNT_TOTAL_SCORE,

		SPAWN_MAX_COMBO,
		SPAWN_MAX_COMBO_SCORE,

		SPAWN_HIGH_SCORE,
		HIGH_SCORE_BOUNCE,

		WAIT,
		NONE,
	}
	
	private int curCombo;
	public int maxCombo = int.MinValue;
	private ActionEnum curAction;
	private ActionEnum nextAction;
	private List<actions_t> actions;
	/// <summary>
	/// Label half-width from its renderer bounds. Each label spawn stores it, and the score spawn
	/// that follows uses it to place the number to the label's right.
	/// </summary>
	private float textWidth;
	
	private TextMesh hitText;
	private TextMesh missText;
	private TextMesh totalText;
	private TextMesh highScoreText;

	System.Threading.Timer shakeTimer; 

	/// <summary>
	/// Cursor shared by the counting steps. It is a schedule index for the hit and miss counts, and
	/// the displayed running total for CountTotalScore; each score spawn resets it to 0.
	/// </summary>
	private int schedIdx;

	// Use this for initialization
	void Start ()
	{
		timeout = origTimeout;
		GameObject spawnedEffect = GameObject.Instantiate(spawnEffect);
		spawnedEffect.transform.position = gameObject.transform.position + -gameObject.transform.up * 0.75f;
		spawnedEffect.AddComponent<TimedObject>().lifetime = 0.5f;

		actions = new List<actions_t>();

		// Fires ShakeScreen on a thread-pool thread after 30 ms and repeats every 1000 ms until
		// Update disposes it.
		shakeTimer = new System.Threading.Timer(ShakeScreen, null, 30, 1000);

		Rescaler rescaler = gameObject.AddComponent<Rescaler>();
		rescaler.scaleFactor = 10.0f;
		rescaler.scaleTime = 0.2f;
		// The object starts at a tenth of its scale, with a Rescaler attached at factor 10 over
		// 0.2 s.
		gameObject.transform.localScale *= 0.1f;

		// The first step waits 0.42 s. The actions list is filled below, before Update first runs.
		SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_HIT);

		actions.Add(SpawnHit);
		actions.Add(SpawnHitScore);
		actions.Add(CountHitScore);
		actions.Add(SpawnMiss);
		actions.Add(SpawnMissScore);
		actions.Add(CountMissScore);
		actions.Add(SpawnTotal);
		actions.Add(SpawnTotalScore);
		actions.Add(CountTotalScore);
		actions.Add(SpawnMaxCombo);
		actions.Add(SpawnMaxComboScore);
		actions.Add(SpawnHighScore);
		actions.Add(DoHighScoreBounce);
		actions.Add(Wait);
		actions.Add(None);
	}

	private void ShakeScreen(System.Object o)
	{
		// Only sets a flag; the shake itself touches Unity objects, so Update performs it on the
		// main thread.
		doShake = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (doShake)
		{
			// Disposing stops the repeating timer, so the shake happens once.
			shakeTimer.Dispose();
			doShake = false;
			Globals.mainCam.gameObject.GetComponent<ScreenShaker>().DoScreenShake();
		}

		actions[(int)curAction]();
	}

	private void SetupNextAction(ActionEnum newCur, ActionEnum newNext)
	{
		timer = Time.time;
		curAction = newCur;
		nextAction = newNext;
	}

	private void SpawnHit()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "Hit:";
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.32f, Screen.height * 0.7f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f));
		// The extent is half the bounds width; the factor 1.05 adds a small gap before the number.
		textWidth = textObj.GetComponent<Renderer>().bounds.extents.x * 1.05f;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_HIT_SCORE);
	}

	private void SpawnHitScore()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "0";
		textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
		textObj.GetComponent<TextMesh>().alignment = TextAlignment.Left;
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.32f, Screen.height * 0.7f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f)) + Vector3.right * textWidth;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.COUNT_HIT_SCORE);

		hitText = textObj.GetComponent<TextMesh>();
		// Resets the cursor so CountHitScore walks the schedule from the start.
		schedIdx = 0;
	}

	/// <summary>
	/// Each tick skips entries that are not comboed and adds 1 for the first comboed entry it
	/// finds. For example, with comboed flags [F,T,T], the first tick skips index 0 and counts
	/// index 1. The second tick counts index 2. The third sees index 3 equal to Count, resets
	/// timeout to 0.42 s and moves on. An empty schedule moves on at once.
	/// </summary>
	private void CountHitScore()
	{
		if (schedIdx == LevelPlayer.schedule.Count)
		{
			timeout = origTimeout;
			SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_MISS);
		}
		else
		{
			timeout = scoreCountTimeout;
			while (schedIdx < LevelPlayer.schedule.Count && !LevelPlayer.schedule[schedIdx].comboed)
				schedIdx++;
			
			if (schedIdx < LevelPlayer.schedule.Count)
			{
				if (LevelPlayer.schedule[schedIdx].comboed)
				{
					hitText.text = (int.Parse(hitText.text) + 1) + "";
				}
				
				schedIdx++;
			}
			SetupNextAction(ActionEnum.WAIT, ActionEnum.COUNT_HIT_SCORE);
		}
	}

	private void SpawnMiss()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "Miss:";
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.65f, Screen.height * 0.7f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f));
		textWidth = textObj.GetComponent<Renderer>().bounds.extents.x * 1.02f;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_MISS_SCORE);
	}

	private void SpawnMissScore()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "0";
		textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
		textObj.GetComponent<TextMesh>().alignment = TextAlignment.Left;
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.65f, Screen.height * 0.7f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f)) + Vector3.right * textWidth;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.COUNT_MISS_SCORE);

		missText = textObj.GetComponent<TextMesh>();
		schedIdx = 0;
	}

	/// <summary>
	/// Counts entries that are dodgeable and not comboed, one per tick. The while loop skips
	/// everything else, including dodgeable entries that were comboed.
	/// </summary>
	private void CountMissScore()
	{
		if (schedIdx == LevelPlayer.schedule.Count)
		{
			timeout = origTimeout;
			SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_TOTAL);
		}
		else
		{
			timeout = scoreCountTimeout;
			while (schedIdx < LevelPlayer.schedule.Count && (!LevelPlayer.schedule[schedIdx].dodgeable || 
				(LevelPlayer.schedule[schedIdx].dodgeable && LevelPlayer.schedule[schedIdx].comboed)))
				schedIdx++;
			
			if (schedIdx < LevelPlayer.schedule.Count)
			{
				if (LevelPlayer.schedule[schedIdx].dodgeable && !LevelPlayer.schedule[schedIdx].comboed)
				{
					missText.text = (int.Parse(missText.text) + 1) + "";
				}
				
				schedIdx++;
			}
			SetupNextAction(ActionEnum.WAIT, ActionEnum.COUNT_MISS_SCORE);
		}
	}

	private void SpawnTotal()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "Total:";
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.43f, Screen.height * 0.55f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f));
		textWidth = textObj.GetComponent<Renderer>().bounds.extents.x * 1.01f;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_TOTAL_SCORE);
	}

	private void SpawnTotalScore()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "0";
		textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
		textObj.GetComponent<TextMesh>().alignment = TextAlignment.Left;
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.43f, Screen.height * 0.55f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f)) + Vector3.right * textWidth;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.COUNT_TOTAL_SCORE);

		totalText = textObj.GetComponent<TextMesh>();

		schedIdx = 0;
	}

	private void SpawnMaxCombo()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		textObj.GetComponent<TextMesh>().text = "Max Combo:";
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.43f, Screen.height * 0.4f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f));
		textWidth = textObj.GetComponent<Renderer>().bounds.extents.x * 1.01f;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_MAX_COMBO_SCORE);
	}

	private void SpawnMaxComboScore()
	{
		GameObject textObj = GameObject.Instantiate(textFab);
		// Mathf.Max shows 0 for any negative max combo.
		textObj.GetComponent<TextMesh>().text = "" + Mathf.Max(0, RhythmUI.Instance.maxCombo);
		textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;
		textObj.GetComponent<TextMesh>().alignment = TextAlignment.Left;
		textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.43f, Screen.height * 0.4f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + 0.13f)) + Vector3.right * textWidth;

		SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_HIGH_SCORE);
	}

	private void SpawnHighScore()
	{
		// ScoreUtil.newHighScore is set by SaveHighScore, so the banner appears only after a save
		// that rewrote the score file.
		if (CheckHighScore())
		{
			GameObject textObj = GameObject.Instantiate(textFab);
			highScoreText = textObj.GetComponent<TextMesh>();
			textObj.transform.localScale *= 1.1f;
			textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
			textObj.GetComponent<TextMesh>().alignment = TextAlignment.Center;
			textObj.GetComponent<TextMesh>().text = "New High Score!";
			textObj.GetComponent<TextMesh>().color = Color.yellow;
			// The depth is |camera z| - 0.35, nearer the camera than the other labels at +0.13.
			textObj.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.625f, 
				Mathf.Abs(Globals.mainCam.gameObject.transform.position.z) + -0.35f));

			SetupNextAction(ActionEnum.WAIT, ActionEnum.HIGH_SCORE_BOUNCE);
		}
		else
		{
			SetupNextAction(ActionEnum.WAIT, ActionEnum.NONE);
		}
	}

	private void DoHighScoreBounce()
	{
		// The bounce loops, and the sequence then stays in NONE.
		BouncyScaler scaler = highScoreText.gameObject.AddComponent<BouncyScaler>();
		scaler.scaleTime = 0.35f;
		scaler.scaleFactor = 1.05f;
		scaler.loop = true;
		scaler.Start();
		scaler.DoBounce();

		SetupNextAction(ActionEnum.WAIT, ActionEnum.NONE); //this action doesn't matter
	}

	private bool CheckHighScore()
	{
		return ScoreUtil.newHighScore;
	}

	/// <summary>
	/// Counts up to RhythmUI.Instance.score in steps of score / 150 + 2573, clamped at the score.
	/// With a score of 15000 the step is 100 + 2573 = 2673, so the text shows 2673, 5346, … 13365,
	/// then 15000 on the sixth tick, 0.1 s apart. A score of 0 goes straight to max combo.
	/// </summary>
	private void CountTotalScore()
	{
		int score = RhythmUI.Instance.score;

		if (schedIdx < score)
		{
			schedIdx += (score / 150 + 2573);
			if (schedIdx > score)
				schedIdx = score;
			
			timeout = scoreCountTimeout2;

			totalText.text = schedIdx + "";
			SetupNextAction(ActionEnum.WAIT, ActionEnum.COUNT_TOTAL_SCORE);
			
		}
		else
		{
			timeout = origTimeout;
			SetupNextAction(ActionEnum.WAIT, ActionEnum.SPAWN_MAX_COMBO);
		}
	}

	private void None() {}

	private void Wait()
	{
		// Only switches state; the next action runs from the following frame.
		if (Time.time - timer >= timeout)
			curAction = nextAction;
	}
}
