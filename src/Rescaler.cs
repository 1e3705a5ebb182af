using UnityEngine;

public class Rescaler : MonoBehaviour
{
	public float scaleTime;
	private Vector3 startScale;
	private Vector3 tarScale;
	private float startTime;
	public float scaleFactor;
    // Start is called before the first frame update
    void Start()
    {
        startScale = gameObject.transform.localScale;
		tarScale = startScale*scaleFactor;

		startTime = MyTime.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Uses MyTime, so a paused game also halts the rescale.
        float t = (MyTime.time - startTime)/scaleTime;
		gameObject.transform.localScale = Vector3.Lerp(startScale, tarScale, t);

		// Only this component is removed, leaving the final scale in place; t can run slightly
		// past 1 on that last frame.
		if(t >= 1.0f)
			Destroy(this);
    }
}
