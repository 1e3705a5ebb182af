using UnityEngine;
using System.Collections.Generic;

public class PracticeMenu : MonoBehaviour
{
	[HideInInspector]
	public LevelSelect levelSelect;
	public GameObject playBG;
	public GameObject speedBG;
	public GameObject startTimeBG;
	public GameObject endTimeBG;
	public GameObject gameModeBG;
	public GameObject exitBG;
	public TextMesh speedText;
	public TextMesh startTimeText;
	public TextMesh endTimeText;
	public TextMesh gameModeText;
	public Color highlightColor;
	private Color origColor;
	
	/// <summary>
	/// actions, keyMappings and backgrounds are parallel lists indexed together; their order must
	/// match.
	/// </summary>
	private List<action_t> actions;
	private List<action_t> hActions;
	private List<sub_action_t> subActions;
	private MenuStateEnum menuState;
	private List<KeyCode> keyMappings;
	private List<KeyCode> hKeyMappings;
	private List<GameObject> backgrounds;
	delegate void action_t();
	delegate void sub_action_t(int dir);

	//This two-function idiom with "doInit" allows the game to
	//initialize the level attributes once, on startup, and not bother
	//with it after level restarts or returns from the pause menu
	public static bool doInit;
	/// <summary>
	/// Static so the chosen section, speed and mode survive the scene reload done by Select.
	/// </summary>
	private static int startTime;
	private static int endTime;
	private static int maxEndTime;
	private static int playSpeed;
	private static Globals.GameModeEnum gameMode;
	
	/// <summary>
	/// First entry is the hold delay before auto-repeat starts; second is the repeat interval once
	/// it has started.
	/// </summary>
	private float[] inputTimeouts = new float[]{0.72f, 0.024f};
	private float inputTimer;
	private int timerIdx;
	private bool timerRunning;

    enum MenuStateEnum
    {
        PLAY,
		SPEED,
		START_TIME,
		END_TIME,
		GAME_MODE,
		EXIT
    }
    // Start is called before the first frame update
    void Start()
    {
        //Centered on the current height of the camera
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, 
													Globals.mainCam.gameObject.transform.position.y, 
													gameObject.transform.position.z);

		timerRunning = false;
		inputTimer = Time.unscaledTime;
		
		keyMappings = new List<KeyCode>();
		keyMappings.Add(ShipInputReader.playerInputs[0]); //choose
		keyMappings.Add(ShipInputReader.playerInputs[3]); //up
		keyMappings.Add(ShipInputReader.playerInputs[4]); //down

		hKeyMappings = new List<KeyCode>();
		hKeyMappings.Add(ShipInputReader.playerInputs[1]); //left
		hKeyMappings.Add(ShipInputReader.playerInputs[2]); //right
		
		actions = new List<action_t>();
		actions.Add(Select);
		actions.Add(MoveUp);
		actions.Add(MoveDown);

		hActions = new List<action_t>();
		hActions.Add(InputLeft);
		hActions.Add(InputRight);
		
		// Indexed by (int)menuState, so this order must follow MenuStateEnum exactly; PLAY and
		// EXIT take no left/right input.
		subActions = new List<sub_action_t>();
		subActions.Add(NullAction);
		subActions.Add(ChangeSpeed);
		subActions.Add(ChangeStartTime);
		subActions.Add(ChangeEndTime);
		subActions.Add(ChangeGameMode);
		subActions.Add(NullAction);

		backgrounds = new List<GameObject>();
		backgrounds.Add(playBG);
		backgrounds.Add(speedBG);
		backgrounds.Add(startTimeBG);
		backgrounds.Add(endTimeBG);
		backgrounds.Add(gameModeBG);
		backgrounds.Add(exitBG);

		menuState = MenuStateEnum.PLAY;
		// Every row shares one unhighlighted colour, taken from exitBG before any row is
		// highlighted.
		origColor = exitBG.GetComponent<Renderer>().material.color;
		backgrounds[(int)menuState].GetComponent<Renderer>().material.color = highlightColor;

		//This is a little confusing. For some reason, the level_starter script happens right after
		//this script, which means that the initial time when the game begins to play would always
		//be zero - even if it was initialized to something else. By doing it here, we can delay
		//the initialization of the end time until after the video is loaded
		if(doInit)
		{
			doInit = false;
			startTime = 0;		
			endTime = (int)Mathf.Ceil(Globals.mainCam.gameObject.GetComponent<AudioSource>().clip.length);
			maxEndTime = endTime;
			playSpeed = 100;
			gameMode = Globals.GameModeEnum.PRACTICE_STANDARD; //by default
		}

		//Set the text in the menu to match the boundaries and levels
		timerIdx = 0;
		speedText.text = playSpeed + "%";

		if(gameMode == Globals.GameModeEnum.PRACTICE_CLASSIC)
			gameModeText.text = "Classic";
		else
			gameModeText.text = "Standard";

		UpdateTime(startTimeText, startTime);
		UpdateTime(endTimeText, endTime);
		
		//Pause the game upon entering the menu
		MyTime.Pause();
    }

    // Update is called once per frame
    void Update()
    {

        for(int i = 0; i < keyMappings.Count; i++)
        {
            if (Input.GetKeyDown(keyMappings[i]))
			{   
				actions[i]();
			}
        } 

		bool anyHHeld = false;
		bool enoughTimeHasPassed = false;
		
		// A held left/right key fires once at once, then again after 0.72s, then every 0.024s
		// while still held.
		if(!timerRunning || (timerRunning && (Time.unscaledTime - inputTimer) >= inputTimeouts[timerIdx]))
		{
			enoughTimeHasPassed = true;
			
			// After the first delay passes, later repeats use the short interval.
			if(timerIdx == 0 && timerRunning)
				timerIdx = 1;
		}
		
		for (int i = 0; i < hKeyMappings.Count; i++)
		{
			if(Input.GetKey(hKeyMappings[i])) { anyHHeld = true; }
			if (enoughTimeHasPassed && Input.GetKey(hKeyMappings[i]))
			{
			    timerRunning = true;
				inputTimer = Time.unscaledTime;
			    hActions[i]();
			}
		}
		if(!anyHHeld)
		{
			timerRunning = false;
			timerIdx = 0;
			// Backdating the timer by the first timeout makes the next press count as already
			// timed out.
			inputTimer = Time.unscaledTime - inputTimeouts[timerIdx];
		}

    }

	private void ChangeSpeed(int dir)
	{
		playSpeed = Mathf.Clamp(playSpeed+dir, 1, 100);
		speedText.text = playSpeed + "%";
	}

	private void ChangeStartTime(int dir)
	{
		// Start stays at least one second below end, e.g. end 90 gives a start range of 0 to 89.
		startTime = Mathf.Clamp(startTime+dir, 0, maxEndTime-1); //max must be at least one less than end time
		startTime = Mathf.Clamp(startTime, 0, endTime-1);
		UpdateTime(startTimeText, startTime);
	}

	private void ChangeEndTime(int dir)
	{
		// End stays at least one second above start and never past the clip length rounded up.
		endTime = Mathf.Clamp(endTime+dir, 1, maxEndTime); //min must be at least one greater than start time
		endTime = Mathf.Clamp(endTime, startTime+1, maxEndTime);
		UpdateTime(endTimeText, endTime);
	}

	private void ChangeGameMode(int dir)
	{
		if(gameMode == Globals.GameModeEnum.PRACTICE_CLASSIC)
		{
			gameMode = Globals.GameModeEnum.PRACTICE_STANDARD;
			gameModeText.text = "Standard";
		}
		else
		{
			gameMode = Globals.GameModeEnum.PRACTICE_CLASSIC;
			gameModeText.text = "Classic";
		}
	}

	private void UpdateTime(TextMesh t, int time)
	{
		// Whole seconds split into zero-padded minutes and seconds, e.g. 125 shows as 02:05.
		float min = (int)(time/60.0f);
		float sec = (int)(time%60.0f);
		string minStr = min < 10.0f ? "0" + min : "" + min;
		string secStr = sec < 10.0f ?  "0" + sec : "" + sec;
		t.text = minStr + ":" + secStr;
	}
	
	//For actions where the subAction does nothing
	private void NullAction(int i)
	{}  

	private void InputLeft()
	{
		subActions[(int)menuState].Invoke(-1);
	}

	private void InputRight()
	{
		subActions[(int)menuState].Invoke(1);
	}

	private void MoveUp()
	{
		backgrounds[(int)menuState].GetComponent<Renderer>().material.color = origColor;
		// Moving up from PLAY wraps round to EXIT.
		menuState--;
		if((int)menuState < 0) { menuState = MenuStateEnum.EXIT; }
		backgrounds[(int)menuState].GetComponent<Renderer>().material.color = highlightColor;
	}
	
	private void MoveDown()
	{
		backgrounds[(int)menuState].GetComponent<Renderer>().material.color = origColor;
		menuState++;
		// Moving down from EXIT wraps round to PLAY.
		if((int)menuState > (int)MenuStateEnum.EXIT) { menuState = MenuStateEnum.PLAY; }
		backgrounds[(int)menuState].GetComponent<Renderer>().material.color = highlightColor;
	}
	
	private void Select()
	{
		switch(menuState)
		{
			case MenuStateEnum.PLAY:
				// Speed is held as a whole percent from 1 to 100 and handed on as a 0.01 to 1.0
				// factor.
				MyTime.playSpeed = playSpeed/100.0f;
				MyTime.startTime = startTime;
				MyTime.endTime = endTime;
				Globals.gameMode = gameMode;
				// The menu is destroyed and time resumed before the scene reloads with the chosen
				// section.
				Destroy(gameObject);
				MyTime.Play();
				Application.LoadLevel(Application.loadedLevel);
				break;
			case MenuStateEnum.EXIT:
				Destroy(gameObject);
				MyTime.playSpeed = 1.0f;
				MyTime.startTime = 0.0f;
				MyTime.endTime = float.MaxValue;
				MyTime.Play();
				Application.LoadLevel("LevelSelect");
				break;
			default:
				// A setting row keeps the menu open, and time paused, for its left and right keys.
			    return;
		}
		
		Destroy(gameObject);
	}
}
