/*
 * Runs the end-of-level menu with two choices, level select and replay, driven by three keys read
 * from ShipInputReader. Start builds delegate lists whose positions match the enum values, so
 * Update can dispatch by a key index or by the current menu state with plain indexing. Left and
 * right move the player ship between two spots under the labels. Shoot fires a visual shot at the
 * chosen label, enters a one-second WAIT, then loads the matching scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreMenu : MonoBehaviour {

	public GameObject shotFab;

	private List<Vector3> menuPositions;

	private delegate void action_t();

	private enum ActionEnum
	{
		SHOOT,
		LEFT,
		RIGHT,
	}

	private enum MenuActionEnum
	{
		MAIN_MENU,
		REPLAY,
		WAIT,
		NONE,
	}

	/// <summary>
	/// keyMappings[i] triggers actions[i]; both lists are built in the same SHOOT, LEFT, RIGHT
	/// order.
	/// </summary>
	private List<KeyCode> keyMappings;
	private List<action_t> actions;
	private List<action_t> menuInputActions;
	private List<action_t> menuActions;
	private float menuActionTimer;
	private float menuActionTimeout = 0.3f;

	/// <summary>
	/// Index into menuPositions and menuInputActions: 0 is the level select spot and 1 is the
	/// replay spot.
	/// </summary>
	private int posIdx;
	private MenuActionEnum menuAction;
	private MenuActionEnum menuNextAction;
	private float waitTimer;
	private float waitTimeout;
	/// <summary>
	/// Read only as a build index by ReplayAction; nothing in this class sets it.
	/// </summary>
	public static int PreviousLevel;

	

	// Use this for initialization
	void Start ()
	{
		if (LevelSelect.selectedLevel.song != null)
		{
			AudioSource aSrc = Globals.mainCam.gameObject.GetComponent<AudioSource>();

			aSrc.clip = LevelSelect.selectedLevel.song;
			aSrc.Play();
		}

		menuAction = MenuActionEnum.NONE;

		// Add order must follow MenuActionEnum (MAIN_MENU, REPLAY, WAIT, NONE), because Update
		// indexes this list with the cast enum value.
		menuActions = new List<action_t>();
		menuActions.Add(new action_t(MainMenuAction));
		menuActions.Add(new action_t(ReplayAction));
		menuActions.Add(new action_t(WaitAction));
		menuActions.Add(new action_t(NoneAction));

		// Only two entries, indexed by posIdx, so index 0 picks level select and index 1 picks
		// replay.
		menuInputActions = new List<action_t>();
		menuInputActions.Add(new action_t(MainMenuInputAction));
		menuInputActions.Add(new action_t(ReplayInputAction));

		actions = new List<action_t>();
		actions.Add(new action_t(ShootAction));
		actions.Add(new action_t(LeftAction));
		actions.Add(new action_t(RightAction));

		menuPositions = new List<Vector3>();

		keyMappings = new List<KeyCode>();
		keyMappings.Add(ShipInputReader.playerInputs[0]);
		keyMappings.Add(ShipInputReader.playerInputs[1]);
		keyMappings.Add(ShipInputReader.playerInputs[2]);

		GameObject mainMenuText = Globals.CreateTextObject(Resources.Load("Fonts/calibri") as Font, Resources.Load("Fonts/calibri_mat") as Material);
		mainMenuText.transform.localScale *= 0.25f;
		// The z argument is the camera-to-player distance along z, so the label lands in the
		// player's depth plane; x at 35% of the screen width puts it left of the replay label at
		// 65%.
		mainMenuText.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.35f, Screen.height * 0.25f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		mainMenuText.GetComponent<TextMesh>().text = "Level Select";
		mainMenuText.GetComponent<TextMesh>().alignment = TextAlignment.Center;
		mainMenuText.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		mainMenuText.GetComponent<Renderer>().material.color = new Color(0.16132f, 1, 0, 1);
		mainMenuText.name = "MainMenuText";

		GameObject replayText = Globals.CreateTextObject(Resources.Load("Fonts/calibri") as Font, Resources.Load("Fonts/calibri_mat") as Material);
		replayText.transform.localScale *= 0.25f;
		replayText.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.65f, Screen.height * 0.25f, 
			Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - Globals.playerObj.transform.position.z)));
		replayText.GetComponent<TextMesh>().text = "Replay";
		replayText.GetComponent<TextMesh>().alignment = TextAlignment.Center;
		replayText.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		replayText.GetComponent<Renderer>().material.color = new Color(0.16132f, 1, 0, 1);
		replayText.name = "ReplayText";

		// The ship starts under the level select label, which matches posIdx 0.
		Globals.playerObj.transform.position = mainMenuText.transform.position + Vector3.down * 5.0f;

		menuPositions.Add(Globals.playerObj.transform.position);
		menuPositions.Add(replayText.transform.position + Vector3.down * 5.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// If several keys are pressed in one frame, they run in SHOOT, LEFT, RIGHT order before
		// the menu state is handled.
		for (int i = 0; i < keyMappings.Count; i++)
		{
			if (Input.GetKeyDown(keyMappings[i]))
				actions[i].Invoke();
		}

		// Runs every frame: NONE does nothing, WAIT polls the timer, and MAIN_MENU or REPLAY load
		// a scene.
		menuActions[(int)menuAction].Invoke();
	}

	private void ReplayAction()
	{
		Application.LoadLevel(PreviousLevel);
	}

	private void MainMenuAction()
	{
		Application.LoadLevel("LevelSelect");
	}

	private void NoneAction() {}

	private void WaitAction()
	{
		// Once waitTimeout seconds have passed since waitTimer, for example 1.0 s after the shot,
		// the stored next action becomes current and runs from the next Update.
		if (Time.time - waitTimer >= waitTimeout)
			menuAction = menuNextAction;
	}

	private void ReplayInputAction()
	{
		waitTimeout = 1.0f;
		waitTimer = Time.time;
		menuAction = MenuActionEnum.WAIT;
		menuNextAction = MenuActionEnum.REPLAY;
		
		// The spawned shot is only visual. Its PlayerShot1 component is removed and a
		// MenuLerpToPosition carries it to 20 units above the label over 1.25 s, while the scene
		// change comes after the 1.0 s wait.
		GameObject obj = GameObject.Instantiate(shotFab);

		Destroy(obj.GetComponent<PlayerShot1>());

		obj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition mlPos = obj.AddComponent<MenuLerpToPosition>();
		mlPos.finishTime = 1.25f;
		mlPos.tarPos = GameObject.Find("ReplayText").transform.position + Vector3.up * 20.0f;
	}

	private void MainMenuInputAction()
	{
		waitTimeout = 1.0f;
		waitTimer = Time.time;
		menuAction = MenuActionEnum.WAIT;
		menuNextAction = MenuActionEnum.MAIN_MENU;

		GameObject obj = GameObject.Instantiate(shotFab);

		Destroy(obj.GetComponent<PlayerShot1>());

		obj.transform.position = Globals.playerObj.transform.position;
		MenuLerpToPosition mlPos = obj.AddComponent<MenuLerpToPosition>();
		mlPos.finishTime = 1.25f;
		mlPos.tarPos = GameObject.Find("MainMenuText").transform.position + Vector3.up * 20.0f;
	}

	private void ShootAction()
	{
		menuInputActions[posIdx].Invoke();
	}

	/// <summary>
	/// Steps forward through menuPositions with wrap-around; with two spots, 1 goes to 0. Each
	/// press adds a new MenuLerpToPosition to the player, which takes 0.15 s to reach the spot.
	/// </summary>
	private void LeftAction()
	{
		posIdx++;
		if (posIdx >= menuPositions.Count)
			posIdx = 0;
		MenuLerpToPosition mLPos = Globals.playerObj.AddComponent<MenuLerpToPosition>();
		mLPos.tarPos = menuPositions[posIdx];
		mLPos.finishTime = 0.15f;
	}

	private void RightAction()
	{
		// Mirror of LeftAction that steps backward; from 0 it wraps to Count - 1, which is 1.
		posIdx--;
		if (posIdx < 0)
			posIdx = menuPositions.Count - 1;
		MenuLerpToPosition mLPos = Globals.playerObj.AddComponent<MenuLerpToPosition>();
		mLPos.tarPos = menuPositions[posIdx];
		mLPos.finishTime = 0.15f;
	}
}
