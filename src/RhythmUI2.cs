/*
 * Draws a rhythm guide in screen space, with every object parented to the main camera. It builds a
 * background band along the bottom, four direction targets and a shoot target near the top, and a
 * combo counter. Each frame, Update walks LevelPlayer.schedule by audio time. For each dodgeable
 * entry it spawns a coloured icon that travels to its target within the lead time. For the first
 * entry of a group it also spawns rings at the grid cell that BuildRingSchedule worked out, which
 * must run after Awake. ShowCombo recounts the streak every frame, and SpawnRhythmEffect and
 * SpawnRhythmShootEffect flash a target on a hit or a miss.
 */
using UnityEngine;
using System.Collections.Generic;


public class RhythmUI2 : MonoBehaviour {

	public List<Texture2D> arrowIcons;

	public Material iconMat1;
	public Material iconMat2;
	public Material iconMat3;
	public Material iconShootMat1;
	public Material iconShootMat2;
	public Material iconShootMat3;

	public GameObject ringBase;
	public GameObject dotFab;

	/// <summary>
	/// Set in Awake, and only when the component is enabled.
	/// </summary>
	public static RhythmUI2 Instance;

	GameObject bgPanel;
	/// <summary>
	/// Four slots indexed by the direction's integer value; every lookup in this class tests for
	/// SHOOT first and uses rhythmIconShootBase for it instead.
	/// </summary>
	GameObject[] rhythmIconBase;
	GameObject rhythmIconShootBase;

	/// <summary>
	/// Next schedule entry Update will spawn for; it grows by at most one per frame and is never
	/// reset.
	/// </summary>
	int schedIdx = 0;
	/// <summary>
	/// Gets one inner list per schedule entry Update passes, left empty for non-dodgeable entries,
	/// so icons[i] lines up with LevelPlayer.schedule[i].
	/// </summary>
	[HideInInspector]public List<List<GameObject>> icons;
	/// <summary>
	/// Seconds before its due time that an entry's icon appears; also the longest travel time an
	/// icon is given.
	/// </summary>
	public float leadTime;
	AudioSource aSrc;
	/// <summary>
	/// Static and never reset, so every quad built by any instance gets a distinct name suffix.
	/// </summary>
	static int nameCounter;
	/// <summary>
	/// One grid cell per schedule entry, in the same order and count as the schedule once
	/// BuildRingSchedule has run.
	/// </summary>
	List<Vector2> ringSchedule;
	Vector2 pStartPos;

	TextMesh comboText;
	BouncyScaler comboScaler;
	int prevCombo;

	/// <summary>
	/// Grid steps by direction value: up, down, left, right, and a zero step for the fifth value.
	/// </summary>
	Vector2[] moveDirMap = {new Vector2(0, +1), new Vector2(0, -1), new Vector2(-1, 0), new Vector2(+1, 0), new Vector2(0, 0)}; 
	/// <summary>
	/// The same steps in world units, used to offset each moving icon's dot.
	/// </summary>
	Vector3[] moveDirMap2 = {new Vector3(0, +1, 0), new Vector3(0, -1, 0), new Vector3(-1, 0, 0), new Vector3(+1, 0, 0), new Vector3(0, 0, 0)}; 

	float iconScaleFactor = 0.85f;

	/// <summary>
	/// Tints per direction index; these arrays have four entries and are only read after a SHOOT
	/// test.
	/// </summary>
	Color[] dirCols = {Color.cyan, Color.green, Color.blue, Color.red};
	Color[] dotCols = {new Color(1.0f, 0, 0.85f, 1.0f), Color.blue, Color.yellow, Color.cyan};

	
	void Awake () {

		// While the component is disabled nothing is built, and Instance and every list stay null.
		if(enabled){

			Instance = this;
			// BuildBG must come first, because BuildIcon reads bgPanel's depth to place each icon.
			BuildBG ();
			rhythmIconBase = new GameObject[4];
			// All four start in the bottom band; the lines below move them to 95 percent of screen
			// height, at 40, 45, 55 and 60 percent of its width for indices 2, 0, 1 and 3.
			rhythmIconBase[2] = BuildIcon (iconMat1);
			rhythmIconBase[1] = BuildIcon (iconMat1);
			rhythmIconBase[0] = BuildIcon (iconMat1);
			rhythmIconBase[3] = BuildIcon (iconMat1);
			// The depth passed is the icon's z distance from the camera, so x and y move while its
			// depth stays.
			rhythmIconBase[2].transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.40f, Screen.height * 0.95f, rhythmIconBase[2].transform.position.z - Globals.mainCam.gameObject.transform.position.z));
			rhythmIconBase[0].transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.45f, Screen.height * 0.95f, rhythmIconBase[0].transform.position.z - Globals.mainCam.gameObject.transform.position.z));
			rhythmIconBase[1].transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.55f, Screen.height * 0.95f, rhythmIconBase[1].transform.position.z - Globals.mainCam.gameObject.transform.position.z));
			rhythmIconBase[3].transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.60f, Screen.height * 0.95f, rhythmIconBase[3].transform.position.z - Globals.mainCam.gameObject.transform.position.z));

			// These match the rotations that the direction overload of BuildIcon gives LEFT, DOWN
			// and RIGHT, so moving icons line up with their targets.
			rhythmIconBase[2].transform.Rotate (Vector3.forward, 90);
			rhythmIconBase[1].transform.Rotate (Vector3.forward, 180);
			rhythmIconBase[3].transform.Rotate (Vector3.forward, -90);

			rhythmIconShootBase = BuildIconShoot (iconShootMat1);
			rhythmIconShootBase.transform.position = Globals.mainCam.ScreenToWorldPoint(new Vector3(Screen.width * 0.50f, Screen.height * 0.95f, rhythmIconShootBase.transform.position.z - Globals.mainCam.gameObject.transform.position.z));
			// Takes z from rhythmIconBase[2] so the shoot target shares the direction targets'
			// depth.
			rhythmIconShootBase.transform.position = new Vector3(rhythmIconShootBase.transform.position.x, rhythmIconShootBase.transform.position.y, rhythmIconBase[2].transform.position.z);

			comboText = Globals.CreateTextObject(Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material).GetComponent<TextMesh>();
			// Placed below and to the right of the shoot target; MiddleLeft anchoring makes the
			// text extend rightward from this point.
			comboText.gameObject.transform.position = rhythmIconShootBase.transform.position + Vector3.down*2.5f + Vector3.right*2.5f + Vector3.back*1;
			comboText.alignment = TextAlignment.Center;
			comboText.anchor = TextAnchor.MiddleLeft;
			comboText.text = string.Empty;
			comboText.gameObject.transform.localScale *= 0.15f;
			comboText.gameObject.transform.parent = Globals.mainCam.gameObject.transform;
			comboText.gameObject.GetComponent<Renderer>().material.color = Color.yellow;
			comboScaler = comboText.gameObject.AddComponent<BouncyScaler>();
			comboScaler.scaleFactor = 1.5f;
			comboScaler.scaleTime = 0.15f;

			icons = new List<List<GameObject>>();
			aSrc = Globals.mainCam.gameObject.GetComponent<AudioSource>();
			ringSchedule = new List<Vector2>();
			// Captured once here, so BuildRingSchedule steps from the player's cell at Awake, not
			// at the time it is called.
			pStartPos = Globals.GetGridPosition(Globals.playerObj.transform.position);
		}
	}

	/// <summary>
	/// Records for each entry the cell the player should be in. A dodgeable entry advances the cell
	/// one step only if it is first, or differs from the previous entry in due time or dodgeable
	/// flag; other entries repeat the current cell. Example: from (2,2), steps (0,+1) at 1s, (0,+1)
	/// at 1s and (-1,0) at 2s give (2,3), (2,3), (1,3).
	/// </summary>
	public void BuildRingSchedule(){
		// Clearing makes a repeated call rebuild the list rather than append to it.
		ringSchedule.Clear();
		Vector2 tarPos = pStartPos;
		Debug.Log("pStartPos " + pStartPos);
		for(int i=0; i<LevelPlayer.schedule.Count; i++){
			if(LevelPlayer.schedule[i].dodgeable){
				if(i == 0 || ((LevelPlayer.schedule[i].dueTime != LevelPlayer.schedule[i-1].dueTime) || LevelPlayer.schedule[i].dodgeable != LevelPlayer.schedule[i-1].dodgeable)){
					tarPos += moveDirMap[(int)LevelPlayer.schedule[i].moveDir];
				}
			}

			// Added for every entry, dodgeable or not, to keep indices aligned with the schedule
			// for SpawnRings.
			ringSchedule.Add(tarPos);
		}
	}

	/// <summary>
	/// Flashes an iconMat3 quad over the target for moveDir, tinted red on failure. It grows 1.75
	/// times and fades over 0.3 s, with a TimedObject lifetime of the same 0.3 s.
	/// </summary>
	public void SpawnRhythmEffect(bool success, RhythmUI.MoveDirectionEnum moveDir){
		
		GameObject effect = BuildIcon (iconMat3);

		if(!success){
			effect.GetComponent<Renderer>().material.color = Color.red;
		}

		if(moveDir != RhythmUI.MoveDirectionEnum.SHOOT){
			// A tiny -z offset keeps the flash off the target quad's exact depth.
			effect.transform.position = rhythmIconBase[(int)moveDir].transform.position + Vector3.back *0.001f;
		}
		else{
			effect.transform.position = rhythmIconShootBase.transform.position + Vector3.back * 0.001f;
		}

		Rescaler r = effect.AddComponent<Rescaler>();
		r.scaleTime = 0.3f;
		r.scaleFactor = 1.75f;
		Fader fader = effect.AddComponent<Fader>();
		fader.fadeTime = 0.30f;
		TimedObject timed = effect.AddComponent<TimedObject>();
		timed.lifetime = 0.30f;
		effect.layer = LayerMask.NameToLayer("UI");
	}

	/// <summary>
	/// Same flash as SpawnRhythmEffect, but using iconShootMat3 and always over the shoot target.
	/// </summary>
	public void SpawnRhythmShootEffect(bool success){
		
		GameObject effect = BuildIcon (iconShootMat3);
		
		if(!success){
			effect.GetComponent<Renderer>().material.color = Color.red;
		}

		effect.transform.position = rhythmIconShootBase.transform.position + Vector3.back * 0.001f;

		Rescaler r = effect.AddComponent<Rescaler>();
		r.scaleTime = 0.3f;
		r.scaleFactor = 1.75f;
		Fader fader = effect.AddComponent<Fader>();
		fader.fadeTime = 0.30f;
		TimedObject timed = effect.AddComponent<TimedObject>();
		timed.lifetime = 0.30f;
		effect.layer = LayerMask.NameToLayer("UI");
	}

	/// <summary>
	/// Sizes a quad like BuildIcon does, then drops it to screen y 0 at its own screen x and depth;
	/// Awake then moves it to the top of the screen.
	/// </summary>
	GameObject BuildIconShoot(Material mat){
		
		GameObject iconBase = GameObject.CreatePrimitive(PrimitiveType.Quad);
		iconBase.transform.position = Globals.playerObj.transform.position;
		iconBase.transform.rotation = Quaternion.LookRotation (Vector3.forward);
		iconBase.name = "rhythmIconShootBase"+nameCounter++;
		
		// Width in pixels, e.g. 1920 × 0.045 × 0.85 = 73.44 on a 1920-pixel screen; height is half
		// the bottom band times 0.85.
		XScale(iconBase,Screen.width * 0.045f *iconScaleFactor,Globals.playerObj.transform.position.z);
		YScale(iconBase,Screen.height * (Globals.Instance.bottomOffsetPerc / 100f) * 0.50f * iconScaleFactor, Globals.playerObj.transform.position.z);
		
		Vector3 iconPos = Globals.mainCam.WorldToScreenPoint(iconBase.transform.position);
		iconPos = new Vector3(iconPos.x, 0,iconPos.z);
		iconBase.transform.position = Globals.mainCam.ScreenToWorldPoint(iconPos);
		iconBase.transform.position += Vector3.back*0.015f;
		
		iconBase.transform.parent = Globals.mainCam.gameObject.transform;
		
		iconBase.GetComponent<Renderer>().material = mat;
		iconBase.layer = LayerMask.NameToLayer ("UI");
		
		return iconBase;
	}

	/// <summary>
	/// Creates a camera-parented UI quad at icon size, centred horizontally at one third of the
	/// bottom band's height, at bgPanel's distance from the camera. Example: a 1080-pixel screen
	/// with bottomOffsetPerc 20 has a 216-pixel band, so the icon sits at y 72.
	/// </summary>
	GameObject BuildIcon(Material mat){
		GameObject iconBase = GameObject.CreatePrimitive(PrimitiveType.Quad);
		iconBase.transform.position = Globals.playerObj.transform.position;
		iconBase.transform.rotation = Quaternion.LookRotation (Vector3.forward);
		iconBase.name = "rhythmIconBase"+nameCounter++;

		// Scaling happens while the quad is at the player's position, because XScale and YScale
		// move it to the player's depth and measure it there.
		XScale(iconBase,Screen.width * 0.045f*iconScaleFactor,Globals.playerObj.transform.position.z);
		YScale(iconBase,Screen.height * (Globals.Instance.bottomOffsetPerc / 100f) * 0.50f*iconScaleFactor, Globals.playerObj.transform.position.z);
		
		Vector3 iconPos = new Vector3(Screen.width/2f, Screen.height * (Globals.Instance.bottomOffsetPerc / 100f)/3f,Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - bgPanel.transform.position.z));
		iconBase.transform.position = Globals.mainCam.ScreenToWorldPoint(iconPos);
		iconBase.transform.position += Vector3.back*0.015f;

		iconBase.transform.parent = Globals.mainCam.gameObject.transform;

		iconBase.GetComponent<Renderer>().material = mat;
		iconBase.layer = LayerMask.NameToLayer ("UI");
		
		return iconBase;
	}

	/// <summary>
	/// Builds a moving icon for one entry: it starts at screen y 0 below the target for movDir (or
	/// the shoot target), 0.15 toward -z. Any direction other than SHOOT is tinted from dirCols,
	/// given a coloured dot and rotated like its target.
	/// </summary>
	GameObject BuildIcon(Material mat,RhythmUI.MoveDirectionEnum movDir){
		GameObject iconBase = GameObject.CreatePrimitive(PrimitiveType.Quad);
		if(movDir != RhythmUI.MoveDirectionEnum.SHOOT){
			iconBase.transform.position = rhythmIconBase[(int)movDir].transform.position;
		}
		else{
			iconBase.transform.position = rhythmIconShootBase.transform.position;
		}
		iconBase.transform.rotation = Quaternion.LookRotation (Vector3.forward);
		iconBase.name = "rhythmIconBase"+nameCounter++;

		XScale(iconBase,Screen.width * 0.045f*iconScaleFactor,Globals.playerObj.transform.position.z);
		YScale(iconBase,Screen.height * (Globals.Instance.bottomOffsetPerc / 100f) * 0.50f*iconScaleFactor, Globals.playerObj.transform.position.z);

		Vector3 iconPos = Globals.mainCam.WorldToScreenPoint(iconBase.transform.position);
		// Keeps the target's screen x and depth but moves to the bottom edge, so the icon starts
		// directly below its target.
		iconPos = new Vector3(iconPos.x, 0,iconPos.z);
		iconBase.transform.position = Globals.mainCam.ScreenToWorldPoint(iconPos);
		iconBase.transform.position += Vector3.back *0.15f;

		iconBase.transform.parent = Globals.mainCam.gameObject.transform;
		
		iconBase.layer = LayerMask.NameToLayer ("UI");

		iconBase.GetComponent<Renderer>().material = mat;
		if(movDir != RhythmUI.MoveDirectionEnum.SHOOT){
			iconBase.GetComponent<Renderer>().material.color = dirCols[(int)movDir];

			// The dot sits 0.7 units from the centre in the step direction and is parented so that
			// it follows the icon.
			GameObject dot = Object.Instantiate (dotFab);
			dot.transform.position = iconBase.transform.position + Vector3.back *0.1f + moveDirMap2[(int)movDir] * 0.7f;
			dot.transform.parent = iconBase.transform;
			
			dot.GetComponent<Renderer>().material.color = dotCols[(int) movDir];
			
			// A direction without a case keeps the default orientation, as rhythmIconBase[0] does
			// in Awake.
			switch(movDir){
			case RhythmUI.MoveDirectionEnum.LEFT:
				iconBase.transform.Rotate (Vector3.forward,90);
				break;
				
			case RhythmUI.MoveDirectionEnum.DOWN:
				iconBase.transform.Rotate (Vector3.forward,180);
				break;
				
			case RhythmUI.MoveDirectionEnum.RIGHT:
				iconBase.transform.Rotate (Vector3.forward,-90);
				break;
			}
		}
		
		return iconBase;
	}


	/// <summary>
	/// Creates the background band: full screen width, bottomOffsetPerc percent of screen height,
	/// centred in the bottom of the screen. With 1080 pixels and 20 percent it is 216 pixels tall
	/// and centred at y 108.
	/// </summary>
	void BuildBG(){

		bgPanel = GameObject.CreatePrimitive(PrimitiveType.Quad);
		bgPanel.transform.position = Globals.playerObj.transform.position;
		bgPanel.transform.rotation = Quaternion.LookRotation (Vector3.forward);
		bgPanel.name = "bgPanel";
		
		XScale(bgPanel,Screen.width * 1.00f,Globals.playerObj.transform.position.z);
		YScale(bgPanel, Screen.height * (Globals.Instance.bottomOffsetPerc / 100f), Globals.playerObj.transform.position.z);
		
		// The depth is the camera-to-panel z distance; the panel's z is the player's after XScale
		// and YScale.
		Vector3 panelPos = new Vector3(Screen.width/2f, Screen.height * (Globals.Instance.bottomOffsetPerc / 100f)/2f,Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - bgPanel.transform.position.z));
		bgPanel.transform.position = Globals.mainCam.ScreenToWorldPoint (panelPos) + Vector3.back*0.20f;
		
		bgPanel.transform.parent = Globals.mainCam.gameObject.transform;
		
		bgPanel.GetComponent<Renderer>().material = Resources.Load ("Materials/RhythmBG")as Material;
		
	}

	/// <summary>
	/// Recounts the whole schedule each frame. A hit adds one; a miss resets the count only once
	/// its due time plus the input threshold has passed. Every comboed entry adds one; an entry that
	/// repeats the time and dodgeable flag of the one before is not taken as a miss, so a missed
	/// chord resets the count once.
	/// </summary>
	void ShowCombo(){
		int combo = 0;

		float lastDueTime = -1;
		bool lastDodgeable = false;
		for(int i=0; i<LevelPlayer.schedule.Count; i++){
			// && binds tighter than ||, so this reads: comboed || (expired && dodgeable && starts
			// a new group). A comboed entry therefore counts even when it repeats the previous
			// entry's time.
			if(LevelPlayer.schedule[i].comboed || LevelPlayer.schedule[i].dueTime + ShipInputReader.Instance.threshold <= MyTime.time && LevelPlayer.schedule[i].dodgeable && (LevelPlayer.schedule[i].dodgeable != lastDodgeable || LevelPlayer.schedule[i].dueTime != lastDueTime))
			{
				if(LevelPlayer.schedule[i].comboed){
					combo++;
				}
				else{
					combo = 0;
				}
			}
			// Tracked for every entry, non-dodgeable ones included, so the group test always
			// compares with the immediate predecessor.
			lastDueTime = LevelPlayer.schedule[i].dueTime;
			lastDodgeable = LevelPlayer.schedule[i].dodgeable;
		}


		// The text only changes when the count changes; a count of 3 shows x3 and bounces, while a
		// count of 2 or less clears the text.
		if(prevCombo != combo){
			if(combo > 2){
				comboText.text = "x" + combo;
				comboScaler.DoBounce();
			}
			else{
				comboText.text = string.Empty;
			}
		}
		prevCombo = combo;
	}
	

	void Update () {

		ShowCombo();

		// At most one entry is handled per frame, once the audio time plus leadTime reaches its
		// due time, so entries due together spawn on consecutive frames.
		if(schedIdx < LevelPlayer.schedule.Count && aSrc.time + leadTime >= LevelPlayer.schedule[schedIdx].dueTime){
			if(LevelPlayer.schedule[schedIdx].dodgeable){
				GameObject iconBase = rhythmIconShootBase;
				if(LevelPlayer.schedule[schedIdx].moveDir != RhythmUI.MoveDirectionEnum.SHOOT){
					iconBase = rhythmIconBase[(int)LevelPlayer.schedule[schedIdx].moveDir];
				}
				Material m = iconMat2;

				// Shoot enemies send the icon to the shoot target with the shoot material,
				// whatever their direction; BuildIcon still tints the icon and starts it below
				// that direction's target.
				if(LevelPlayer.schedule[schedIdx].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT || LevelPlayer.schedule[schedIdx].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT_BOSS){
					iconBase = rhythmIconShootBase;
					m = iconShootMat2;
				}

				GameObject go = BuildIcon(m,LevelPlayer.schedule[schedIdx].moveDir);
				LerpToTarget l = go.AddComponent<LerpToTarget>();
				l.target = iconBase;
				l.tarOffset = Vector3.back*0.010f;
				// Travel time is the time left until due, clamped to between 0.01 s and leadTime.
				// Example: leadTime 2, due at 10 s, audio at 8.5 s gives 1.5; an entry that is
				// already late gets 0.01.
				l.finishTime = Mathf.Min(leadTime,Mathf.Max(0.01f,LevelPlayer.schedule[schedIdx].dueTime - aSrc.time));
				// Indexing icons[schedIdx] right after Add works only because each branch adds
				// exactly one list per entry.
				icons.Add (new List<GameObject>());
				icons[schedIdx].Add (go);



				// Rings appear once per group, using the same new-group test as BuildRingSchedule.
				if((schedIdx == 0) || ((LevelPlayer.schedule[schedIdx].dueTime != LevelPlayer.schedule[schedIdx-1].dueTime) || (LevelPlayer.schedule[schedIdx].dodgeable && LevelPlayer.schedule[schedIdx].dodgeable != LevelPlayer.schedule[schedIdx-1].dodgeable))){

					// Skipped when BuildRingSchedule has not run or covers fewer entries than have
					// been passed.
					if(schedIdx < ringSchedule.Count){
						
						Debug.Log("Ring spawn: " + LevelPlayer.schedule[schedIdx].moveDir + " index " + schedIdx);
						// Rings live for the icon's travel time.
						SpawnRings(LevelPlayer.schedule[schedIdx],l.finishTime);
					}
				}
			}
			else{
				icons.Add (new List<GameObject>());

			}
			schedIdx++;
		}
	}

	/// <summary>
	/// Reads ringSchedule at the field schedIdx rather than using node, so it must be called before
	/// Update increments schedIdx. Spawns a fixed ring at the cell, plus a second ring 2.5 times
	/// larger and 0.02 further toward -z that Rescaler scales by 0.4, the inverse of 2.5, over the
	/// lifetime. Only the second ring is tinted.
	/// </summary>
	void SpawnRings(LevelPlayer.schedule_node_t node, float lifeTime){
		
		Transform parent = Globals.mainCam.gameObject.transform;
		
		GameObject newRingBase = Object.Instantiate(ringBase);
		
		newRingBase.transform.position = Globals.GetWorldGridPosition(ringSchedule[schedIdx]) + Vector3.back*0.10f;
		
		TimedObject to = newRingBase.AddComponent<TimedObject>();
		to.lifetime = lifeTime;
		
		newRingBase.transform.parent = parent;
		
		newRingBase = Object.Instantiate(ringBase);
		
		newRingBase.transform.position = Globals.GetWorldGridPosition(ringSchedule[schedIdx]) + Vector3.back*0.12f;
		
		newRingBase.transform.localScale *= 2.5f;
		
		Rescaler r = newRingBase.AddComponent<Rescaler>();
		r.scaleFactor = 0.4f;
		r.scaleTime = lifeTime;
		
		TimedObject to2 = newRingBase.AddComponent<TimedObject>();
		to2.lifetime = lifeTime;
		
		newRingBase.transform.parent = parent;
		
		if(node.moveDir != RhythmUI.MoveDirectionEnum.SHOOT){
			newRingBase.GetComponent<Renderer>().material.color = dirCols[(int)node.moveDir];
		}
		else{
			newRingBase.GetComponent<Renderer>().material.color = Color.yellow;
		}
	}

	/// <summary>
	/// Sets the x scale so the quad's projected width equals width pixels. It moves the object to
	/// playerZ, projects its left and right bound edges, and multiplies the scale by target over
	/// measured; e.g. 73.44 wanted and 100 measured gives 0.7344. The z change is kept.
	/// </summary>
	void XScale(GameObject go, float width, float playerZ){
		//scale the fill to fit the given width
		go.transform.position = new Vector3 (go.transform.position.x,go.transform.position.y,playerZ);
		Vector3 leftPoint = go.transform.position + Vector3.left * go.GetComponent<Renderer>().bounds.extents.x;
		Vector3 rightPoint = go.transform.position + Vector3.right * go.GetComponent<Renderer>().bounds.extents.x;
		Vector3 leftScreenPoint = Globals.mainCam.WorldToScreenPoint(leftPoint);
		Vector3 rightScreenPoint = Globals.mainCam.WorldToScreenPoint(rightPoint);
		float dist = Mathf.Abs(leftScreenPoint.x - rightScreenPoint.x);
		float scaleFactor = width / dist;
		go.transform.localScale = new Vector3 (go.transform.localScale.x * scaleFactor,go.transform.localScale.y,go.transform.localScale.z);
	}

	/// <summary>
	/// Works like XScale for height, using the top and bottom bound edges and screen y.
	/// </summary>
	void YScale(GameObject go, float height, float playerZ){
		//scale the fill to fit the given height
		go.transform.position = new Vector3 (go.transform.position.x,go.transform.position.y,playerZ);
		Vector3 upPoint = go.transform.position + Vector3.up * go.GetComponent<Renderer>().bounds.extents.y;
		Vector3 downPoint = go.transform.position + Vector3.down * go.GetComponent<Renderer>().bounds.extents.y;
		Vector3 upScreenPoint = Globals.mainCam.WorldToScreenPoint(upPoint);
		Vector3 downScreenPoint = Globals.mainCam.WorldToScreenPoint(downPoint);
		float dist = Mathf.Abs(upScreenPoint.y - downScreenPoint.y);
		float scaleFactor = height / dist;
		go.transform.localScale = new Vector3 (go.transform.localScale.x,go.transform.localScale.y * scaleFactor,go.transform.localScale.z);
	}
}
