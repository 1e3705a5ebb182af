/*
 * Turns queued player actions into game effects. Each frame Update first converts one grid column
 * and one grid row from screen pixels into world distances. It then runs every node in
 * playerMappedInputs and playerMappedEditInputs through a handler chosen by the node's attackType,
 * and empties both lists. Shoot handlers fire a weapon when the shot is valid and the timing check
 * passes; move handlers step the ship one cell, tilt it, and mark the scheduled beat as comboed
 * only when the direction matches. ShipInputReader and Tutorial add nodes to playerMappedInputs
 * for this Update to drain, and every failure mutes briefly and shows a failure effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShipInputProcessor : MonoBehaviour {
	/// <summary>
	/// Set in Start; other scripts reach the input queues through it.
	/// </summary>
	public static ShipInputProcessor Instance;

	[HideInInspector]
	public List<AttackInputNode_t > playerMappedInputs;
	[HideInInspector]
	public List<AttackInputNode_t > playerMappedEditInputs;
	/// <summary>
	/// One handler per AttackTypeEnum value, added in the enum's order so that (int)attackType
	/// indexes the right one.
	/// </summary>
	private List<player_input_func > input_functions;
	private List<player_input_func > edit_input_functions;

	public GameObject playerShip;
	public List<GameObject> weaponFabs;
	/// <summary>
	/// Cast to an index into weaponFabs, so SHOT1 selects weaponFabs[0].
	/// </summary>
	private PlayerWeaponTypeEnum curWeapon;
	/// <summary>
	/// World-space width of one column and height of one row at the ship's depth, recomputed at the
	/// start of every Update before any handler uses them.
	/// </summary>
	private float xInc, yInc;

	/// <summary>
	/// The numeric order is shared: it indexes input_functions here, and in ShipInputReader the key
	/// at playerInputs[i] produces attack type i.
	/// </summary>
	public enum AttackTypeEnum
	{
		SHOOT = 0,
		LEFT,
		RIGHT,
		UP,
		DOWN,

		SELECT,
		RESTART,
		PRACTICE_MENU,
	};

	public enum PlayerWeaponTypeEnum {
		SHOT1 = 0,
	};

	/// <summary>
	/// Built by the input readers: schedIdx points into LevelPlayer.schedule, validShot and
	/// validMove record the timing verdict, and tarEnemy is the shot's target.
	/// </summary>
	public struct AttackInputNode_t {
		public AttackTypeEnum attackType;
		public GameObject tarEnemy;
		public bool validShot;
		public bool validMove;
		public int schedIdx;
	};

	private delegate void player_input_func(AttackInputNode_t node);

	// Use this for initialization
	void Start () {
		curWeapon = PlayerWeaponTypeEnum.SHOT1;
		Instance = this;
		playerMappedInputs = new List<AttackInputNode_t> ();
		input_functions = new List<player_input_func> ();
		input_functions.Add (ShootInput);
		input_functions.Add (LeftInput);
		input_functions.Add (RightInput);
		input_functions.Add (UpInput);
		input_functions.Add (DownInput);
		input_functions.Add (SelectInput);
		input_functions.Add (RestartInput);
		input_functions.Add (PracticeMenuInput);

		playerMappedEditInputs = new List<AttackInputNode_t> ();
		// Holds handlers only for SHOOT through DOWN, indices 0 to 4, so only those types can be
		// dispatched from playerMappedEditInputs.
		edit_input_functions = new List<player_input_func> ();
		edit_input_functions.Add (ShootInput);
		edit_input_functions.Add (LeftInput);
		edit_input_functions.Add (RightInput);
		edit_input_functions.Add (UpInput);
		edit_input_functions.Add (DownInput);
	}
	
	// Update is called once per frame
	void Update () {
		// Pixel size of one cell; rows share only the part of the screen height above the
		// bottomOffsetPercN fraction.
		xInc = Screen.width / (float)Globals.Instance.cols;
		yInc = Screen.height * (1.0f - Globals.Instance.bottomOffsetPercN) / Globals.Instance.rows;

		// Projects two screen points one cell apart at the ship's depth and measures them in world
		// space; e.g. 1280 px over 8 columns gives 160 px, and the world distance between x = 640
		// and x = 800 becomes xInc.
		float distToCamera = Mathf.Abs (playerShip.transform.position.z - Globals.mainCam.transform.position.z);
		Vector3 sPos0 = new Vector3 (Screen.width / 2.0f, 0.0f, distToCamera);
		Vector3 sPos1 = new Vector3 (Screen.width / 2.0f + xInc, 0.0f, distToCamera);
		xInc = Vector3.Distance (Globals.mainCam.ScreenToWorldPoint (sPos0), Globals.mainCam.ScreenToWorldPoint (sPos1));

		Vector3 sPos2 = new Vector3 (0.0f, Screen.height * (1.0f - Globals.Instance.bottomOffsetPercN) / 2.0f, distToCamera);
		Vector3 sPos3 = new Vector3 (0.0f, Screen.height * (1.0f - Globals.Instance.bottomOffsetPercN) / 2.0f + yInc, distToCamera);
		yInc = Vector3.Distance (Globals.mainCam.ScreenToWorldPoint (sPos2), Globals.mainCam.ScreenToWorldPoint (sPos3));

		// Handlers run in queue order, and the clear afterwards drops every processed node.
		for (int i = 0; i < playerMappedInputs.Count; i++) {
			input_functions[(int)playerMappedInputs [i].attackType] (playerMappedInputs [i]);
		}
		playerMappedInputs.Clear ();

		for (int i = 0; i < playerMappedEditInputs.Count; i++) {
			edit_input_functions[(int)playerMappedEditInputs [i].attackType] (playerMappedEditInputs [i]);
		}
		playerMappedEditInputs.Clear ();
	}

	void RestartInput(AttackInputNode_t node) {
		// Reloads the scene that is currently loaded.
		Application.LoadLevel (Application.loadedLevel);
	}

	void PracticeMenuInput(AttackInputNode_t node) {
		UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/PracticeMenu"));
	}

	void SelectInput(AttackInputNode_t node) {
	}

	void ShootInput(AttackInputNode_t node) {
		// Short-circuit means schedIdx is read only when the reader marked the shot valid; the
		// timing check uses the player's current position.
		if (node.validShot && RhythmUI.Instance.IsMoveSuccessful (Globals.playerObj.transform.position, node.schedIdx)) { // correct input
			// curWeapon picks the prefab; the spawned shot must carry PlayerShot1 and answer the
			// DoDamage message.
			GameObject newShot = GameObject.Instantiate (weaponFabs [(int)curWeapon]);
			newShot.transform.position = Globals.playerObj.transform.position;
			newShot.GetComponent<PlayerShot1> ().SetTarget (node.tarEnemy);
			newShot.SendMessage ("DoDamage");
			// Marking comboed records the beat as hit in the shared schedule.
			LevelPlayer.schedule [node.schedIdx].comboed = true;
			RhythmUI.Instance.SpawnRhythmShootEffect (true);
		} else {
			MyTime.QuickMute ();
			RhythmUI.Instance.SpawnRhythmShootEffect (false);
		}
	}
	
	void LeftInput(AttackInputNode_t node) {
		// validMove is false when the active beat was a shoot beat, so the ship stays put.
		if (node.validMove) { // input was at the right time
			// The ship moves and tilts even when the direction turns out wrong; only the combo
			// depends on the direction check below.
			Vector3 tarPos = playerShip.transform.position - xInc * Vector3.right;
			QueueShipLerp (tarPos);
			RotatePlayerShip newRot = playerShip.AddComponent<RotatePlayerShip> ();
			newRot.tarRot = playerShip.transform.rotation * Quaternion.Euler (new Vector3 (0, 0, 60.0f));
			// Success needs both the scheduled direction LEFT and a passing check at the target
			// position, not the current one.
			if (LevelPlayer.schedule [node.schedIdx].moveDir == RhythmUI.MoveDirectionEnum.LEFT && RhythmUI.Instance.IsMoveSuccessful (tarPos, node.schedIdx)) {
				LevelPlayer.schedule [node.schedIdx].comboed = true;
				RhythmUI.Instance.SpawnRhythmEffect (true, LevelPlayer.schedule [node.schedIdx].moveDir);
			} else { // wrong move
				MyTime.QuickMute ();
				RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			}
		} else { // non-dodgeable pattern
			RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			MyTime.QuickMute ();
		}
	}

	void RightInput(AttackInputNode_t node) {
		if (node.validMove) {
			// Mirror of LeftInput: one column to the right, tilted -60 degrees about z.
			Vector3 tarPos = playerShip.transform.position + xInc * Vector3.right;
			QueueShipLerp (tarPos);
			RotatePlayerShip newRot = playerShip.AddComponent<RotatePlayerShip> ();
			newRot.tarRot = playerShip.transform.rotation * Quaternion.Euler (new Vector3 (0, 0, -60.0f));
			if (LevelPlayer.schedule [node.schedIdx].moveDir == RhythmUI.MoveDirectionEnum.RIGHT && RhythmUI.Instance.IsMoveSuccessful (tarPos, node.schedIdx)) {
				LevelPlayer.schedule [node.schedIdx].comboed = true;
				RhythmUI.Instance.SpawnRhythmEffect (true, LevelPlayer.schedule [node.schedIdx].moveDir);
			} else { // wrong move
				MyTime.QuickMute ();
				RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			}
		} else {
			RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			MyTime.QuickMute ();
		}
	}
	
	void UpInput(AttackInputNode_t node) {
		if (node.validMove) {
			// Vertical moves use yInc and tilt about x, +60 degrees here and -60 in DownInput.
			Vector3 tarPos = playerShip.transform.position + yInc * Vector3.up;
			QueueShipLerp (tarPos);
			RotatePlayerShip newRot = playerShip.AddComponent<RotatePlayerShip> ();
			newRot.tarRot = playerShip.transform.rotation * Quaternion.Euler (new Vector3 (60.0f, 0, 0));
			if (LevelPlayer.schedule [node.schedIdx].moveDir == RhythmUI.MoveDirectionEnum.UP && RhythmUI.Instance.IsMoveSuccessful (tarPos, node.schedIdx)) {
				LevelPlayer.schedule [node.schedIdx].comboed = true;
				RhythmUI.Instance.SpawnRhythmEffect (true, LevelPlayer.schedule [node.schedIdx].moveDir);
			} else { // wrong move
				MyTime.QuickMute ();
				RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			}
		} else {
			RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			MyTime.QuickMute ();
		}
	}

	void DownInput(AttackInputNode_t node) {
		if (node.validMove) {
			Vector3 tarPos = playerShip.transform.position - yInc * Vector3.up;
			QueueShipLerp (tarPos);
			RotatePlayerShip newRot = playerShip.AddComponent<RotatePlayerShip> ();
			newRot.tarRot = playerShip.transform.rotation * Quaternion.Euler (new Vector3 (-60.0f, 0, 0));
			if (LevelPlayer.schedule [node.schedIdx].moveDir == RhythmUI.MoveDirectionEnum.DOWN && RhythmUI.Instance.IsMoveSuccessful (tarPos, node.schedIdx)) {
				LevelPlayer.schedule [node.schedIdx].comboed = true;
				RhythmUI.Instance.SpawnRhythmEffect (true, LevelPlayer.schedule [node.schedIdx].moveDir);
			} else { // wrong move
				MyTime.QuickMute ();
				RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			}
		} else {
			RhythmUI.Instance.SpawnRhythmEffect (false, LevelPlayer.schedule [node.schedIdx].moveDir);
			MyTime.QuickMute ();
		}
	}

	/// <summary>
	/// Snaps a world position to the nearest grid cell whose centre is within half a cell; if no
	/// cell matches, no target is queued.
	/// </summary>
	void QueueShipLerp(Vector3 tarPos) {
		// Works in screen pixels with depth dropped, so only x and y count toward distance.
		Vector3 screenPos = Globals.mainCam.WorldToScreenPoint (tarPos);
		screenPos.z = 0.0f;
		float divX = Screen.width / (float)Globals.Instance.cols;
		float divY = Screen.height * (1.0f - Globals.Instance.bottomOffsetPercN) / Globals.Instance.rows;
		// Starting the best distance at half the larger cell side means a centre farther than that
		// never matches; e.g. 160 by 108 px cells give a limit of 80 px.
		float nearest = Mathf.Max (divX, divY) / 2.0f;
		Vector2 cell = new Vector2 (-1, -1);
		for (int j = 0; j < Globals.Instance.cols; j++) {
			for (int k = 0; k < Globals.Instance.rows; k++) {
				// Cell centres start above the bottom offset; with height 720, offset 0.1 and 6
				// rows, divY is 108 and row 0's centre is at 72 + 54 = 126 px, so a point at (250,
				// 130) with 160 px columns snaps to column 1, row 0, centre (240, 126).
				Vector3 tPos = new Vector3 (divX * j + divX / 2.0f, Screen.height * Globals.Instance.bottomOffsetPercN + divY * k + divY / 2.0f, 0.0f);
				float dist = Vector3.Distance (tPos, screenPos);
				if (dist < nearest) {
					nearest = dist;
					cell = new Vector2 (j, k);
				}
			}
		}
		// AddTarget receives column and row indices, not a world position.
		if (cell.x >= 0)
			playerShip.GetComponent<ShipLerpToPosition> ().AddTarget (cell);
	}
}
