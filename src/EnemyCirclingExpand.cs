using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ring of orbs spins round this object and, half a second before node.dueTime, expands past the
/// target square.
/// </summary>
public class EnemyCirclingExpand : MonoBehaviour
{
	//spawns a circling orb that aproaches with the correct tempo

    public GameObject orbFab;
    public float minRadius;
    public float spinSpeed;
    public int numOrbs;
    public Vector3 centerOffset;
    public  LevelPlayer.schedule_node_t node;
    List<GameObject> orbs;
    List<float> angles;
    public bool grow;
    private float growTimer;
    private float growTime;

    private float curRadius;
    private float tarRadius;

	// Use this for initialization
    //computes intial positions of the orbs in a circle with minRadius
	void Start()
    {
        orbs = new List<GameObject>();
        angles = new List<float>();
        curRadius = minRadius;

        // Angles are spaced evenly in radians; with 4 orbs the step is 90 degrees, about 1.571
        // radians.
        float step = 360f / numOrbs;
        step *= Mathf.Deg2Rad;
        for (int i = 0; i < numOrbs; ++i)
        {
            orbs.Add(Instantiate(orbFab));
            orbs[i].transform.position = (gameObject.transform.position + centerOffset) + new Vector3(Mathf.Cos(i * step) * curRadius, Mathf.Sin(i * step) * curRadius, 0);
            orbs[i].transform.parent = gameObject.transform;
            angles.Add(i * step);
        }
    }
	
	// Update is called once per frame
    //checks grow conditions and grows if necessary, then moves the orbs around their center
	void Update()
    {
        if (grow)
        {
            Grow();
        }
        else if (MyTime.time + 0.5f > node.dueTime)
        {
            StartGrow();
        }

        Rotate();
    }

    //moves the orbs around their center
    void Rotate()
    {
        for (int i = 0; i < orbs.Count; ++i)
        {
            float curAngle = angles[i];
            curAngle += MyTime.deltaTime * spinSpeed;
            if (curAngle > Mathf.PI * 2)
            {
                // Keeps the angle in 0 to 2π so it does not grow without limit.
                curAngle -= Mathf.PI * 2;
            }
            Vector3 curPos = gameObject.transform.position + centerOffset + new Vector3(Mathf.Cos(curAngle) * curRadius, Mathf.Sin(curAngle) * curRadius, 0);
            orbs[i].transform.position = curPos;
            angles[i] = curAngle;
        }
    }
    //lerps radius to target then destroys the object
    void Grow()
    {
        // perc goes from 0 to 1 over growTime; Lerp clamps, so the radius stops at tarRadius.
        float perc = (MyTime.time - growTimer) / growTime;
        curRadius = Mathf.Lerp(minRadius, tarRadius, perc);

        if (perc >= 1)
        {
            for (int i = 0; i < orbs.Count; ++i)
            {
                Destroy(orbs[i]);
            }
            // Removes only this behaviour and the orbs; the GameObject itself stays.
            Destroy(this);
        }
    }

    //sets radius targets and time to grow (0.9 since we need them to be all the way grown and still push the player back
    public void StartGrow()
    {
        grow = true;
        growTimer = MyTime.time;

        // node.rotation packs a grid square: x in the high 16 bits, y in the low 16 bits taken as
        // signed by the shift pair.
        float x = node.rotation >> 16;
        float y = node.rotation << 16 >> 16;
        Vector3 worldPos = Globals.GetWorldGridPosition(new Vector2(x, y));
        tarRadius = Vector3.Distance(Globals.GetWorldGridPosition(node.tarSquare), worldPos);

        // Fraction of the full growth, which runs 30 units beyond the target, that reaches the
        // target radius. For minRadius 2 and target distance 10 it is 8 / 38, about 0.21.
        float lengthPerc = Mathf.Abs(tarRadius - minRadius) / Mathf.Abs((tarRadius + 30) - minRadius);
        // Scales the time so the target radius is reached at 90% of the time left before dueTime.
        // With 0.5 s left and fraction 0.21, growTime is about 2.1 s.
        growTime = (node.dueTime - MyTime.time) * 0.9f / lengthPerc;
        tarRadius += 30;
    }
}
