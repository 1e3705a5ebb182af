/*
 * Waits until dueTime, then fires one shot from the boss toward the end of its laser sight and
 * removes the sight. Until then, LateUpdate pins the laser's start to the boss every frame. If the
 * boss is gone, the whole object is destroyed instead.
 */
using UnityEngine;

public class EnemyBoss1Fire : MonoBehaviour
{
	//spawns a cannon ball that follows the laser
    
    public GameObject bossObj;
    public LaserSight laserSight;
    public float dueTime;
    public float shotTime = 0.5f;
    private GameObject shotObj = null;

    // Update is called once per frame
    void Update()
    {
        if (bossObj != null)
        {
            if (shotObj == null && MyTime.time >= dueTime)
            {
                shotObj = Instantiate(Resources.Load("Prefabs/Boss1Fire")) as GameObject;
                shotObj.transform.position = bossObj.transform.position;
                shotObj.transform.rotation = Quaternion.LookRotation(Globals.playerObj.transform.position - shotObj.transform.position);

                // The shot lerps from the boss's grid square to laserSight.endPos over shotTime
                // seconds.
                LerpToGridPosition lastPos = shotObj.AddComponent<LerpToGridPosition>();
                lastPos.lifetime = shotTime;
                lastPos.startPos = Globals.GetGridPosition(shotObj.transform.position);
                lastPos.tarPos = laserSight.endPos;

                Destroy(gameObject.GetComponent<LaserSight>());
                Destroy(gameObject.GetComponent<LineRenderer>());
                // Removing this component stops further Updates, so only one shot is made.
                Destroy(this);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void LateUpdate()
    {
        if (shotObj == null && laserSight != null && bossObj != null)
        {
            laserSight.startPos = bossObj.transform.position;
        }
    }
}
