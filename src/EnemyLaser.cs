using UnityEngine;

/// <summary>
/// Runs four stages in order: charge, grow to full scale, fire, shrink, then destroys the parent
/// cannon.
/// </summary>
public class EnemyLaser : MonoBehaviour
{
    //function pointer definition
    private delegate void action_func();

	//builds a laser that charges, then fires, then dies

    private float timer;
    private int timeIdx;

    private bool growing;
    private bool shrinking;
    private float growTimeStart;
    private float shrinkTimeStart;
    private Vector3 startScale;

	//time each section of the cannon stays before moving onto the next action (charge cannon, print blast, fire + free cannon, end animation
    public float[] timeOuts = new float[4] {1.9f, 100, 0.4f, 100};
    private float growDueTime = 0.15f;
    private float shrinkSpeed = 7;

	//array of actions for cannon
    private action_func[] actions = new action_func[4];

	// Use this for initialization
	//gets original scale and initializes function array
	void Start ()
    {
        timer = MyTime.time;
        startScale = gameObject.transform.localScale;
        actions[0] = new action_func(EndWait1);
        actions[1] = new action_func(EndGrow);
        actions[2] = new action_func(EndWait2);
        actions[3] = new action_func(EndShrink);
    }
	
	// Update is called once per frame
    //if time has elapsed per section, execute its action
	void Update ()
    {
        // Compares against the current stage's wait; timeIdx reaches 3 at most, and EndShrink
        // destroys the cannon.
        if (MyTime.time - timer > timeOuts[timeIdx])
        {
            actions[timeIdx]();
        }

        if (growing)
        {
            float perc = (MyTime.time - growTimeStart) / growDueTime;
            // Grows from the original scale to 1 over 0.15 seconds.
            gameObject.transform.localScale = Vector3.Lerp(startScale, Vector3.one, perc);
            if (perc >= 1)
            {
                // Calls EndGrow, since timeIdx is 1 while growing.
                actions[timeIdx]();
            }
        }
        if(shrinking)
        {
            // Shrink speed 7 makes the shrink last about 0.14 seconds; it scales the parent, not
            // this object.
            float perc = (MyTime.time - shrinkTimeStart) * shrinkSpeed;
            gameObject.transform.parent.localScale = Vector3.Lerp(Vector3.one, startScale, perc);
            if (perc >= 1)
            {
                actions[timeIdx]();
            }
        }
	}

    //after charge time, speed up projectile animations, begin growing
    void EndWait1()
    {
        timer = MyTime.time;
        ++timeIdx;
        growing = true;
        growTimeStart = MyTime.time;

        //change speed of animations
        gameObject.transform.parent.Find("powerUpL").gameObject.GetComponent<UVScroller>().speed = new Vector2(0, 10);
        gameObject.transform.parent.Find("powerUpR").gameObject.GetComponent<UVScroller>().speed = new Vector2(0, 10);
    }

    //after growing, remove waiting time but give laser collider
    void EndGrow()
    {
        // The collider is turned on only at full size, so the laser does harm only while firing.
        gameObject.transform.Find("laserTop").gameObject.GetComponent<MeshCollider>().enabled = true;
        growing = false;
        timer = MyTime.time;
        ++timeIdx;
    }

    //after laserTime, start shrinking animation
    void EndWait2()
    {
        timer = MyTime.time;
        ++timeIdx;
        shrinking = true;
        shrinkTimeStart = MyTime.time;
    }

    //after shrinking time, destroy the cannon
    void EndShrink()
    {
        Destroy(gameObject.transform.parent.gameObject);
    }
}
