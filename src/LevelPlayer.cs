using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Runs a level: reads its schedule, starts the song, builds each enemy and weapon on time, hands
/// the beats to ShipInputReader, judges checkpoints and ends the level when the song does.
/// </summary>
public class LevelPlayer : MonoBehaviour {

	public enum EnemyTypeEnum {
		ENEMY1,
		ENEMY2,
		ENEMY2_FIRE,
		DRONE,
		ENEMY_MISSILE_SHOOTER,
		ENEMY_MISSILE_SHOOTER_FIRE,
		CIRCLE_EXPAND,
		BOSS1,
		BOSS2,
		BOSS3,
		BOSS4,
		MISSILE,
		BOSS_FIRE1,
		BOSS_FIRE2,
		MINE,
		LIGHTNING,
		LIGHTNING_AOE,
		LIGHTNING_SLIDE,
		LASER_MOVE,
		QUAD_SHOT,
		BULLET1,
		SHOOT,
		SHOOT_BOSS,
		CHECKPOINT,
	};

	/// <summary>
	/// One line of a level file. Times are song positions in seconds, except enterTime and
	/// exitTime, which are durations; squares are grid cells.
	/// </summary>
	public class schedule_node_t {
		public EnemyTypeEnum enemyType;
		public float dueTime;
		public float enterTime;
		public float leaveTime;
		public float exitTime;
		public Vector2 spawnSquare;
		public Vector2 tarSquare;
		public Vector2 leaveSquare;
		public RhythmUI.MoveDirectionEnum moveDir;
		public int rotation;
		public bool dodgeable;
		public bool attackable;
		public bool comboed;
		public GameObject spawnedObject;
	}

	public static List<schedule_node_t> schedule;

	/// <summary>
	/// The level backgrounds; only the one numbered by the selected level's levelBG is shown.
	/// </summary>
	public List<GameObject> backgrounds;

	private AudioSource aSrc;
	private string levelLoc;
	private bool[] built;
	private int lastCheckpoint;

	void Awake () {
		// Runs after Tutorial.Awake, which may choose the level, and before MyTime.Start, which
		// reads the clip set here.
		aSrc = Globals.mainCam.gameObject.GetComponent<AudioSource> ();
		aSrc.clip = LevelSelect.selectedLevel.song;
		aSrc.Play ();
		for (int i = 0; i < backgrounds.Count; i++) {
			backgrounds [i].SetActive (i == LevelSelect.selectedLevel.levelBG);
		}
	}

	// Use this for initialization
	void Start () {
		// Runs after ShipInputReader.Start, which replaces the queue filled below.
		levelLoc = LevelSelect.selectedLevel.levelLoc;
		schedule = ReadLevel (levelLoc);
		built = new bool[schedule.Count];
		lastCheckpoint = -1;

		// The ring path starts from the cell the player stands on, so the player is snapped onto it
		// first.
		Globals.playerObj.transform.position = Globals.GetWorldGridPosition (Globals.GetGridPosition (Globals.playerObj.transform.position));
		RhythmUI.Instance.BuildRingSchedule ();
		EnemyWeaponBuilder.LoadAssets ();
		EnemyBuilder.LoadAssets ();

		for (int i = 0; i < schedule.Count; i++) {
			if (schedule [i].dodgeable && schedule [i].dueTime >= MyTime.startTime) {
				ShipInputReader.due_node_t node = new ShipInputReader.due_node_t ();
				node.dueTime = schedule [i].dueTime;
				node.isShoot = schedule [i].enemyType == EnemyTypeEnum.SHOOT || schedule [i].enemyType == EnemyTypeEnum.SHOOT_BOSS;
				node.schedIdx = i;
				node.moveDir = schedule [i].moveDir;
				ShipInputReader.dueTimes.Enqueue (node);
			}
		}
		ScoreMenu.PreviousLevel = Application.loadedLevel;

		if ((Globals.gameMode == Globals.GameModeEnum.PRACTICE_STANDARD || Globals.gameMode == Globals.GameModeEnum.PRACTICE_CLASSIC) && PracticeMenu.doInit) {
			GameObject.Instantiate (Resources.Load ("Prefabs/PracticeMenu"));
		}
	}

	// Update is called once per frame
	void Update () {
		for (int i = 0; i < schedule.Count; i++) {
			// Built enterTime seconds early, so what flies in lands on its beat; nodes before the
			// practice start time are skipped.
			if (!built [i] && schedule [i].dueTime >= MyTime.startTime && MyTime.time >= schedule [i].dueTime - schedule [i].enterTime) {
				built [i] = true;
				GameObject obj = Build (schedule [i], i);
				if (obj != null) {
					schedule [i].spawnedObject = obj;
				}
			}
		}

		if (MyTime.time >= MyTime.endTime || (!aSrc.isPlaying && !Globals.isPaused)) {
			ScoreUtil.SaveHighScore (levelLoc, RhythmUI.Instance.score);
			Application.LoadLevel ("Score");
		}
	}

	GameObject Build (schedule_node_t n, int idx) {
		GameObject obj;
		switch (n.enemyType) {
		case EnemyTypeEnum.ENEMY1:
			return EnemyBuilder.BuildEnemy1 (n.tarSquare, n.spawnSquare, n.leaveTime, n.leaveSquare, n.enterTime, n.exitTime);
		case EnemyTypeEnum.ENEMY2:
			return EnemyBuilder.BuildEnemy2 (n.tarSquare, n.spawnSquare, n.leaveTime, n.leaveSquare, n.enterTime, n.exitTime);
		case EnemyTypeEnum.ENEMY2_FIRE:
			return EnemyBuilder.BuildEnemy2Fire (n.tarSquare, n.dueTime, n.spawnSquare, n.leaveTime, n.leaveSquare, n.enterTime, n.exitTime, idx, n.moveDir);
		case EnemyTypeEnum.DRONE:
			return EnemyBuilder.BuildDrone (n.tarSquare, n.spawnSquare, n.leaveTime, n.leaveSquare, n.enterTime, n.exitTime);
		case EnemyTypeEnum.ENEMY_MISSILE_SHOOTER:
			return EnemyBuilder.BuildEnemyMissileShooter (n.tarSquare, n.spawnSquare, n.leaveTime, n.leaveSquare, n.enterTime, n.exitTime);
		case EnemyTypeEnum.ENEMY_MISSILE_SHOOTER_FIRE:
			EnemyWeaponBuilder.BuildEnemyMissile (n);
			return EnemyBuilder.BuildEnemyMissileShooter (n.tarSquare, n.spawnSquare, n.leaveTime, n.leaveSquare, n.enterTime, n.exitTime);
		case EnemyTypeEnum.CIRCLE_EXPAND:
			return EnemyBuilder.BuildCircleExpand (n);
		case EnemyTypeEnum.BOSS1:
			obj = EnemyBuilder.BuildBoss1 (n.enterTime, n.exitTime);
			break;
		case EnemyTypeEnum.BOSS2:
			obj = EnemyBuilder.BuildBoss2 (n.enterTime, n.exitTime);
			break;
		case EnemyTypeEnum.BOSS3:
			obj = EnemyBuilder.BuildBoss3 (n.enterTime, n.exitTime);
			break;
		case EnemyTypeEnum.BOSS4:
			obj = EnemyBuilder.BuildBoss4 (n.enterTime, n.exitTime);
			break;
		case EnemyTypeEnum.MISSILE:
			return EnemyWeaponBuilder.BuildEnemyMissile (n);
		case EnemyTypeEnum.BOSS_FIRE1:
			return EnemyWeaponBuilder.BuildBossFire1 (n);
		case EnemyTypeEnum.BOSS_FIRE2:
			return EnemyWeaponBuilder.BuildBossFire2 (n);
		case EnemyTypeEnum.MINE:
			return EnemyWeaponBuilder.BuildMine (n);
		case EnemyTypeEnum.LIGHTNING:
			return EnemyWeaponBuilder.BuildLightning (n);
		case EnemyTypeEnum.LIGHTNING_AOE:
			return EnemyWeaponBuilder.BuildLightningAOE (n);
		case EnemyTypeEnum.LIGHTNING_SLIDE:
			return EnemyWeaponBuilder.BuildLightningSlide (n);
		case EnemyTypeEnum.QUAD_SHOT:
			return EnemyWeaponBuilder.BuildQuadShot (n);
		case EnemyTypeEnum.LASER_MOVE:
			obj = EnemyWeaponBuilder.BuildLaser ();
			EnemyWeaponPositioner.PositionLaser (obj, (int)n.tarSquare.x, (int)n.tarSquare.y, n.rotation);
			return obj;
		case EnemyTypeEnum.BULLET1:
			obj = EnemyWeaponBuilder.BuildBullet1 ();
			obj.transform.position = Globals.GetWorldGridPosition (n.spawnSquare);
			LerpToGridPosition lerp = obj.AddComponent<LerpToGridPosition> ();
			lerp.startPos = n.spawnSquare;
			lerp.tarPos = n.tarSquare;
			lerp.lifetime = n.enterTime;
			return obj;
		case EnemyTypeEnum.CHECKPOINT:
			Checkpoint (idx);
			return null;
		default: // SHOOT and SHOOT_BOSS are the player's beats and build nothing
			return null;
		}
		// The boss builders take no cell, so bosses are placed here.
		obj.transform.position = Globals.GetWorldGridPosition (n.spawnSquare);
		return obj;
	}

	/// <summary>
	/// A section is good when every dodgeable beat since the previous checkpoint was comboed.
	/// </summary>
	void Checkpoint (int idx) {
		bool good = true;
		for (int i = lastCheckpoint + 1; i < idx; i++) {
			if (schedule [i].dodgeable && schedule [i].dueTime >= MyTime.startTime && !schedule [i].comboed) {
				good = false;
			}
		}
		lastCheckpoint = idx;
		if (good) {
			RhythmUI.Instance.SectionGood ();
		} else {
			RhythmUI.Instance.SectionBad ();
		}
	}

	/// <summary>
	/// Reads Resources/Levels/levelLoc: one node a line, comma-separated key=value pairs named after
	/// the node's fields; cells are written "x y" and enums by name.
	/// </summary>
	static List<schedule_node_t> ReadLevel (string levelLoc) {
		List<schedule_node_t> nodes = new List<schedule_node_t> ();
		TextAsset txt = Resources.Load ("Levels/" + levelLoc) as TextAsset;
		foreach (string line in txt.text.Split ('\n')) {
			if (line.Trim ().Length == 0) {
				continue;
			}
			schedule_node_t node = new schedule_node_t ();
			foreach (string pair in line.Trim ().Split (',')) {
				string[] keyVal = pair.Split ('=');
				FieldInfo field = typeof(schedule_node_t).GetField (keyVal [0].Trim ());
				string val = keyVal [1].Trim ();
				if (field.FieldType == typeof(Vector2)) {
					string[] xy = val.Split (' ');
					field.SetValue (node, new Vector2 (float.Parse (xy [0], CultureInfo.InvariantCulture), float.Parse (xy [1], CultureInfo.InvariantCulture)));
				} else if (field.FieldType.IsEnum) {
					field.SetValue (node, Enum.Parse (field.FieldType, val));
				} else {
					field.SetValue (node, Convert.ChangeType (val, field.FieldType, CultureInfo.InvariantCulture));
				}
			}
			nodes.Add (node);
		}
		return nodes;
	}
}
