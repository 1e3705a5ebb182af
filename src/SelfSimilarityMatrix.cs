/*
 * Paints a numTiers by numTiers texture on this object's renderer from the audio clip's FFT,
 * comparing every bin with every other bin. At most once every 1/updateRate seconds it recomputes
 * the colours and blends them from the stored frame by lerpProg, which runs from 0 to 1 over speed
 * seconds. When the blend reaches 1, the frame is stored and the blend restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelfSimilarityMatrix : MonoBehaviour {

	private Renderer rend;
	public AudioSource aSrc;
	
	private float hue;
	private float sat;
	private float val;

	public Color baseCol = Color.blue;
	
	public float updateRate;
	private float readUpdateRate;
	
	private float lastTime;
	
	public float colThresh;
	
	private int shiftAmount = 2;
	private float lerpProg;
	public float speed;
	private float lerpStart;
	
	private int numTiers = 128;
	
	private Color[,] lastTex;
	
	private Vector2 centerOffset;

	List<List<double>> res;
	private Texture2D tex;	
	
	// Use this for initialization
	void Start ()
	{
		centerOffset = Vector2.zero;
		
		rend = gameObject.GetComponent<Renderer>();
		
		Utility.ColorToHSV(baseCol, out hue, out sat, out val);
		sat *= 2.0f;
		
		readUpdateRate = 1.0f / updateRate;
		lastTime = MyTime.time;
		
		// Holds the previous frame's colours as the blend start, seeded with baseCol.
		lastTex = new Color[numTiers, numTiers];
		for (int i = 0; i < numTiers; i++)
		{
			for (int j = 0; j < numTiers; j++)
			{
				lastTex[i,j] = baseCol;
			}
		}
		
		lerpStart = MyTime.time;
		
		tex = new Texture2D(numTiers, numTiers, TextureFormat.ARGB32, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		Utility.ColorToHSV(baseCol, out hue, out sat, out val);
		readUpdateRate = 1.0f / updateRate;
		
		// For example, speed 2 with 1 s since lerpStart gives 0.5, a half-way blend; Color.Lerp
		// clamps values above 1.
		lerpProg = (MyTime.time - lerpStart) / speed;
		
		if (MyTime.time - lastTime > readUpdateRate)
		{
			Debug.Log(MyTime.time + " lerpProg " + lerpProg);
			
			res = FFTUtil.GetFFT(aSrc.clip, numTiers);

			for (int i = 0; i < res[0].Count; i++)
			{
				for (int j = 0; j < res[0].Count; j++)
				{
					// The hue shifts by the difference between bins i and j, so the diagonal keeps
					// the base hue; hue 200 with bins 0.5 and 0.2 gives 200.3.
					float hueRet = (float)(hue + 1.0 * (res[0][i] - res[0][j]));
					if (hueRet > 360)
						hueRet -= 360.0f;

					Color retCol = Utility.ColorFromHSV(hueRet, sat, val, 1.0f);

					retCol = Color.Lerp(lastTex[i,j], retCol, lerpProg);
					tex.SetPixel(i, j, retCol);

					if (lerpProg >= 1.0f)
					{
						lastTex[i,j] = retCol;
						centerOffset = new Vector2(centerOffset.x + shiftAmount, centerOffset.y + shiftAmount);
						if (centerOffset.x >= res[0].Count)
							centerOffset = Vector2.zero;
					}
				}
			}
			tex.Apply();
			rend.material.mainTexture = tex;
			lastTime = MyTime.time;
			
			if (lerpProg >= 1.0f)
			{
				Debug.Log(MyTime.time + " reset lerp");
				lerpStart = MyTime.time;
			}
		}
	}
}
