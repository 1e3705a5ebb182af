/*
 * Post-processes the camera image through a private copy of mat. Each frame it passes the screen
 * size, the Globals grid dimensions and bottom offset, the line style and two thresholds as shader
 * properties, then blits the image through the copy.
 */
using UnityEngine;

public class GridShader : MonoBehaviour {
    public float lineWidth;
    public Color lineColor;

    public float redThresh;
    public float thresh2;
    public Material mat;

    private Material matInstance;
	// Use this for initialization
	void Start () {
        // Working on a copy keeps these per-frame property changes off the shared material asset.
        matInstance = new Material(mat);
	}

    void OnRenderImage(RenderTexture src, RenderTexture dest) {
        // Until Start has made the copy, no blit is done.
        if (matInstance != null) {
            matInstance.SetFloat("_ScreenWidth", Screen.width);
            matInstance.SetFloat("_ScreenHeight", Screen.height);

            matInstance.SetFloat("_Rows", Globals.Instance.rows);
            matInstance.SetFloat("_Cols", Globals.Instance.cols);

            matInstance.SetFloat("_LineWidth",lineWidth);
            matInstance.SetColor("_LineColor", lineColor);

            matInstance.SetFloat("_RedThresh", redThresh);
            matInstance.SetFloat("_Thresh2", thresh2);
            // The offset is passed as the fraction from Globals, not the inspector percentage.
            matInstance.SetFloat("_BottomOffsetPerc", Globals.Instance.bottomOffsetPercN);

            Graphics.Blit(src, dest, matInstance);
        }
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
}
