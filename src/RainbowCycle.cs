using UnityEngine;

public class RainbowCycle : MonoBehaviour
{
	public float speed;
	public float thresh;
	private Renderer rend;
    // Start is called before the first frame update
    void Start()
    {
        rend = gameObject.GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
	    Color newColor = rend.material.color;
		
		float H, S, V;
		// The hue comes back from the material each frame, so the shift builds up on the current
		// colour.
		Utility.ColorToHSV(newColor, out H, out S, out V);
		
		//Shift hue
		H += (Time.deltaTime * speed);
		// Hue wraps to zero at thresh rather than at 1, so thresh limits the range of colours
		// cycled.
		if(H >= thresh)
			H = 0.0f;
		newColor = Utility.ColorFromHSV(H, S, V, 1.0f);
	    rend.material.color = newColor;
    }
}
