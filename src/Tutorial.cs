/*
 * Runs a scripted tutorial over the Tutorial level. Awake selects that level and its song. At each
 * time in tutSchedule, Update shows the next image, seeks the camera's audio, pauses MyTime and
 * disables ShipInputReader. Pressing the step's fixed key resumes play and, from the second step
 * on, queues a pre-approved move or shot node into ShipInputProcessor. After the last step the
 * reader is re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {
	public List<GameObject> tutorialImages;
	private List<float> tutSchedule;
	private List<float> tutScheduleActual;
	private int tutIdx;
	private List<KeyCode> inputSched;
	private GameObject tutImg;
	private List<RhythmUI.MoveDirectionEnum> moveDirSchedule;
	/// <summary>
	/// Parallel to inputSched and tutSchedule: entry n is the action for step n.
	/// </summary>
	private ShipInputProcessor.AttackTypeEnum[] attackTypes = new ShipInputProcessor.AttackTypeEnum[] { ShipInputProcessor.AttackTypeEnum.SELECT, 
		ShipInputProcessor.AttackTypeEnum.UP, 
		ShipInputProcessor.AttackTypeEnum.LEFT, 
		ShipInputProcessor.AttackTypeEnum.SHOOT, 
		ShipInputProcessor.AttackTypeEnum.SHOOT };

	void Awake()
	{
		LevelSelect.selectedLevel = new LevelSelect.levelDesc_t ();
		LevelSelect.selectedLevel.levelLoc = "Tutorial";
		LevelSelect.selectedLevel.song = Resources.Load ("Audio/Anttis instrumentals - Baby instrumental - Cut") as AudioClip;
		LevelSelect.selectedLevel.levelBG = 0;
	}

	// Use this for initialization
	void Start () {
		RhythmUI.nameCounter = 1;
		tutIdx = 0;
		tutSchedule = new List<float> ();
		tutSchedule.Add (1.0f);
		tutSchedule.Add (4.0f);
		tutSchedule.Add (9.1f);
		tutSchedule.Add (14.28f);
		tutSchedule.Add (16.0f);

		// Audio seek positions paired with tutSchedule by index; step 1 fires at MyTime 4.0 and
		// moves playback to 4.043.
		tutScheduleActual = new List<float> ();
		tutScheduleActual.Add (1.01f);
		tutScheduleActual.Add (4.043f);
		tutScheduleActual.Add (9.184f);
		tutScheduleActual.Add (14.347f);
		tutScheduleActual.Add (16.032f);

		inputSched = new List<KeyCode> ();
		inputSched.Add (KeyCode.Space);
		inputSched.Add (KeyCode.UpArrow);
		inputSched.Add (KeyCode.LeftArrow);
		inputSched.Add (KeyCode.Space);
		inputSched.Add (KeyCode.Space);

		moveDirSchedule = new List<RhythmUI.MoveDirectionEnum> ();
		moveDirSchedule.Add (RhythmUI.MoveDirectionEnum.SHOOT);
		moveDirSchedule.Add (RhythmUI.MoveDirectionEnum.UP);
		moveDirSchedule.Add (RhythmUI.MoveDirectionEnum.LEFT);
		moveDirSchedule.Add (RhythmUI.MoveDirectionEnum.SHOOT);
		moveDirSchedule.Add (RhythmUI.MoveDirectionEnum.SHOOT);
	}
	
	// Update is called once per frame
	void Update () {
		ScoreMenu.PreviousLevel = UnityEngine.Application.loadedLevel;
		// Fires once per step because tutIdx advances right after; the image is positioned before
		// the increment, so it uses the step's own index.
		if (tutIdx < tutSchedule.Count && MyTime.time >= tutSchedule [tutIdx]) {
			tutImg = GameObject.Instantiate (tutorialImages [tutIdx]);
			PositionTutorial(tutImg);
			Globals.mainCam.gameObject.GetComponent<AudioSource>().time = tutScheduleActual[tutIdx];
			tutIdx++;
			MyTime.Pause();
			Globals.mainCam.GetComponent<ShipInputReader> ().enabled = false;
		}
		// tutIdx has already advanced, so tutIdx - 1 is the step currently shown.
		if (Globals.isPaused && Input.GetKeyDown (inputSched [tutIdx - 1])) {
			// Step 0 only dismisses its image and queues no action.
			if(tutIdx > 1) {
				ShipInputProcessor.AttackInputNode_t node = new ShipInputProcessor.AttackInputNode_t();
				node.attackType = attackTypes[tutIdx - 1];
				// tutIdx 2 and 3 are the UP and LEFT steps; the target is the first uncomboed
				// LASER_MOVE entry, or index 0 if none exists.
				if(tutIdx < 4) {
					int minIdx = 0;
					for(int i = 0; i < LevelPlayer.schedule.Count; i++) {
						if(LevelPlayer.schedule[i].comboed == false &&
						   LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.LASER_MOVE) {
							minIdx = i; break;
						}
					}
					node.schedIdx = minIdx;
					node.validMove = true;
					RhythmUI.Instance.SpawnRhythmEffect(true, moveDirSchedule[minIdx]);
				} else {
					// Shoot steps use the first uncomboed SHOOT entry for timing and the first
					// spawned ENEMY1 as the target, each defaulting to index 0.
					int minIdx = 0;
					for(int i = 0; i < LevelPlayer.schedule.Count; i++) {
						if(LevelPlayer.schedule[i].comboed == false &&
						   LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT) {
							minIdx = i; break;
						}
					}
					int tarEnemyIdx = 0;
					for(int i = 0; i < LevelPlayer.schedule.Count; i++) {
						if(LevelPlayer.schedule[i].spawnedObject != null && LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.ENEMY1) {
							tarEnemyIdx = i; break;
						}
					}
					node.schedIdx = minIdx;
					node.tarEnemy = LevelPlayer.schedule[tarEnemyIdx].spawnedObject;
					node.validShot = true;
					RhythmUI.Instance.SpawnRhythmShootEffect(true);
				}
				// ShipInputProcessor still runs its own success checks on this node.
				ShipInputProcessor.Instance.playerMappedInputs.Add(node);
			}
			Destroy (tutImg);
			MyTime.Play ();
			// After the fifth step the normal reader takes over.
			if(tutIdx >= inputSched.Count) {
				Globals.mainCam.GetComponent<ShipInputReader> ().enabled = true;
			}
		}
	}

	private void PositionTutorial(GameObject go) {
		// Each case places image n relative to the player or a named scene object, one unit toward
		// negative z.
		switch (tutIdx) {
		case 0:
			tutImg.transform.position = Globals.playerObj.transform.position + Vector3.back;
			break;
		case 1:
			tutImg.transform.position = GameObject.Find ("rhythmIconBase2").transform.position + new Vector3 (11.27504f, 10.28f, 0) + Vector3.back;
			break;
		case 2:
			tutImg.transform.position = GameObject.Find ("BeatRingBase(Clone)").transform.position + new Vector3 (8.202767f, 8.80076f, 0) + Vector3.back;
			break;
		case 3:
			tutImg.transform.position = GameObject.Find ("rhythmIconBase10").transform.position + new Vector3 (11.27504f, 10.28f, 0) + Vector3.back;
			break;
		case 4:
			tutImg.transform.position = GameObject.Find ("BeatRingBase(Clone)").transform.position + new Vector3 (11.275039f, 7.343573f, 0) + Vector3.back;
			break;
		}
	}
}
