/*
 * Fades the renderer's material alpha from its starting value to zero over fadeTime, timed by
 * MyTime, and then removes this component.
 */
using UnityEngine;

public class Fader : MonoBehaviour {

    public float fadeTime;
    private float startAlpha;
    private float startTime;
    private Renderer rend;
    

	// Use this for initialization
	void Start () {
        rend = gameObject.GetComponent<Renderer>();
        startAlpha = rend.material.color.a;
        startTime = MyTime.time;
	}
	
	// Update is called once per frame
	void Update () {
        float perc = (MyTime.time - startTime) / fadeTime;
        Color c = rend.material.color;
        // Mathf.Lerp clamps perc, so alpha stops at zero. Destroy(this) removes only this script,
        // leaving the object in place.
        c.a = Mathf.Lerp(startAlpha, 0, perc);
        rend.material.color = c;

        if (perc >= 1)
            Destroy(this);
	}
}
