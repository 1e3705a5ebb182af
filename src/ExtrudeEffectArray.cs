/*
 * Packs the textures list into one Texture2DArray on this renderer's material. It then repeatedly
 * blends between two neighbouring layers over blendDuration, passing the two indices and the blend
 * fraction to shader properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtrudeEffectArray : MonoBehaviour {
    public List<Texture2D> textures;
    public float blendDuration;
    
    private int[] idxs = new int[]{0,1};
	private float timer;
    private Material mat;

	// Use this for initialization
	void Start () {
        timer = MyTime.time;

        // The array is sized and formatted from textures[0], so the list must be non-empty and
        // every texture must match the first one's width, height and format for CopyTexture.
        Texture2DArray texture2dArray = new Texture2DArray(textures[0].width, textures[0].height, textures.Count, textures[0].format, false);
        for (int i = 0; i < textures.Count; i++)
            Graphics.CopyTexture(textures[i], 0, 0, texture2dArray, i, 0);

        mat = gameObject.GetComponent<Renderer>().material;
        mat.SetTexture("_Gradients", texture2dArray);
	}
	
	// Update is called once per frame
	void Update () {
        float perc = (MyTime.time - timer) / blendDuration;
        mat.SetFloat("_GPerc", perc);
        // Once the fraction leaves the 0 to 1 range, it resets to 0 and both indices step forward
        // with wrap-around. For example, with 3 textures, {1,2} becomes {2,0}.
        if (perc > 1 || perc < 0) {
            mat.SetFloat("_GPerc", 0);
            timer = MyTime.time;
            idxs[0]++;
            idxs[1]++;

            if(idxs[0] >= textures.Count){
                idxs[0] = 0;
            }
            if (idxs[1] >= textures.Count) {
                idxs[1] = 0;
            }
            mat.SetInt("_GIndex1", idxs[0]);
            mat.SetInt("_GIndex2", idxs[1]);
        }
	}
}
