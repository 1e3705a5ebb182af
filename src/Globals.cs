/*
 * Holds scene-wide state in statics: the Globals instance with grid rows, columns and bottom
 * offset, the main camera, the player ship, the pause flag, the game mode and an audio clip. Awake
 * fills these, so it must run before other code uses the grid helpers. The grid spans the full
 * screen width and the height above a bottom band of bottomOffsetPerc percent.
 * GetWorldGridPosition and GetGridPosition convert between cell coordinates and world points at
 * the player's depth.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;

public class Globals : MonoBehaviour {

    public enum GameModeEnum{
        STANDARD,
        CLASSIC,
        PRACTICE_STANDARD,
        PRACTICE_CLASSIC
    }
    public int rows;
    public int cols;
    public float bottomOffsetPerc;
    [HideInInspector]
    public float bottomOffsetPercN;
    public static Globals Instance;
    public static Camera mainCam = null;
    public static GameObject playerObj;

    /// <summary>
    /// Because this is static, the key list is built only once per run, even when a later scene
    /// creates a new Globals.
    /// </summary>
    static bool buttonsInitialized = false;
    public static bool isPaused;

    public static GameModeEnum gameMode;

    public static AudioClip aClip = null;

    void Awake() {
        isPaused = false;
        Instance = this;
        mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        playerObj = GameObject.Find("PlayerShip");
        // The inspector value is a percentage and this field holds it as a fraction. Update
        // recomputes it every frame, so inspector edits apply at runtime.
        bottomOffsetPercN = bottomOffsetPerc / 100f;
        
        if (!buttonsInitialized) {
            buttonsInitialized = true;
            InitButtonMapping();
        }
        // Every Awake gives PlayerShot1.allTargets a fresh, empty list.
        PlayerShot1.allTargets = new List<string>();
    }

    void Update() {
        bottomOffsetPercN = bottomOffsetPerc / 100f;
    }

    void InitButtonMapping() {
        ShipInputReader.playerInputs = new List<KeyCode>();
        ShipInputReader.playerInputs.Add(KeyCode.Space);
        ShipInputReader.playerInputs.Add(KeyCode.LeftArrow);
        ShipInputReader.playerInputs.Add(KeyCode.RightArrow);
        ShipInputReader.playerInputs.Add(KeyCode.UpArrow);
        ShipInputReader.playerInputs.Add(KeyCode.DownArrow);
        ShipInputReader.playerInputs.Add(KeyCode.Return);
        ShipInputReader.playerInputs.Add(KeyCode.R);
        ShipInputReader.playerInputs.Add(KeyCode.Escape);
    }

    /// <summary>
    /// For example, 10 columns on a 1000-pixel-wide screen give cells 100 pixels wide, so x 3 maps
    /// to pixel 350; y is counted from the top of the bottom band. Depth is the camera-to-player z
    /// distance, so the point lands in the player's plane.
    /// </summary>
    public static Vector3 GetWorldGridPosition(Vector2 tPos) {

        //calculate the screen pixels to place the target
        float xScale = (float)Screen.width / (Instance.cols);
        float yScale = ((Screen.height * (1 - Instance.bottomOffsetPercN)) / Instance.rows);

        float zScale = Mathf.Abs(playerObj.transform.position.z - Globals.mainCam.transform.position.z);
        Vector3 aPos = new Vector3(xScale / 2 + (xScale * tPos.x), (Screen.height * Globals.Instance.bottomOffsetPercN) + yScale / 2 + (yScale * tPos.y), zScale);
        return mainCam.ScreenToWorldPoint(aPos);
    }

    /// <summary>
    /// Searches three grids' worth of cells on each side for the nearest centre within 0.75 of the
    /// larger cell size.
    /// </summary>
    public static Vector2 GetGridPosition(Vector3 tarPos) {

        bool found = false;
        Vector3 screenPos = mainCam.WorldToScreenPoint(tarPos);
        screenPos.z = 0;

        float xScale = (float)Screen.width / (Instance.cols);
        float yScale = ((Screen.height * (1 - Instance.bottomOffsetPercN)) / Instance.rows);
        Vector2 pos = Vector2.zero;

        int multiplier = 3;
        float nearest = Mathf.Max(xScale,yScale)*0.75f;
        List<float> dists = new List<float>();
        // Candidate cells include negative ones and ones past the end, so points off the visible
        // grid still get coordinates.
        for (int j = -(Instance.cols * multiplier); j < Instance.cols * multiplier; j++) {
            for (int i = -(Instance.rows * multiplier); i < Instance.rows * multiplier; i++) {
                Vector3 tPos = new Vector3(xScale * j + xScale / 2, Screen.height * Instance.bottomOffsetPercN + yScale * i + yScale / 2, 0);
                float dist = Vector3.Distance(tPos, screenPos);
                dists.Add(dist);
                // The strict less-than means that on a tie the cell found first is kept.
                if (dist < nearest) {
                    found = true;
                    nearest = dist;
                    pos = new Vector2(j, i);
                }
            }
        }
        // If no centre is close enough, this pauses MyTime, marks the point with a sphere and logs
        // the sorted distances. The returned position is then (0,0).
        if (!found) {
            MyTime.Pause();
            GameObject o1 = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            o1.transform.position = tarPos;
            dists.Sort();
            string s = string.Empty;
            for (int i = 0; i < dists.Count; i++) {
                s += dists[i] + ", ";
            }
            UnityEngine.Debug.Log("tarPos " + tarPos + " new pos " + (tarPos + Vector3.right) + " xInc " + xScale + " yInc " + yScale);
            UnityEngine.Debug.Log(s);
        }

        return pos;
    }

    public static GameObject CreateTextObject(Font font, Material mat) {
        GameObject go = new GameObject();
        go.layer = LayerMask.NameToLayer("GUI");
        //create renderer and text real fast
        TextMesh textMeshComponent = go.AddComponent<TextMesh>();
        // The MeshRenderer fetched here comes with the TextMesh added just above.
        MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
        meshRenderer.material = mat;
        textMeshComponent.font = font;
        go.transform.localScale = new Vector3(1, 1, 1);

        return go;
    }

    public static void ExecuteCommand(string cmd, string args) {
        UnityEngine.Debug.Log("Running: " + cmd + " " + args);

        // Starts the process without a shell or window, and blocks the caller until it exits.
        var p = Process.Start(new ProcessStartInfo(cmd, args)
        {
            CreateNoWindow = true,
            UseShellExecute = false,
        });
        p.WaitForExit();
        p.Close();
    }
}
