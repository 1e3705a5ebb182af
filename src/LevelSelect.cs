/*
 * Runs a vertical, wrap-around level picker. At Start it parses level descriptors from a Resources
 * text file, requests their songs asynchronously, and shows the levels as a looping column of icon
 * objects. Update polls the song requests, routes key presses through the current menu's action
 * table and advances any running slide. After a short delay in state 2, it either loads the main
 * menu scene or hands off to a LevelTypeSelect prefab. MoveUp and MoveDown record a slide in
 * shared lists that SlideIcons animates, then the icon list is rotated, the wrapped icon is
 * retextured and the song switches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    /// <summary>
    /// Settings for one level, parsed from one line of the level list. song is filled in later,
    /// when its async load completes or by a blocking load on selection.
    /// </summary>
    public class levelDesc_t
    {
        public Texture tex;
        public AudioClip song;
        public string songLoc;
        public string levelLoc;
        public int levelBG;
    }
    /// <summary>
    /// Static, so the copy made in SelectLevel outlives this component and the scene load that
    /// follows it.
    /// </summary>
    public static levelDesc_t selectedLevel = new levelDesc_t();

    delegate void action_t();

    public GameObject shotFab;
    /// <summary>
    /// Seconds a slide takes; a new move is accepted only after 1.2 times this.
    /// </summary>
    public float selectSpeed;
    /// <summary>
    /// Total icon objects in the column, including startSelectorIcon; it can differ from the number
    /// of levels, in which case textures wrap.
    /// </summary>
    public int numIcons;
    public GameObject startSelectorIcon;
    public AudioSource aSource;
    public GameObject backText;
    public GameObject selectLevelTypeFab;

    private List<GameObject> icons;
    private List<KeyCode> keyMappings;
    /// <summary>
    /// actions[menuIdx][j] runs when keyMappings[j] is pressed. Menu 0 is the back option, 1 the
    /// level column, and 2 ignores input while a transition waits.
    /// </summary>
    private List<List<action_t>> actions;
    private float selectTimer;
    private List<Vector3> startPositions;
    private List<Vector3> tarPositions;
    private List<GameObject> slidingIcons;
    /// <summary>
    /// Index in icons of the object that wraps during the current slide, or -1 when no slide is
    /// running.
    /// </summary>
    private int slideRemoveIdx;
    private int slideTexIdx;
    private int slideIconIdx;

    /// <summary>
    /// Slot in icons that is highlighted; the column rotates under it, so the slot itself stays
    /// fixed.
    /// </summary>
    public int selectionIdx;
    /// <summary>
    /// minSelected is the level index shown on icons[0] and maxSelected the one on the last icon,
    /// both kept in 0..levelDescs.Count-1.
    /// </summary>
    private int minSelected;
    private int maxSelected;

    private List<Texture2D> iconArt;
    private int menuIdx;

    public class async_load_t
    {
        public ResourceRequest rrq;
        public levelDesc_t desc;
        public bool loaded;
    }

    private List<async_load_t> resourceRequests;

    private List<levelDesc_t> levelDescs;


    private enum ActionEnum
    {
        SHOOT = 0,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// Spacing between icons as a multiple of an icon's rendered height.
    /// </summary>
    private float iconOffset = 1.65f;

    [HideInInspector] public string tarLevel;
    private float loadTimer;
    private float loadTime = 1.25f;

    /// <summary>
    /// StartCoroutine by name passes a single argument, so the descriptor and song path arrive
    /// packed in an object array. Code before the yield runs inside StartCoroutine, so each request
    /// is appended at once, in parse order.
    /// </summary>
    IEnumerator LoadMusic(object[] parms)
    {
        async_load_t al = new async_load_t();
        al.desc = (levelDesc_t)parms[0];

        ResourceRequest rrq = Resources.LoadAsync("Audio/" + (string)parms[1]);
        al.rrq = rrq;

        resourceRequests.Add(al);
        yield return rrq;
    }

    /// <summary>
    /// Each line of Levels/LevelSelect becomes one descriptor, e.g. Texture=a,Song=b,Level=c,BG=2.
    /// Unknown keys are ignored, and every line, blank ones included, appends an entry.
    /// </summary>
    void LoadLevelSelectDesc()
    {
        resourceRequests = new List<async_load_t>();

        menuIdx = 1;
        levelDescs = new List<levelDesc_t>();
        iconArt = new List<Texture2D>();

        TextAsset txt = Resources.Load("Levels/LevelSelect") as TextAsset;
        string content = txt.text;
        string[] lines = content.Split(new string[] { "\n" }, StringSplitOptions.None);

        for (int i = 0; i < lines.Length; ++i)
        {
            string[] keyvalpair = lines[i].Split(new string[] { "," }, StringSplitOptions.None);

            levelDesc_t desc = new levelDesc_t();
            for (int j = 0; j < keyvalpair.Length; ++j)
            {
                string[] cur = keyvalpair[j].Split(new string[]{"="}, StringSplitOptions.None);
                if (cur[0].Equals("Texture"))
                {
                    desc.tex = Resources.Load("Textures/LevelIcons/" + cur[1]) as Texture;
                }
                else if (cur[0].Equals("Song"))
                {
                    desc.songLoc = cur[1];
                    object[] parms = new object[]{desc, cur[1]};
                    StartCoroutine("LoadMusic", parms);
                }
                else if (cur[0].Equals("Level"))
                {
                    desc.levelLoc = cur[1];
                }
                else if (cur[0].Equals("BG"))
                {
                    // Removes line-break characters left over from splitting the file on \n alone
                    // before parsing the number.
                    desc.levelBG = Int32.Parse(cur[1].Replace("\r", string.Empty).Replace("\n", string.Empty));
                }
            }
            levelDescs.Add(desc);
        }
    }

    void Start()
    {
        LoadLevelSelectDesc();

        slidingIcons = new List<GameObject>();
        startPositions = new List<Vector3>();
        tarPositions = new List<Vector3>();
        selectTimer = Time.time;

        //Action Mappings
        keyMappings = new List<KeyCode>();
        // Position j here pairs with position j in each actions list, so reordering either list
        // changes which key does what. The slots are read in the order SHOOT, LEFT, RIGHT, UP,
        // DOWN.
        keyMappings.Add(ShipInputReader.playerInputs[(int)ActionEnum.SHOOT]);
        keyMappings.Add(ShipInputReader.playerInputs[(int)ActionEnum.LEFT]);
        keyMappings.Add(ShipInputReader.playerInputs[(int)ActionEnum.RIGHT]);
        keyMappings.Add(ShipInputReader.playerInputs[(int)ActionEnum.UP]);
        keyMappings.Add(ShipInputReader.playerInputs[(int)ActionEnum.DOWN]);

        actions = new List<List<action_t>>();
        
        //menu idx 0
        actions.Add(new List<action_t>());
        actions[0].Add(SelectMenuItem);
        actions[0].Add(MoveUpMenuItem);
        actions[0].Add(MoveDownMenuItem);
        actions[0].Add(LeftMenuItem);
        actions[0].Add(RightMenuItem);

        //menu idx 1
        actions.Add(new List<action_t>());
        actions[1].Add(SelectLevel);
        actions[1].Add(MoveDown);
        actions[1].Add(MoveUp);
        actions[1].Add(LeftMenuItem);
        actions[1].Add(RightMenuItem);

        //menu idx 2
        actions.Add(new List<action_t>());
        actions[2].Add(NullAction);
        actions[2].Add(NullAction);
        actions[2].Add(NullAction);
        actions[2].Add(NullAction);
        actions[2].Add(NullAction);

        icons = new List<GameObject>();
        icons.Add(startSelectorIcon);

        startSelectorIcon.GetComponent<Renderer>().material.mainTexture = levelDescs[0].tex;

        // Icon i stacks above the first by i times height*iconOffset and shows level i mod
        // levelDescs.Count. With 3 levels and 5 icons, icons 3 and 4 show levels 0 and 1.
        for (int i = 1; i <= numIcons - 1; ++i)
        {
            GameObject iconClone = Instantiate(startSelectorIcon);
            iconClone.name += " " + i;
            iconClone.transform.position = startSelectorIcon.transform.position + startSelectorIcon.transform.up * startSelectorIcon.GetComponent<Renderer>().bounds.size.y * iconOffset * i;
            icons.Add(iconClone);

            if (i < levelDescs.Count)
            {
                iconClone.GetComponent<Renderer>().material.mainTexture = levelDescs[i].tex;
            }
            else
            {
                int idx = i;
                while (idx >= levelDescs.Count)
                {
                    idx -= levelDescs.Count;
                }
                iconClone.GetComponent<Renderer>().material.mainTexture = levelDescs[idx].tex;
            }
        }

        // Marks the selected slot by raising glossiness; moves later reset the old slot's icon to
        // 0.
        icons[selectionIdx].GetComponent<Renderer>().material.SetFloat("_Glossiness", 0.45f);
        slideRemoveIdx = -1;
        minSelected = 0;
        // Level shown on the top icon: 5 icons over 3 levels gives 4 % 3 = 1.
        maxSelected = (numIcons - 1) % levelDescs.Count;
        aSource.Stop();
    }

    void Update() {

        // Requests are matched to levels by their position in resourceRequests. A finished one
        // stores its clip and, if that position is the selected level, starts playback 2 seconds
        // into the clip.
        for (int i = resourceRequests.Count - 1; i >= 0; --i)
        {
            if (!resourceRequests[i].loaded && resourceRequests[i].rrq.isDone)
            {
                resourceRequests[i].loaded = true;
                resourceRequests[i].desc.song = resourceRequests[i].rrq.asset as AudioClip;

                if (i == GetSelectedIndex())
                {
                    aSource.Stop();
                    aSource.clip = levelDescs[GetSelectedIndex()].song;
                    aSource.time = 2.0f;
                    aSource.Play();
                }
            }
        }

        for (int j = 0; j < keyMappings.Count; ++j)
        {
            if (Input.GetKeyDown(keyMappings[j]))
            {
                actions[menuIdx][j]();
            }
        }

        // Runs every frame until SlideIcons resets slideRemoveIdx to -1.
        if (slideRemoveIdx != -1) {
            SlideIcons();
        }

        //this fixes loading a new level while things are unloading
        if (menuIdx == 2 && Time.time - loadTimer >= loadTime)
        {
            // loadTimer was set when the shot was fired, and loadTime matches the shot's 1.25
            // second flight. Going to the type menu disables this component so its Update stops,
            // and resets menuIdx so the column accepts input again if the type menu re-enables it.
            if (tarLevel.Equals("MainMenu"))
            {
                Application.LoadLevel(tarLevel);
            }
            else
            {
                GameObject go = Instantiate(selectLevelTypeFab);
                go.GetComponent<LevelTypeSelect>().levelSelect = this;
                this.enabled = false;
                menuIdx = 1;
            }
        }
    }

    /// <summary>
    /// Fills the menu 2 table so key presses do nothing while a transition is pending.
    /// </summary>
    void NullAction()
    {
    }

    /// <summary>
    /// Fires a shot from the player toward a point left of the back text, then arms the main menu
    /// load. The shot is placed at the target before LookAt so its rotation lies along the line to
    /// the player, then moved to the player. PlayerShot1 is removed, and MenuLerpToPosition and
    /// TimedObject drive and end the shot.
    /// </summary>
    void SelectMenuItem()
    {
        GameObject shot = GameObject.Instantiate(shotFab);
        GameObject.Destroy(shot.GetComponent<PlayerShot1>());
        shot.transform.position = backText.transform.position + Vector3.left * 20;
        shot.transform.LookAt(Globals.playerObj.transform);
        shot.transform.position = Globals.playerObj.transform.position;

        MenuLerpToPosition mlerp = shot.AddComponent<MenuLerpToPosition>();
        mlerp.tarPos = backText.transform.position + Vector3.left * 20;
        mlerp.finishTime = 1.25f;
        
        TimedObject tobj = shot.AddComponent<TimedObject>();
        tobj.lifetime = 1.25f;

        menuIdx = 2;
        loadTimer = Time.time;
        tarLevel = "MainMenu";
    }

    void MoveUpMenuItem()
    {
    }

    void MoveDownMenuItem()
    {
    }

    /// <summary>
    /// Switches to the back option and mirrors the player on z to face it; RightMenuItem undoes
    /// both.
    /// </summary>
    void LeftMenuItem()
    {
        menuIdx = 0;
        Globals.playerObj.transform.localScale = new Vector3(1, 1, -1);
    }

    void RightMenuItem()
    {
        menuIdx = 1;
        Globals.playerObj.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// ratio grows from 0 at selectTimer to 1 after selectSpeed seconds, and Vector3.Lerp clamps
    /// it, so the last frame lands exactly on the targets. Only then is icons rotated to match the
    /// new layout: the wrapped object goes to the end after MoveDown or to the front after MoveUp.
    /// Its texture is then swapped for the newly exposed level, and the song changes.
    /// </summary>
    void SlideIcons()
    {
        float ratio = (Time.time - selectTimer) / selectSpeed;
        for (int i = 0; i < slidingIcons.Count; ++i)
        {
            slidingIcons[i].transform.position = Vector3.Lerp(startPositions[i], tarPositions[i], ratio);
        }

        if (ratio >= 1)
        {
            slidingIcons.Clear();
            startPositions.Clear();
            tarPositions.Clear();

            GameObject go = icons[slideRemoveIdx];
            icons.RemoveAt(slideRemoveIdx);
            if (slideRemoveIdx == 0)
            {
                icons.Add(go);
            }
            else
            {
                icons.Insert(0, go);
            }

            slideRemoveIdx = -1;

            UpdateIcons(slideTexIdx,slideIconIdx);

            // Clips still loading fall back to a blocking load here.
            if (levelDescs[GetSelectedIndex()].song == null)
            {
                AudioClip clip = Resources.Load("Audio/" + levelDescs[GetSelectedIndex()].songLoc) as AudioClip;
                levelDescs[GetSelectedIndex()].song = clip;
            }

            //play song
            aSource.Stop();
            aSource.clip = levelDescs[GetSelectedIndex()].song;
            aSource.Play();
        }
    }

    /// <summary>
    /// Same shot sequence as SelectMenuItem, aimed right of the highlighted icon. tarLevel names
    /// the scene that LevelTypeSelect later loads.
    /// </summary>
    void SelectLevel()
    {
        GameObject shot = GameObject.Instantiate(shotFab);
        GameObject.Destroy(shot.GetComponent<PlayerShot1>());
        shot.transform.position = icons[selectionIdx].transform.position + Vector3.right * 20;
        shot.transform.LookAt(Globals.playerObj.transform);
        shot.transform.position = Globals.playerObj.transform.position;

        MenuLerpToPosition mlerp = shot.AddComponent<MenuLerpToPosition>();
        mlerp.tarPos = icons[selectionIdx].transform.position + Vector3.right * 20;
        mlerp.finishTime = 1.25f;

        TimedObject tobj = shot.AddComponent<TimedObject>();
        tobj.lifetime = 1.25f;

        menuIdx = 2;
        loadTimer = Time.time;
        tarLevel = "test";

        //set global level store
        selectedLevel.levelLoc = levelDescs[GetSelectedIndex()].levelLoc;
        selectedLevel.song = levelDescs[GetSelectedIndex()].song;
        selectedLevel.levelBG = levelDescs[GetSelectedIndex()].levelBG;
    }

    /// <summary>
    /// The 1.2 times selectSpeed cooldown gives the previous slide time to finish, since both use
    /// selectTimer and the shared slide lists. Each icon heads to the next one's spot, and the last
    /// icon is moved just below icons[0] and slides into its place.
    /// </summary>
    void MoveUp()
    {
        if (Time.time - selectTimer > selectSpeed * 1.2f)
        {
            selectTimer = Time.time;

            for (int i = 0; i < icons.Count - 1; ++i)
            {
                startPositions.Add(icons[i].transform.position);
                tarPositions.Add(icons[i + 1].transform.position);
                slidingIcons.Add(icons[i]);
            }

            icons[icons.Count - 1].transform.position = icons[0].transform.position + -icons[0].transform.up * icons[0].GetComponent<Renderer>().bounds.size.y * iconOffset;
            startPositions.Add(icons[icons.Count - 1].transform.position);
            tarPositions.Add(icons[0].transform.position);
            slidingIcons.Add(icons[icons.Count - 1]);
            slideRemoveIdx = icons.Count - 1;

            // The object at selectionIdx-1 becomes slot selectionIdx once SlideIcons rotates the
            // list, so the highlight stays on the selected slot.
            icons[selectionIdx].GetComponent<Renderer>().material.SetFloat("_Glossiness", 0);
            icons[selectionIdx - 1].GetComponent<Renderer>().material.SetFloat("_Glossiness", 0.45f);

            // Both ends step back one level with wrap-around, so 0 becomes Count-1. The wrapped
            // icon, which ends at index 0, then shows the new minSelected.
            maxSelected--;
            if (maxSelected < 0) { maxSelected = levelDescs.Count - 1; }

            minSelected--;
            if (minSelected < 0) { minSelected = levelDescs.Count - 1; }

            slideTexIdx = minSelected;
            slideIconIdx = 0;
        }
    }

    /// <summary>
    /// Mirror of MoveUp: each icon moves into the previous one's spot, and icons[0] is placed above
    /// the last icon and slides into its place. It ends at the last index and then shows
    /// maxSelected.
    /// </summary>
    void MoveDown()
    {
        if (Time.time - selectTimer > selectSpeed * 1.2f)
        {
            selectTimer = Time.time;

            for (int i = icons.Count - 1; i >= 1; --i)
            {
                startPositions.Add(icons[i].transform.position);
                tarPositions.Add(icons[i - 1].transform.position);
                slidingIcons.Add(icons[i]);
            }

            icons[0].transform.position = icons[icons.Count - 1].transform.position + icons[icons.Count - 1].transform.up * icons[icons.Count - 1].GetComponent<Renderer>().bounds.size.y * iconOffset;
            startPositions.Add(icons[0].transform.position);
            tarPositions.Add(icons[icons.Count - 1].transform.position);
            slidingIcons.Add(icons[0]);
            slideRemoveIdx = 0;

            // The object at selectionIdx+1 moves into slot selectionIdx after the rotation.
            icons[selectionIdx].GetComponent<Renderer>().material.SetFloat("_Glossiness", 0);
            icons[selectionIdx + 1].GetComponent<Renderer>().material.SetFloat("_Glossiness", 0.45f);

            maxSelected++;
            if (maxSelected >= levelDescs.Count) { maxSelected = 0;}

            minSelected++;
            if (minSelected >= levelDescs.Count) { minSelected = 0;}

            slideTexIdx = maxSelected;
            slideIconIdx = icons.Count - 1;
        }
    }

    void UpdateIcons(int texIdx,int iconIdx)
    {
        icons[iconIdx].GetComponent<Renderer>().material.mainTexture = levelDescs[texIdx].tex;
    }

    /// <summary>
    /// Adds the highlighted slot to the level on icons[0] with a single wrap: 4 levels, minSelected
    /// 3 and selectionIdx 2 give 5 - 4 = 1.
    /// </summary>
    int GetSelectedIndex()
    {
        int idx = minSelected + selectionIdx;

        if (idx >= levelDescs.Count)
        {
            idx -= levelDescs.Count;
        }

        return idx;
    }
}
