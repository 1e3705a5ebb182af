using UnityEngine;

/// <summary>
/// Stays hidden until dueTime minus lifeTime, then follows a curve from startPos to tarPos that
/// ends exactly at dueTime.
/// </summary>
public class EnemyMissile : MonoBehaviour
{
	//flies from source towards target at correct tempo, then explodes until it hits something or reaches the tempo time

    public GameObject explosionFab;
    [HideInInspector]
    public Vector2 tarPos;
    [HideInInspector]
    public Vector2 startPos;
    [HideInInspector]
    public float lifeTime;
    [HideInInspector]
    public float dueTime;

    private float startTime;
    private Vector3 lastPos;

    private bool firing;
    private Vector3 forward;

    private float tDist;
    private float vel;

    private Vector3 realLastPos;    

	// Use this for initialization
	//determines spawn time (dueTime - lifetime), last position, and target distance
	void Start ()
    {
        firing = false;
        // Launch time is worked back from the due time; for dueTime 10 and lifeTime 2 the missile
        // launches at 8.
        startTime = dueTime - lifeTime;
        lastPos = gameObject.transform.position;
        gameObject.GetComponent<Renderer>().enabled = false;
        forward = gameObject.transform.forward;

        tDist = Vector3.Distance(Globals.GetWorldGridPosition(startPos), Globals.GetWorldGridPosition(tarPos));
        // Straight-line speed, for a distance of 6 over 2 seconds this is 3 per second.
        vel = tDist / lifeTime;
    }
	
	// Update is called once per frame
    //if we haven't hit target, fly towards target for remaining of the time, change direction, kill
	void Update () 
    {
        if (firing)
        {
            // Counted from the launch time, not the first firing frame, so a late frame does not
            // delay arrival; held at 1 so a late last frame ends on the target.
            float perc = Mathf.Min(1f, (MyTime.time - startTime) / lifeTime);

            Vector3 start = Globals.GetWorldGridPosition(startPos);
            Vector3 end = Globals.GetWorldGridPosition(tarPos);
            // The control point 10 units ahead of the launch direction makes the missile leave
            // forward before bending to the target.
            Vector3 cp = start + (forward * 10);

            // Quadratic Bezier: (1-t)²·start + 2(1-t)t·control + t²·end; at t 0.5 this is a
            // quarter start, half control, a quarter end.
            float x = (1 - perc) * (1 - perc) * start.x + 2 * (1 - perc) * perc * cp.x + perc * perc * end.x; 
            float y = (1 - perc) * (1 - perc) * start.y + 2 * (1 - perc) * perc * cp.y + perc * perc * end.y;

            gameObject.transform.position = new Vector3(x, y, gameObject.transform.position.z);

            Vector3 tDir = gameObject.transform.position - lastPos;
            // Only turns after the missile has moved more than 0.25 since the last turn, which
            // keeps tiny steps from making it shake.
            if(tDir.magnitude > 0.25f) //avoids shudder
            {
                gameObject.transform.rotation = Quaternion.LookRotation(tDir, gameObject.transform.InverseTransformDirection(Vector3.forward));
                lastPos = gameObject.transform.position;
            }
            

            if (perc >= 1)
            {
                // Destroy is deferred to the end of the frame, so the transform below can still be
                // read.
                Destroy(gameObject);
                GameObject explode = Instantiate(explosionFab);
                explode.AddComponent<TimedObject>().lifetime = 1.5f;
                explode.transform.position = gameObject.transform.position;
                explode.transform.parent = gameObject.transform.parent;
            }
        }
        else
        {
            if (MyTime.time >= startTime)
            {
                lastPos = gameObject.transform.position;
                realLastPos = gameObject.transform.position;
                firing = true;
                gameObject.GetComponent<Renderer>().enabled = true;
            }
        }
	}
}
