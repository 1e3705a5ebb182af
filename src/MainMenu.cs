/*
 * Runs the title menu. Start builds the title and five option labels at the player's depth, and
 * records a ship stop 5 units below each label. Update turns the three mapped keys into shoot,
 * left and right. Left and right slide the player ship between stops with wrap-around. Shoot fires
 * a decorative shot at the label above the ship and puts the menu into a one-second WAIT state.
 * Update also runs the current menu action every frame, so once WAIT runs out the queued action
 * loads a scene or quits. All dispatch goes through delegate lists indexed by enum values or by
 * the stop index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

	public GameObject shotFab;

	/// <summary>
	/// Signature shared by every entry of the dispatch lists below; each list is called by index
	/// rather than through a switch.
	/// </summary>
	private delegate void action_t();

	/// <summary>
	/// Ship stops in label order, Campaign to Exit. posIdx indexes this list and also picks the
	/// entry in menuInputActions, so both lists must keep the same order and length.
	/// </summary>
	private List<Vector3> menuPositions;
	/// <summary>
	/// Parallel to actions: pressing keyMappings[i] calls actions[i], so the two lists need equal
	/// length and matching order.
	/// </summary>
	private List<KeyCode> keyMappings;
	private List<action_t> actions;
	private List<action_t> menuInputActions;
	/// <summary>
	/// Indexed by (int)menuAction, so entry k must be the handler for the MenuActionEnum member
	/// whose value is k.
	/// </summary>
	private List<action_t> menuActions;

	/// <summary>
	/// Values mirror the order of the actions list and of keyMappings.
	/// </summary>
	private enum ActionEnum {
		SHOOT = 0,
		LEFT = 1,
		RIGHT = 2,
	};

	/// <summary>
	/// WAIT holds the menu until its timer runs out and then switches to menuNextAction; NONE is
	/// the idle state set in Start.
	/// </summary>
	private enum MenuActionEnum {
		START = 0,
		LEVEL_SELECT = 1,
		TUTORIAL = 2,
		OPTIONS = 3,
		EXIT = 4,
		WAIT = 5,
		NONE = 6,
	};

	private float menuActionTimer;
	private float menuActionTimeout = 0.3f;
	/// <summary>
	/// Current stop, kept between 0 and menuPositions.Count - 1 by the wrap-around in LeftAction
	/// and RightAction; it starts at 0, the Campaign stop.
	/// </summary>
	private int posIdx;
	private MenuActionEnum menuAction;
	/// <summary>
	/// State that WaitAction switches to when the wait ends; each input action sets it together
	/// with WAIT.
	/// </summary>
	private MenuActionEnum menuNextAction;
	private float waitTimer;
	private float waitTimeout;

	void Start () {
		this.menuAction = MenuActionEnum.NONE;
		this.menuActions = new List<action_t> () {
			LevelSelectAction,
			LevelSelectAction,
			TutorialAction,
			OptionsAction,
			ExitAction,
			WaitAction,
			NoneAction 
		};
		this.menuInputActions = new List<action_t> () {
			CampaignInputAction,
			LevelSelectInputAction,
			TutorialInputAction,
			OptionsInputAction,
			ExitInputAction
		};
		this.actions = new List<action_t> () { ShootAction, LeftAction, RightAction };
		this.menuPositions = new List<Vector3> ();
		// playerInputs[0], [1] and [2] become the shoot, left and right keys, matching the order
		// of the actions list.
		this.keyMappings = new List<KeyCode> () { 
			ShipInputReader.playerInputs [0], 
			ShipInputReader.playerInputs [1], 
			ShipInputReader.playerInputs [2] 
		};

		// The depth passed to ScreenToWorldPoint is the camera-to-player z distance, which puts
		// every label at the player's depth so the ship and labels line up.
		GameObject titleText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		titleText.transform.localScale *= 0.65f;
		// Title is centred horizontally at 65% of screen height; the option labels use 25% height
		// and x fractions 0.175, 0.35, 0.5, 0.665 and 0.79.
		titleText.transform.position = Globals.mainCam.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height * 0.65f,
			                                      Mathf.Abs (Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		titleText.GetComponent<TextMesh> ().text = "RHYUP";
		titleText.GetComponent<TextMesh> ().alignment = TextAlignment.Center;
		titleText.GetComponent<TextMesh> ().anchor = TextAnchor.MiddleCenter;
		titleText.GetComponent<Renderer> ().material.color = Color.red;
		titleText.name = "TitleText";

		GameObject startText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		startText.transform.localScale *= 0.25f;
		startText.transform.position = Globals.mainCam.ScreenToWorldPoint (new Vector3 (Screen.width * 0.175f, Screen.height * 0.25f,
			                                         Mathf.Abs (Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		startText.GetComponent<TextMesh> ().text = "Campaign";
		startText.GetComponent<TextMesh> ().alignment = TextAlignment.Center;
		startText.GetComponent<TextMesh> ().anchor = TextAnchor.MiddleCenter;
		startText.GetComponent<Renderer> ().material.color = Color.red;
		// The input actions look up StartText and the other option names with GameObject.Find, so
		// these names must stay in step with those lookups.
		startText.name = "StartText";

		GameObject lsText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		lsText.transform.localScale *= 0.25f;
		lsText.transform.position = Globals.mainCam.ScreenToWorldPoint (new Vector3 (Screen.width * 0.35f, Screen.height * 0.25f,
			                                              Mathf.Abs (Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		lsText.GetComponent<TextMesh> ().text = "Arcade";
		lsText.GetComponent<TextMesh> ().alignment = TextAlignment.Center;
		lsText.GetComponent<TextMesh> ().anchor = TextAnchor.MiddleCenter;
		lsText.GetComponent<Renderer> ().material.color = Color.red;
		lsText.name = "LevelSelectText";

		GameObject tutText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		tutText.transform.localScale *= 0.25f;
		tutText.transform.position = Globals.mainCam.ScreenToWorldPoint (new Vector3 (Screen.width * 0.5f, Screen.height * 0.25f,
			                                           Mathf.Abs (Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		tutText.GetComponent<TextMesh> ().text = "Tutorial";
		tutText.GetComponent<TextMesh> ().alignment = TextAlignment.Center;
		tutText.GetComponent<TextMesh> ().anchor = TextAnchor.MiddleCenter;
		tutText.GetComponent<Renderer> ().material.color = Color.red;
		tutText.name = "TutorialText";

		GameObject optText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		optText.transform.localScale *= 0.25f;
		optText.transform.position = Globals.mainCam.ScreenToWorldPoint (new Vector3 (Screen.width * 0.665f, Screen.height * 0.25f,
			                                           Mathf.Abs (Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		optText.GetComponent<TextMesh> ().text = "Options";
		optText.GetComponent<TextMesh> ().alignment = TextAlignment.Center;
		optText.GetComponent<TextMesh> ().anchor = TextAnchor.MiddleCenter;
		optText.GetComponent<Renderer> ().material.color = Color.red;
		optText.name = "OptionsText";

		GameObject exitText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		exitText.transform.localScale *= 0.25f;
		exitText.transform.position = Globals.mainCam.ScreenToWorldPoint (new Vector3 (Screen.width * 0.79f, Screen.height * 0.25f,
			                                            Mathf.Abs (Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		exitText.GetComponent<TextMesh> ().text = "Exit";
		exitText.GetComponent<TextMesh> ().alignment = TextAlignment.Center;
		exitText.GetComponent<TextMesh> ().anchor = TextAnchor.MiddleCenter;
		exitText.GetComponent<Renderer> ().material.color = Color.red;
		exitText.name = "ExitText";

		// Ship starts 5 units below the Campaign label, and that point is stored as stop 0, which
		// agrees with the initial posIdx of 0.
		Globals.playerObj.transform.position = startText.transform.position + Vector3.down * 5f;
		this.menuPositions.Add (Globals.playerObj.transform.position);
		// The other stops are also 5 units below their labels, added in the same left-to-right
		// order as menuInputActions.
		this.menuPositions.Add (lsText.transform.position + Vector3.down * 5f);
		this.menuPositions.Add (tutText.transform.position + Vector3.down * 5f);
		this.menuPositions.Add (optText.transform.position + Vector3.down * 5f);
		this.menuPositions.Add (exitText.transform.position + Vector3.down * 5f);
	}


	#region Update

	/// <summary>
	/// Keys are handled first, so a shoot pressed this frame sets WAIT before this frame's menu
	/// action runs.
	/// </summary>
	void Update () {
		for (int i = 0; i < this.keyMappings.Count; i++) {
			if (Input.GetKeyDown (this.keyMappings [i])) {
				this.actions [i] ();
			}
		}
			
		// Runs every frame: NONE does nothing, WAIT polls its timer, and the other states load a
		// scene or quit.
		this.menuActions [(int)this.menuAction] ();
	}

	#endregion

	#region Menu Actions

	private void ExitAction () {
		Application.Quit ();	
	}

	private void CampaignAction () {
		Application.LoadLevel ("test");
	}

	private void NoneAction () {}

	/// <summary>
	/// Example: shoot at Time.time 10.0 sets waitTimer to 10.0 and waitTimeout to 1. At 10.99
	/// nothing changes; from 11.0 menuAction becomes menuNextAction, and its handler runs from the
	/// next frame.
	/// </summary>
	private void WaitAction () {
		if (Time.time - this.waitTimer >= this.waitTimeout) {
			this.menuAction = this.menuNextAction;
		}
	}

	private void OptionsAction () {
		Application.LoadLevel ("Options");
	}

	private void TutorialAction () {
		Application.LoadLevel ("Tutorial2");
	}

	private void LevelSelectAction () {
		Application.LoadLevel ("LevelSelect");
	}

	#endregion Menu Actions

	#region Input Actions

	/// <summary>
	/// Selects the Arcade stop. It queues LEVEL_SELECT behind a one-second wait and launches a shot
	/// from the ship toward the label as feedback. The other input actions follow the same pattern
	/// with their own label and next action.
	/// </summary>
	private void LevelSelectInputAction () {
		this.waitTimeout = 1f;
		this.waitTimer = Time.time;
		this.menuAction = MenuActionEnum.WAIT;
		this.menuNextAction = MenuActionEnum.LEVEL_SELECT;
		// The copy of the shot prefab is turned so its forward axis points down.
		GameObject shotObj = Instantiate (this.shotFab);
		shotObj.transform.rotation = Quaternion.LookRotation (Vector3.down);
		// Removing PlayerShot1 leaves MenuLerpToPosition as the only thing moving the shot, since
		// no target is assigned here.
		Destroy (shotObj.GetComponent<PlayerShot1> ());
		shotObj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition lp = shotObj.AddComponent<MenuLerpToPosition> ();
		// Aims 20 units above the label and gets there after 1.25 s of MyTime.
		lp.tarPos = GameObject.Find ("LevelSelectText").transform.position + Vector3.up * 20;
		lp.finishTime = 1.25f;
	}

	private void TutorialInputAction () {
		this.waitTimeout = 1f;
		this.waitTimer = Time.time;
		this.menuAction = MenuActionEnum.WAIT;
		this.menuNextAction = MenuActionEnum.TUTORIAL;
		GameObject shotObj = Instantiate (this.shotFab);
		shotObj.transform.rotation = Quaternion.LookRotation (Vector3.down);
		Destroy (shotObj.GetComponent<PlayerShot1> ());
		shotObj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition lp = shotObj.AddComponent<MenuLerpToPosition> ();
		lp.tarPos = GameObject.Find ("TutorialText").transform.position + Vector3.up * 20;
		lp.finishTime = 1.25f;
	}

	private void OptionsInputAction () {
		this.waitTimeout = 1f;
		this.waitTimer = Time.time;
		this.menuAction = MenuActionEnum.WAIT;
		this.menuNextAction = MenuActionEnum.OPTIONS;
		GameObject shotObj = Instantiate (this.shotFab);
		shotObj.transform.rotation = Quaternion.LookRotation (Vector3.down);
		Destroy (shotObj.GetComponent<PlayerShot1> ());
		shotObj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition lp = shotObj.AddComponent<MenuLerpToPosition> ();
		lp.tarPos = GameObject.Find ("OptionsText").transform.position + Vector3.up * 20;
		lp.finishTime = 1.25f;
	}

	private void ExitInputAction () {
		this.waitTimeout = 1f;
		this.waitTimer = Time.time;
		this.menuAction = MenuActionEnum.WAIT;
		this.menuNextAction = MenuActionEnum.EXIT;
		GameObject shotObj = Instantiate (this.shotFab);
		shotObj.transform.rotation = Quaternion.LookRotation (Vector3.down);
		Destroy (shotObj.GetComponent<PlayerShot1> ());
		shotObj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition lp = shotObj.AddComponent<MenuLerpToPosition> ();
		lp.finishTime = 1.25f;
		lp.tarPos = GameObject.Find ("ExitText").transform.position + Vector3.up * 20;
	}

	private void CampaignInputAction () {
		this.waitTimeout = 1f;
		this.waitTimer = Time.time;
		this.menuAction = MenuActionEnum.WAIT;
		this.menuNextAction = MenuActionEnum.START;
		GameObject shotObj = Instantiate (this.shotFab);
		shotObj.transform.rotation = Quaternion.LookRotation (Vector3.down);
		Destroy (shotObj.GetComponent<PlayerShot1> ());
		shotObj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition lp = shotObj.AddComponent<MenuLerpToPosition> ();
		lp.finishTime = 1.25f;
		lp.tarPos = GameObject.Find ("StartText").transform.position + Vector3.up * 20;
	}

	/// <summary>
	/// Fires the input action for the stop the ship is at; for example, posIdx 2 calls
	/// TutorialInputAction.
	/// </summary>
	private void ShootAction () {
		this.menuInputActions [this.posIdx] ();
	}

	/// <summary>
	/// Steps right with wrap-around: with five stops, posIdx 4 becomes 5, which is not below 5, so
	/// it resets to 0.
	/// </summary>
	private void RightAction () {
		this.posIdx++;
		if (this.posIdx >= this.menuPositions.Count) {
			this.posIdx = 0;
		}
		// Each press adds a new lerp component, which records the ship's current position in its
		// own Start and removes itself after 0.15 s.
		MenuLerpToPosition lp = Globals.playerObj.AddComponent<MenuLerpToPosition> ();
		lp.tarPos = this.menuPositions [this.posIdx];
		lp.finishTime = 0.15f;
	}

	/// <summary>
	/// Steps left with wrap-around: posIdx 0 becomes -1 and is reset to the last stop, 4.
	/// </summary>
	private void LeftAction () {
		this.posIdx--;
		if (this.posIdx < 0) {
			this.posIdx = this.menuPositions.Count-1;
		}
		MenuLerpToPosition lp = Globals.playerObj.AddComponent<MenuLerpToPosition> ();
		lp.tarPos = this.menuPositions [this.posIdx];
		lp.finishTime = 0.15f;
	}

	#endregion
}
