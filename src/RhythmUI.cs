/*
 * Builds and runs a rhythm HUD. It draws a background strip along the bottom of the screen with a
 * fixed move icon and a fixed shoot icon on it. For each upcoming dodgeable entry in
 * LevelPlayer.schedule, it sends a pair of icons in from both screen edges so they meet the fixed
 * icon at the entry's due time. BuildRingSchedule precomputes the grid cell the player should be
 * on after each entry; Update marks those cells with rings and IsMoveSuccessful checks positions
 * against them. ShowCombo rescans the schedule every frame to keep combo, maxCombo and score
 * current. Awake must run first, since it creates the objects and lists everything else reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class RhythmUI : MonoBehaviour {
	/// <summary>
	/// Declaration order is the index used into moveDirMap, moveDirMap2, dirCols and dotCols; SHOOT
	/// is 4, which has a zero vector but no colour entry, so colour lookups check for SHOOT first.
	/// </summary>
	public enum MoveDirectionEnum{ 
		UP = 0, DOWN,LEFT,RIGHT,SHOOT
	};
	[HideInInspector]
	public int score = 2425650;
	public List<Texture2D> arrowIcons;
	Font sectionFont;
	Material sectionMat, sectionMatBad;
	public Material iconMat1, iconMat2, iconMat3;
	public Material iconShootMat1, iconShootMat2, iconShootMat3;
	public GameObject ringBase;
	public GameObject dotFab;
	public static RhythmUI Instance;
	[HideInInspector]
	public int maxCombo;
	GameObject bgPanel;
	GameObject rhythmIconBase, rhythmIconShootBase;
	/// <summary>
	/// Grid step for each MoveDirectionEnum value; SHOOT adds nothing, so its ring stays on the
	/// previous cell.
	/// </summary>
	Vector2[] moveDirMap = new Vector2[]{
		new Vector2(0,1),new Vector2(0,-1), new Vector2(-1,0), new Vector2(1,0), new Vector2(0,0)
	};
	/// <summary>
	/// World-space counterpart of moveDirMap, used to push the dot toward the move direction on a
	/// sliding icon.
	/// </summary>
	Vector3[] moveDirMap2 = new Vector3[]{
		new Vector3(0,1,0),new Vector3(0,-1,0), new Vector3(-1,0,0), new Vector3(1,0,0), new Vector3(0,0,0)
	};
	float iconScaleFactor = 0.85f;
	/// <summary>
	/// Only four entries, covering UP to RIGHT.
	/// </summary>
	Color[] dirCols = new Color[]{
		Color.cyan, Color.green, Color.blue,Color.red
	};
	Color[] dotCols = new Color[]{
		new Color(1,0,0.85f,1), Color.blue, Color.yellow, Color.cyan
	};
	/// <summary>
	/// Index of the next schedule entry whose icons have not been spawned yet; it only increases,
	/// one step per handled entry.
	/// </summary>
	int schedIdx;
	[HideInInspector]
	public List<List<GameObject>> icons;
	/// <summary>
	/// Seconds before an entry's due time at which its icons spawn; it also caps how long they take
	/// to arrive.
	/// </summary>
	public float leadTime;
	AudioSource aSrc;
	public static int nameCounter;
	/// <summary>
	/// One grid cell per schedule entry, filled by BuildRingSchedule.
	/// </summary>
	public List<Vector2> ringSchedule;
	[HideInInspector]
	public Vector2 pStartPos;
	TextMesh comboText;
	BouncyScaler comboScaler;
	/// <summary>
	/// Combo value from the previous frame; score and combo text only change when the new count
	/// differs.
	/// </summary>
	int prevCombo;
	string[] sectionSuccess = new string[]{
		"Excellent!",
		"Great!",
		"Amazing!",
		"Fantastic!",
		"Cool!",
		"Awesome!",
		"Perfect!",
		"Wonderful!"
	};
	string[] sectionFailed = new string[]{
		"Almost!",
		"Keep Going!",
		"Boo!",
		"Mulligan"
	};
	/// <summary>
	/// BuildBG must come before BuildIcon and BuildIconShoot, because icon depth is taken from
	/// bgPanel's position.
	/// </summary>
	void Awake(){
		if(enabled){
			Instance = this;
			BuildBG();
			rhythmIconBase = BuildIcon(iconMat1);
			rhythmIconShootBase = BuildIconShoot(iconShootMat1);
			comboText = Globals.CreateTextObject((Font)Resources.Load("Fonts/calibri"),(Material)Resources.Load("Fonts/calibri_mat")).GetComponent<TextMesh>();
			// Places the combo text up and to the right of the move icon, shifted one unit along
			// -z.
			comboText.gameObject.transform.position = rhythmIconBase.transform.position+Vector3.up*2.5f+Vector3.right*2.5f+Vector3.back*1;
			comboText.alignment = TextAlignment.Center;
			comboText.anchor = TextAnchor.LowerLeft;
			comboText.text = string.Empty;
			comboText.gameObject.transform.localScale*=0.15f;
			// Parenting to the camera keeps the text fixed on screen while the camera moves.
			comboText.gameObject.transform.parent = Globals.mainCam.gameObject.transform;
			comboText.gameObject.GetComponent<Renderer>().material.color = Color.yellow;
			comboScaler = comboText.gameObject.AddComponent<BouncyScaler>();
			comboScaler.scaleFactor = 1.5f;
			comboScaler.scaleTime = 0.15f;
			icons = new List<List<GameObject>>();
			aSrc = Globals.mainCam.gameObject.GetComponent<AudioSource>();
			ringSchedule = new List<Vector2>();
			pStartPos = Globals.GetGridPosition(Globals.playerObj.transform.position);
			sectionFont = (Font)Resources.Load("Fonts/calibri");
			sectionMat = (Material)Resources.Load("Fonts/calibri_yellow");
			sectionMatBad = (Material)Resources.Load("Fonts/calibri_red");
			score = 0;
			maxCombo = 0;
		}
	}
	/// <summary>
	/// Converts tarPos to a grid cell and compares x and y exactly with the precomputed cell for
	/// entry rIdx; an index at or past the end of ringSchedule gives false.
	/// </summary>
	public bool IsMoveSuccessful(Vector3 tarPos, int rIdx){
		Vector3 pos = Globals.GetGridPosition(tarPos);
		if(rIdx<ringSchedule.Count){
			if(pos.x == ringSchedule[rIdx].x){
				if(pos.y == ringSchedule[rIdx].y){
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Shows a random success phrase at a random point in the middle 60% of the grid, tilted up to
	/// 25 degrees, and removes it after 2.5 s.
	/// </summary>
	public void SectionGood(){
		GameObject textObj = Globals.CreateTextObject(sectionFont,sectionMat);
		textObj.GetComponent<TextMesh>().text = sectionSuccess[Random.Range(0,sectionSuccess.Length)];
		textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		textObj.GetComponent<TextMesh>().alignment = TextAlignment.Center;
		textObj.transform.localScale*=0.3f;
		textObj.AddComponent<BouncyScaler>();
		textObj.transform.position = Globals.GetWorldGridPosition(new Vector2(Random.Range(Globals.Instance.cols*0.2f,Globals.Instance.cols*0.8f),Random.Range(Globals.Instance.rows*0.2f,Globals.Instance.rows*0.8f)));
		textObj.transform.Rotate(Vector3.forward,Random.Range(-25,25));
		textObj.AddComponent<TimedObject>().lifetime = 2.5f;
		textObj.AddComponent<CheckPointText>().shrinkTime = 2.0f;
		// The Overscale target is read before the final shrink, so it grows from 1% to full size
		// with a 1.2× overshoot; from a scale of 0.3 it goes 0.003 → 0.36 → 0.3.
		Overscale o = textObj.AddComponent<Overscale>();
		o.tarScale = textObj.transform.localScale;
		o.overScale = textObj.transform.localScale*1.2f;
		o.scaleTime = 0.185f;
		o.overTime = 0.15f;
		textObj.transform.localScale*=0.01f;
	}
	/// <summary>
	/// Same as SectionGood, but uses the red material and the failure phrases.
	/// </summary>
	public void SectionBad(){
		GameObject textObj = Globals.CreateTextObject(sectionFont,sectionMatBad);
		textObj.GetComponent<TextMesh>().text = sectionFailed[Random.Range(0,sectionFailed.Length)];
		textObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		textObj.GetComponent<TextMesh>().alignment = TextAlignment.Center;
		textObj.transform.localScale*=0.3f;
		textObj.AddComponent<BouncyScaler>();
		textObj.transform.position = Globals.GetWorldGridPosition(new Vector2(Random.Range(Globals.Instance.cols*0.2f,Globals.Instance.cols*0.8f),Random.Range(Globals.Instance.rows*0.2f,Globals.Instance.rows*0.8f)));
		textObj.transform.Rotate(Vector3.forward,Random.Range(-25,25));
		textObj.AddComponent<TimedObject>().lifetime = 2.5f;
		textObj.AddComponent<CheckPointText>().shrinkTime = 2.0f;
		Overscale o = textObj.AddComponent<Overscale>();
		o.tarScale = textObj.transform.localScale;
		o.overScale = textObj.transform.localScale*1.2f;
		o.scaleTime = 0.185f;
		o.overTime = 0.15f;
		textObj.transform.localScale*=0.01f;
	}
	/// <summary>
	/// Walks the schedule from the player's current cell. A dodgeable entry moves the cell only
	/// when it starts a new group: it is the first entry, or its due time or dodgeable flag differs
	/// from the previous entry. Every entry appends a cell, so ringSchedule indices match schedule
	/// indices. Example: start (5,2); UP at 1.0, LEFT at 1.0, a non-dodgeable entry, then RIGHT at
	/// 2.0 gives (5,3),(5,3),(5,3),(6,3).
	/// </summary>
	public void BuildRingSchedule(){
		ringSchedule.Clear();
		pStartPos = Globals.GetGridPosition(Globals.playerObj.transform.position);
		Vector2 tPos = pStartPos;
		Debug.Log("pStartPos "+pStartPos);
		for(int i=0;i<LevelPlayer.schedule.Count;i++){
			if(LevelPlayer.schedule[i].dodgeable){
				if(i==0 || LevelPlayer.schedule[i].dueTime != LevelPlayer.schedule[i-1].dueTime || LevelPlayer.schedule[i].dodgeable != LevelPlayer.schedule[i-1].dodgeable)
					tPos+=moveDirMap[(int)LevelPlayer.schedule[i].moveDir];
			}
			ringSchedule.Add(tPos);
		}
	}
	/// <summary>
	/// Flashes the move icon: a copy sits just in front of the base, is tinted red on failure,
	/// grows to 1.75× and fades over 0.3 s, and is then removed.
	/// </summary>
	public void SpawnRhythmEffect(bool success,MoveDirectionEnum moveDir){
		GameObject icon = BuildIcon(iconMat3);
		if(!success)
			icon.GetComponent<Renderer>().material.color = Color.red;
		icon.transform.position = rhythmIconBase.transform.position+Vector3.back*0.001f;
		Rescaler r = icon.AddComponent<Rescaler>();
		r.scaleTime = 0.3f;
		r.scaleFactor = 1.75f;
		Fader f = icon.AddComponent<Fader>();
		f.fadeTime = 0.3f;
		icon.AddComponent<TimedObject>().lifetime = 0.3f;
	}
	/// <summary>
	/// Same flash as SpawnRhythmEffect, placed over the shoot icon.
	/// </summary>
	public void SpawnRhythmShootEffect(bool success){
		GameObject icon = BuildIcon(iconShootMat3);
		if(!success)
			icon.GetComponent<Renderer>().material.color = Color.red;
		icon.transform.position = rhythmIconShootBase.transform.position+Vector3.back*0.001f;
		Rescaler r = icon.AddComponent<Rescaler>();
		r.scaleTime = 0.3f;
		r.scaleFactor = 1.75f;
		Fader f = icon.AddComponent<Fader>();
		f.fadeTime = 0.3f;
		icon.AddComponent<TimedObject>().lifetime = 0.3f;
	}
	/// <summary>
	/// Same layout as BuildIcon, but centred at 2.3/3 of the strip height instead of 1/3. Example:
	/// with screen height 1000 and bottomOffsetPerc 20, the strip is 200 px, the move icon sits at
	/// y≈66.7, the shoot icon at y≈153.3, and both are 200×0.5×0.85 = 85 px tall.
	/// </summary>
	GameObject BuildIconShoot(Material mat){
		GameObject iconBase = GameObject.CreatePrimitive(PrimitiveType.Quad);
		iconBase.transform.position = Globals.playerObj.transform.position;
		iconBase.transform.rotation = Quaternion.LookRotation(Vector3.forward);
		iconBase.name = "rhythmIconShootBase"+nameCounter++;
		XScale(iconBase,Screen.width*0.045f*iconScaleFactor,Globals.playerObj.transform.position.z);
		YScale(iconBase,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)*0.5f*iconScaleFactor,Globals.playerObj.transform.position.z);
		// A screen point's z is its distance from the camera, so this puts the icon in bgPanel's
		// plane.
		Vector3 iconPos = new Vector3(Screen.width*0.5f,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)/3f*2.3f,Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - bgPanel.transform.position.z));
		iconBase.transform.position = Globals.mainCam.ScreenToWorldPoint(iconPos);
		// Offset 0.015 along -z from the panel plane.
		iconBase.transform.position += Vector3.back*0.015f;
		iconBase.transform.parent = Globals.mainCam.gameObject.transform;
		iconBase.GetComponent<Renderer>().material = mat;
		return iconBase;
	}
	GameObject BuildIcon(Material mat){
		GameObject iconBase = GameObject.CreatePrimitive(PrimitiveType.Quad);
		iconBase.transform.position = Globals.playerObj.transform.position;
		iconBase.transform.rotation = Quaternion.LookRotation(Vector3.forward);
		iconBase.name = "rhythmIconBase"+nameCounter++;
		XScale(iconBase,Screen.width*0.045f*iconScaleFactor,Globals.playerObj.transform.position.z);
		YScale(iconBase,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)*0.5f*iconScaleFactor,Globals.playerObj.transform.position.z);
		Vector3 iconPos = new Vector3(Screen.width*0.5f,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)/3f,Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - bgPanel.transform.position.z));
		iconBase.transform.position = Globals.mainCam.ScreenToWorldPoint(iconPos);
		iconBase.transform.position += Vector3.back*0.015f;
		iconBase.transform.parent = Globals.mainCam.gameObject.transform;
		iconBase.GetComponent<Renderer>().material = mat;
		return iconBase;
	}
	/// <summary>
	/// Variant used for sliding icons. Non-SHOOT moves get a tint from dirCols and a child dot
	/// offset 0.7 units toward the move direction; SHOOT keeps the material colour and gets no dot.
	/// </summary>
	GameObject BuildIcon(Material mat,MoveDirectionEnum movDir){
		GameObject iconBase = GameObject.CreatePrimitive(PrimitiveType.Quad);
		iconBase.transform.position = Globals.playerObj.transform.position;
		iconBase.transform.rotation = Quaternion.LookRotation(Vector3.forward);
		iconBase.name = "rhythmIconBase"+nameCounter++;
		XScale(iconBase,Screen.width*0.045f*iconScaleFactor,Globals.playerObj.transform.position.z);
		YScale(iconBase,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)*0.5f*iconScaleFactor,Globals.playerObj.transform.position.z);
		Vector3 iconPos = new Vector3(Screen.width*0.5f,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)/3f,Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - bgPanel.transform.position.z));
		iconBase.transform.position = Globals.mainCam.ScreenToWorldPoint(iconPos);
		iconBase.transform.position += Vector3.back*0.015f;
		iconBase.transform.parent = Globals.mainCam.gameObject.transform;
		iconBase.GetComponent<Renderer>().material = mat;
		if(movDir != MoveDirectionEnum.SHOOT){
			// Renderer.material gives this object its own material instance, so the tint leaves
			// the shared iconMat2 unchanged.
			iconBase.GetComponent<Renderer>().material.color = dirCols[(int)movDir];
			GameObject dot = Object.Instantiate(dotFab);
			dot.transform.position = iconBase.transform.position+Vector3.back*0.1f+moveDirMap2[(int)movDir]*0.7f;
			dot.transform.parent = iconBase.transform;
			dot.GetComponent<Renderer>().material.color = dotCols[(int)movDir];
		}
		return iconBase;
	}
	/// <summary>
	/// Sizes a quad to the full screen width and to bottomOffsetPerc percent of the screen height,
	/// then centres it vertically within that bottom strip.
	/// </summary>
	void BuildBG(){
		bgPanel = GameObject.CreatePrimitive(PrimitiveType.Quad);
		bgPanel.transform.position = Globals.playerObj.transform.position;
		bgPanel.transform.rotation = Quaternion.LookRotation(Vector3.forward);
		bgPanel.name = "bgPanel";
		XScale(bgPanel,Screen.width,Globals.playerObj.transform.position.z);
		YScale(bgPanel,Screen.height*(Globals.Instance.bottomOffsetPerc/100f),Globals.playerObj.transform.position.z);
		// YScale has just set the panel's z to the player's, so this distance is the player's
		// distance from the camera.
		Vector3 panelPos = new Vector3(Screen.width*0.5f,Screen.height*(Globals.Instance.bottomOffsetPerc/100f)/2f,Mathf.Abs(Globals.mainCam.gameObject.transform.position.z - bgPanel.transform.position.z));
		bgPanel.transform.position = Globals.mainCam.ScreenToWorldPoint(panelPos)+Vector3.back*0.2f;
		bgPanel.transform.parent = Globals.mainCam.gameObject.transform;
		bgPanel.GetComponent<Renderer>().material = (Material)Resources.Load("Materials/RhythmBG");
	}
	/// <summary>
	/// Recounts from the start of the schedule each frame. A comboed entry adds one and can raise
	/// maxCombo. A dodgeable entry that leads a group and whose due time plus the input threshold
	/// has passed, without being comboed, resets the count to 0. Any other entry leaves the count
	/// alone. Example: comboed, comboed, missed, comboed gives combo 1 and maxCombo 2.
	/// </summary>
	void ShowCombo(){
		int combo = 0;
		float lastTime = -1;
		bool lastDodgeable = false;
		for(int i=0;i<LevelPlayer.schedule.Count;i++){
			if(LevelPlayer.schedule[i].comboed || (LevelPlayer.schedule[i].dueTime+ShipInputReader.Instance.threshold <= MyTime.time && LevelPlayer.schedule[i].dodgeable && (LevelPlayer.schedule[i].dodgeable != lastDodgeable || LevelPlayer.schedule[i].dueTime != lastTime))){
				if(LevelPlayer.schedule[i].comboed){
					combo++;
					if(combo > maxCombo)
						maxCombo = combo;
				}
				else combo=0;
			}
			// The previous entry is tracked whether or not it was counted, so only the first entry
			// of a simultaneous dodgeable group can reset the combo.
			lastTime = LevelPlayer.schedule[i].dueTime;
			lastDodgeable = LevelPlayer.schedule[i].dodgeable;
		}
		// Score is added once per change to a positive count, not per frame; reaching combo 3 adds
		// 100+3×50 = 250. The text shows only from 3 upward.
		if(prevCombo!=combo){
			if(combo > 0){
				score+=100+combo*50;
				Debug.Log("score "+score);
			}
			if(combo > 2){
				comboText.text = "x"+combo;
				comboScaler.DoBounce();
			}
			else comboText.text = string.Empty;
		}
		prevCombo = combo;
	}
	/// <summary>
	/// Handles at most one schedule entry per frame; entries that come due in the same frame are
	/// picked up on later frames.
	/// </summary>
	void Update(){
		ShowCombo();
		if(schedIdx < LevelPlayer.schedule.Count){
			// aSrc.time is the playback position of the camera's audio source in seconds, so due
			// times are measured against the track.
			if(aSrc.time + leadTime >= LevelPlayer.schedule[schedIdx].dueTime){
				if(LevelPlayer.schedule[schedIdx].dodgeable){
					GameObject iconBase = rhythmIconBase;
					Material mat2 = iconMat2;
					// Shooting enemies use the shoot icon row and its material.
					if(LevelPlayer.schedule[schedIdx].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT
					|| LevelPlayer.schedule[schedIdx].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT_BOSS){
						iconBase = rhythmIconShootBase;
						mat2 = iconShootMat2;
					}
					GameObject icon1 = BuildIcon(mat2,LevelPlayer.schedule[schedIdx].moveDir);
					GameObject icon2 = BuildIcon(mat2,LevelPlayer.schedule[schedIdx].moveDir);
					Vector3 edgePos = new Vector3(0,0,Mathf.Abs(iconBase.transform.position.z - Globals.mainCam.gameObject.transform.position.z));
					Vector3 edgePos2 = new Vector3(0,Screen.width,Mathf.Abs(iconBase.transform.position.z - Globals.mainCam.gameObject.transform.position.z));
					edgePos = Globals.mainCam.ScreenToWorldPoint(edgePos);
					edgePos2 = Globals.mainCam.ScreenToWorldPoint(edgePos2);
					// Half the world length of Screen.width pixels at the icon's depth, plus the
					// icon's half-width, starts each icon just beyond the left or right screen
					// edge.
					float maxPos =  Vector3.Distance(edgePos,edgePos2)/2f + icon1.GetComponent<Renderer>().bounds.extents.x;
					icon1.transform.position = iconBase.transform.position+Vector3.right*maxPos;
					icon2.transform.position = iconBase.transform.position+Vector3.left*maxPos;
					LerpToTarget l;
					l = icon1.AddComponent<LerpToTarget>();
					l.target = iconBase;
					l.tarOffset = Vector3.back*0.01f;
					// Remaining time to the due time, clamped to [0.01, leadTime]. Example:
					// leadTime 2, due 10.0, audio 8.3 gives 1.7; audio already past the due time
					// gives 0.01.
					l.finishTime = Mathf.Min(leadTime,Mathf.Max(0.01f,LevelPlayer.schedule[schedIdx].dueTime-aSrc.time));
					AddLerpOffset(l,LevelPlayer.schedule[schedIdx].moveDir);
					l = icon2.AddComponent<LerpToTarget>();
					l.target = iconBase;
					l.tarOffset = Vector3.back*0.01f;
					l.finishTime = Mathf.Min(leadTime,Mathf.Max(0.01f,LevelPlayer.schedule[schedIdx].dueTime-aSrc.time));
					AddLerpOffset(l,LevelPlayer.schedule[schedIdx].moveDir);
					// Appending then indexing with schedIdx relies on icons.Count equalling
					// schedIdx, which holds because each handled entry adds exactly one list.
					icons.Add(new List<GameObject>());
					icons[schedIdx].Add(icon1);
					icons[schedIdx].Add(icon2);
					//spawn rings for players path
					if(schedIdx==0 || LevelPlayer.schedule[schedIdx].dueTime != LevelPlayer.schedule[schedIdx-1].dueTime 
						|| (LevelPlayer.schedule[schedIdx].dodgeable && LevelPlayer.schedule[schedIdx].dodgeable != LevelPlayer.schedule[schedIdx-1].dodgeable)){
						if(schedIdx < ringSchedule.Count){ //schedIdx may have increased during battle
							Debug.Log("Ring spawn: "+LevelPlayer.schedule[schedIdx].moveDir+" index "+schedIdx);
							// l is icon2's mover here; both movers share the same finishTime, so
							// the rings last exactly as long as the icons take to arrive.
							SpawnRings(LevelPlayer.schedule[schedIdx],l.finishTime);
						}
					}
				}
				else{
					icons.Add(new List<GameObject>());
				}
				schedIdx++;
			}
		}
	}
	/// <summary>
	/// UP and DOWN get ±0.5 along world up, RIGHT and LEFT ±0.25; SHOOT matches no case, so
	/// lerpOffset keeps whatever value the component already holds.
	/// </summary>
	void AddLerpOffset(LerpToTarget ltt,MoveDirectionEnum moveDir){
		ltt.offsetEndPerc = 0.9f;
		float forwardOffset = 0.5f;
		float sideOffset = 0.25f;
		switch(moveDir){
		case MoveDirectionEnum.UP: ltt.lerpOffset = Vector3.up*forwardOffset; break;
		case MoveDirectionEnum.RIGHT: ltt.lerpOffset = Vector3.up*sideOffset; break;
		case MoveDirectionEnum.DOWN: ltt.lerpOffset = Vector3.up*-forwardOffset; break;
		case MoveDirectionEnum.LEFT: ltt.lerpOffset = Vector3.up*-sideOffset; break;
		}
	}
	/// <summary>
	/// Places two rings on the cell ringSchedule[schedIdx]: one at normal size, and one 2.5× larger
	/// behind it that rescales by 0.4 over lifeTime, ending at its own starting size. Both are
	/// removed after lifeTime. The position comes from the schedIdx field, not from node, so
	/// callers must call this while schedIdx still points at node.
	/// </summary>
	void SpawnRings(LevelPlayer.schedule_node_t node,float lifeTime){
		Transform parent = Globals.mainCam.gameObject.transform;
		GameObject ring = Object.Instantiate(ringBase);
		ring.transform.position = Globals.GetWorldGridPosition(ringSchedule[schedIdx])+Vector3.back*0.1f;
		ring.AddComponent<TimedObject>().lifetime = lifeTime;
		ring.transform.parent = parent;
		ring = Object.Instantiate(ringBase);
		ring.transform.position = Globals.GetWorldGridPosition(ringSchedule[schedIdx])+Vector3.back*0.12f;
		ring.transform.localScale *= 2.5f;
		Rescaler r = ring.AddComponent<Rescaler>();
		r.scaleFactor = 0.4f;
		r.scaleTime = lifeTime;
		ring.AddComponent<TimedObject>().lifetime = lifeTime;
		ring.transform.parent = parent;
		// Only the larger ring is tinted; SHOOT falls back to yellow because dirCols has no entry
		// for it.
		if(node.moveDir != MoveDirectionEnum.SHOOT)
			ring.GetComponent<Renderer>().material.color = dirCols[(int)node.moveDir];
		else ring.GetComponent<Renderer>().material.color = Color.yellow;
	}
	/// <summary>
	/// Moves go to the player's depth, then projects the left and right edges of its bounds to
	/// screen space to get its current pixel width. It multiplies the x scale by desired/current; a
	/// quad showing 50 px with width 100 doubles its x scale.
	/// </summary>
	void XScale(GameObject go, float width,float playerZ){
		go.transform.position = new Vector3(go.transform.position.x,go.transform.position.y,playerZ);
		Vector3 extentsPos1 = go.transform.position+Vector3.left*go.GetComponent<Renderer>().bounds.extents.x;
		Vector3 extentsPos2 = go.transform.position+Vector3.right*go.GetComponent<Renderer>().bounds.extents.x;
		Vector3 screenPos1 = Globals.mainCam.WorldToScreenPoint(extentsPos1);
		Vector3 screenPos2 = Globals.mainCam.WorldToScreenPoint(extentsPos2);
		float baseWidth = Mathf.Abs(screenPos1.x - screenPos2.x);
		float widthFactor = width / baseWidth;
		go.transform.localScale = new Vector3(go.transform.localScale.x*widthFactor,go.transform.localScale.y,go.transform.localScale.z);
	}
	/// <summary>
	/// Vertical counterpart of XScale: it projects the top and bottom edges and rescales only y.
	/// </summary>
	void YScale(GameObject go, float height,float playerZ){
		go.transform.position = new Vector3(go.transform.position.x,go.transform.position.y,playerZ);
		Vector3 extentsPos1 = go.transform.position+Vector3.up*go.GetComponent<Renderer>().bounds.extents.y;
		Vector3 extentsPos2 = go.transform.position+Vector3.down*go.GetComponent<Renderer>().bounds.extents.y;
		Vector3 screenPos1 = Globals.mainCam.WorldToScreenPoint(extentsPos1);
		Vector3 screenPos2 = Globals.mainCam.WorldToScreenPoint(extentsPos2);
		float baseHeight = Mathf.Abs(screenPos1.y - screenPos2.y);
		float heightFactor = height / baseHeight;
		go.transform.localScale = new Vector3(go.transform.localScale.x, go.transform.localScale.y*heightFactor,go.transform.localScale.z);
	}
}
