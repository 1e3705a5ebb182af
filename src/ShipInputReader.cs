/*
 * Matches key presses against scheduled beats inside a timing window and queues the verdicts for
 * ShipInputProcessor. Each Update moves beats from dueTimes into activeTimes as they come within
 * threshold, and drops those more than threshold past due. For each pressed key it then picks the
 * active beat nearest the current time, judges the press and removes that beat, so one press
 * consumes one beat. Select and restart bypass timing. The practice-menu key opens the menu in
 * practice modes, and in classic and standard modes it exits to level select if held for
 * exitTimeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipInputReader : MonoBehaviour {
	/// <summary>
	/// Half-width of the hit window, in MyTime units.
	/// </summary>
	public float threshold;

	public struct due_node_t {
		public float dueTime;
		public bool isShoot;
		public int schedIdx;
		public RhythmUI.MoveDirectionEnum moveDir;
	};

	/// <summary>
	/// The key for each AttackTypeEnum value, indexed by its integer value.
	/// </summary>
	public static List<KeyCode> playerInputs;
	public static Queue<due_node_t> dueTimes;
	public static ShipInputReader Instance;
	private List<due_node_t > activeTimes;
	private bool exiting = false;
	private float exitTimer = 0.0f;
	private float exitTimeout = 2.0f;

	// Use this for initialization
	void Start () {
		Instance = this;
		activeTimes = new List<due_node_t> ();
		dueTimes = new Queue<due_node_t> ();
		exiting = false;
	}
	
	// Update is called once per frame
	void Update () {
		float validThreshMin = 0.0f;
		float validThreshMax = 0.0f;

		if (dueTimes.Count > 0) {
			// Only the head is examined, so beats must be queued in due-time order; with threshold
			// 0.15 a beat due at 10.0 becomes active once time passes 9.85.
			while (dueTimes.Count > 0 && MyTime.time + threshold > dueTimes.Peek().dueTime) {
				due_node_t node = dueTimes.Dequeue();
				activeTimes.Add (node);
			}
		}

		// Iterates backwards so RemoveAt skips no entry; the beat due at 10.0 is dropped once time
		// exceeds 10.15.
		for (int i = activeTimes.Count - 1; i >= 0; i--) {
			if (activeTimes [i].dueTime < MyTime.time - threshold) {
				activeTimes.RemoveAt (i);
			}
		}

		// Checked before the key-up reset, so the exit fires only while the key has stayed down
		// since exiting was set.
		if (exiting && MyTime.time - exitTimer >= exitTimeout) {
			UnityEngine.Application.LoadLevel ("LevelSelect");
		}
		if (Input.GetKeyUp (ShipInputReader.playerInputs [(int)ShipInputProcessor.AttackTypeEnum.PRACTICE_MENU])) { // back button playerInput
			exiting = false;
		}

		for (int i = 0; i < ShipInputReader.playerInputs.Count; i++) {
			if (Input.GetKeyDown (ShipInputReader.playerInputs [i])) {
				float minDiff = float.MaxValue;
				int minIdx = -1;
				for(int j = 0; j < activeTimes.Count; j++) {
					// Nearest by absolute distance; on ties the earlier entry wins because the
					// comparison is strict.
					if(Mathf.Abs(activeTimes[j].dueTime - MyTime.time) < minDiff) {
						minDiff = Mathf.Abs(activeTimes[j].dueTime - MyTime.time);
						minIdx = j;
					}
				}
				// Select and restart skip timing checks, so they work whether or not a beat is
				// active and use up no beat.
				if(i == (int)ShipInputProcessor.AttackTypeEnum.SELECT || i == (int)ShipInputProcessor.AttackTypeEnum.RESTART) { // select and restart playerInputs
					ShipInputProcessor.AttackInputNode_t node = new ShipInputProcessor.AttackInputNode_t ();
					node.attackType = (ShipInputProcessor.AttackTypeEnum)i;
					ShipInputProcessor.Instance.playerMappedInputs.Add (node);
				} else {
					if(Globals.gameMode == Globals.GameModeEnum.PRACTICE_CLASSIC
					   || Globals.gameMode == Globals.GameModeEnum.PRACTICE_STANDARD) {
						if(i == (int)ShipInputProcessor.AttackTypeEnum.PRACTICE_MENU) { // practice menu playerInput
							ShipInputProcessor.AttackInputNode_t node = new ShipInputProcessor.AttackInputNode_t ();
							node.attackType = (ShipInputProcessor.AttackTypeEnum)i;
							ShipInputProcessor.Instance.playerMappedInputs.Add (node);
							continue;
						}
					}
					if(Globals.gameMode == Globals.GameModeEnum.CLASSIC || Globals.gameMode == Globals.GameModeEnum.STANDARD) {
						if(i == (int)ShipInputProcessor.AttackTypeEnum.PRACTICE_MENU) { // exit playerInput in classic and standard modes
							if(!exiting) {
								exitTimer = MyTime.time;
								exiting = true;
							}
							continue;
						}
					}
					// Presses with no active beat, or outside the window, are dropped without
					// feedback.
					if(minIdx >= 0) {
						validThreshMin = activeTimes[minIdx].dueTime - threshold;
						validThreshMax = activeTimes[minIdx].dueTime + threshold;
						if(MyTime.time >= validThreshMin && MyTime.time <= validThreshMax) {
							ShipInputProcessor.AttackInputNode_t node = new ShipInputProcessor.AttackInputNode_t();
							node.attackType = (ShipInputProcessor.AttackTypeEnum)i;
							node.validShot = false;
							if(node.attackType == ShipInputProcessor.AttackTypeEnum.SHOOT) { // shooting @ a valid enemy
								if(activeTimes[minIdx].isShoot == true) {
									node.validShot = true;
									node.schedIdx = activeTimes[minIdx].schedIdx;
									// The target is the first schedule entry with a living,
									// attackable spawned object; if none exists, tarEnemy stays
									// null.
									for(int q = 0; q < LevelPlayer.schedule.Count; q++) {
										if(LevelPlayer.schedule[q].spawnedObject != null 
										   && LevelPlayer.schedule[q].attackable == true 
										   && LevelPlayer.schedule[q].spawnedObject.GetComponent<EnemyData>().Health > 0) {
											node.tarEnemy = LevelPlayer.schedule[q].spawnedObject;
											break;
										}
									}
								} else {
									// Shoot on a move beat: the node is still queued with
									// validShot false, so ShipInputProcessor handles it as a miss.
									RhythmUI.Instance.SpawnRhythmShootEffect(false);
								}
							} else { // dodge action fired
								if(activeTimes[minIdx].isShoot == true) { //wrong action fired
									RhythmUI.Instance.SpawnRhythmEffect(false, activeTimes[minIdx].moveDir);
									node.schedIdx = activeTimes[minIdx].schedIdx;
								} else {
									// Only a move key on a move beat sets validMove; the handler
									// checks the direction later.
									node.validMove = true;
									node.schedIdx = activeTimes[minIdx].schedIdx;
								}
							}
							// Removing the beat keeps a second press from matching it.
							activeTimes.RemoveAt(minIdx);
							ShipInputProcessor.Instance.playerMappedInputs.Add (node);
						}
					}
				}
			}
		}
	}
}
