using UnityEngine;

/// <summary>
/// A mine that grows in, flashes red and white, and after lifeTime spawns an explosion and removes
/// itself.
/// </summary>
public class EnemyMine : MonoBehaviour
{
    //builds a floating mine that flashes, then explodes and dies

    public GameObject explodeFab;
    public float lifeTime;
    public float flashInterval;
    public float flashDuration;
    public float explosionLifetime;

    private Color[] cols;

    private float[] flashTimers;
    private float[] intervals;

    private float spawnTime;

    /// <summary>
    /// 0 waits flashInterval then turns red, 1 waits flashDuration then turns white.
    /// </summary>
    private int idx;

	// Use this for initialization
	//initialized colors array (red, white)
	void Start ()
    {
        Rescaler r = gameObject.AddComponent<Rescaler>();
        // Starts at 10% of its size; the Rescaler brings it back up by 10 times over one second.
        gameObject.transform.localScale *= 0.1f;
        r.scaleTime = 1;
        r.scaleFactor = 10;

        spawnTime = MyTime.time;

        flashTimers = new float[2];
        intervals = new float[2];
        cols = new Color[2];
        cols[0] = Color.red;
        cols[1] = Color.white;

        intervals[0] = flashInterval;
        intervals[1] = flashDuration;

        flashTimers[0] = MyTime.time;
    }
	
	// Update is called once per frame
    //if the time has elapsed, change color, repeat until lifeTime, then explode
	void Update ()
    {
        if (MyTime.time - flashTimers[idx] >= intervals[idx])
        {
            gameObject.GetComponent<Renderer>().material.color = cols[idx];
            // Toggles between 0 and 1.
            idx ^= 1;
            if (idx == 1)
            {
                // Restarts the interval timer at the switch to stage 1, so both timers start from
                // the same moment.
                flashTimers[0] = MyTime.time;
            }
            flashTimers[1] = MyTime.time;
        }

        // Spawn time is fixed in Start, so the explosion is not moved by the flash timing.
        if(MyTime.time - spawnTime >= lifeTime)
        {
            GameObject obj = Instantiate(explodeFab);
            obj.transform.position = gameObject.transform.position;
            obj.AddComponent<TimedObject>().lifetime = explosionLifetime;
            Destroy(gameObject);
        }
	}
}
