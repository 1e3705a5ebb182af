/*
 * Shows the game-mode menu that LevelSelect spawns after a level is picked: the shoot, up and down
 * keys move a highlight over four background objects and confirm a choice. Confirming a mode sets
 * Globals.gameMode and loads the scene named in levelSelect.tarLevel, while Exit re-enables the
 * LevelSelect. Either way, this object then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelTypeSelect : MonoBehaviour
{
    /// <summary>
    /// Set by LevelSelect right after it instantiates this prefab; it supplies the scene name and
    /// is re-enabled on exit.
    /// </summary>
    [HideInInspector]
    public LevelSelect levelSelect;

    public GameObject standardBG;
    public GameObject classicBG;
    public GameObject practiceBG;
    public GameObject exitBG;

    public Color highlightColor;

    /// <summary>
    /// Color of standardBG at Start, restored on whichever background loses the highlight.
    /// </summary>
    private Color origColor;

    enum MenuStateEnum
    {
        STANDARD=0,
        CLASSIC=1,
        PRACTICE=2,
        EXIT=3
    }

    private MenuStateEnum menuState;

    delegate void action_t();

    private List<action_t> actions;

    private List<KeyCode> keyMappings;

    private List<GameObject> backgrounds;

    void Start()
    {
        keyMappings = new List<KeyCode>();
        // playerInputs slots 0, 3 and 4 run Select, MoveUp and MoveDown, in that order.
        keyMappings.Add(ShipInputReader.playerInputs[0]);
        keyMappings.Add(ShipInputReader.playerInputs[3]);
        keyMappings.Add(ShipInputReader.playerInputs[4]);

        actions = new List<action_t>();
        actions.Add(Select);
        actions.Add(MoveUp);
        actions.Add(MoveDown);

        backgrounds = new List<GameObject>();
        backgrounds.Add(standardBG);
        backgrounds.Add(classicBG);
        backgrounds.Add(practiceBG);
        backgrounds.Add(exitBG);

        origColor = standardBG.GetComponent<Renderer>().material.color;
        // menuState starts at its default, STANDARD, so the first background is highlighted.
        backgrounds[(int)menuState].GetComponent<Renderer>().material.color = highlightColor;
    }

    void Update()
    {
        for (int i = 0; i < keyMappings.Count; ++i)
        {
            if (Input.GetKeyDown(keyMappings[i]))
            {
                actions[i]();
            }
        }
    }

    void MoveUp()
    {
        backgrounds[(int)menuState].GetComponent<Renderer>().material.color = origColor;
        // Stepping up from STANDARD gives -1, which wraps to EXIT.
        menuState = (MenuStateEnum)((int)menuState - 1);
        if ((int)menuState < 0) { menuState = MenuStateEnum.EXIT; }

        backgrounds[(int)menuState].GetComponent<Renderer>().material.color = highlightColor;
    }

    void MoveDown()
    {
        backgrounds[(int)menuState].GetComponent<Renderer>().material.color = origColor;
        // Stepping down past EXIT gives 4, which wraps to STANDARD.
        menuState = (MenuStateEnum)((int)menuState + 1);
        if ((int)menuState > (int)MenuStateEnum.EXIT) { menuState = MenuStateEnum.STANDARD; }

        backgrounds[(int)menuState].GetComponent<Renderer>().material.color = highlightColor;
    }

    void Select()
    {
        switch (menuState)
        {
            case MenuStateEnum.STANDARD:
                Globals.gameMode = Globals.GameModeEnum.STANDARD;
                Application.LoadLevel(levelSelect.tarLevel);
                break;
            case MenuStateEnum.CLASSIC:
                Globals.gameMode = Globals.GameModeEnum.CLASSIC;
                Application.LoadLevel(levelSelect.tarLevel);
                break;
            case MenuStateEnum.PRACTICE:
                PracticeMenu.doInit = true;
                Globals.gameMode = Globals.GameModeEnum.PRACTICE_STANDARD;
                Application.LoadLevel(levelSelect.tarLevel);
                break;
            case MenuStateEnum.EXIT:
                levelSelect.enabled = true;
                break;
        }
        Destroy(gameObject);
    }
}
