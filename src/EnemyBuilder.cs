/*
 * Loads the enemy and boss prefabs, warms them up, and fills queues of pre-made drones and missile
 * shooters. It then builds each enemy kind on demand and copies its grid squares and schedule
 * times onto its Enemy1 component. LoadAssets must run once, after LevelPlayer.schedule is filled
 * and before any Build call, because it sets every prefab and creates both pools. Drones and
 * missile shooters are taken from those pools, while every other kind is newly instantiated. The
 * boss builders size their health from the schedule.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBuilder : MonoBehaviour
{
	//creates multiple pools for each type of enemy

    static GameObject enemy1Fab;
    static GameObject enemy2Fab;
    static GameObject enemyMissileShooterFab;
    static GameObject droneFab;
    static GameObject circlingFab;
    static GameObject boss1Fab;
    static GameObject boss2Fab;
    static GameObject boss3Fab;
    static GameObject boss4Fab;

    /// <summary>
    /// Each queue holds exactly one object per matching schedule entry. Calling BuildDrone or
    /// BuildEnemyMissileShooter more often than that makes Queue.Dequeue throw on an empty queue.
    /// </summary>
    static Queue<GameObject> lightningDronesPool;
    static Queue<GameObject> missileShootersPool;

    /// <summary>
    /// These public lists hold the same objects as the queues, and entries stay here after they are
    /// dequeued.
    /// </summary>
    public static List<GameObject> lightningDronesPoolHelper;
    public static List<GameObject> missileShootersPoolHelper;

    public static void LoadAssets()
    {
        //loads the prefabs
        enemy1Fab = Resources.Load("Prefabs/Enemy1") as GameObject;
        enemy2Fab = Resources.Load("Prefabs/Enemy2") as GameObject;
        enemyMissileShooterFab = Resources.Load("Prefabs/EnemyMissileShooter") as GameObject;
        droneFab = Resources.Load("Prefabs/Drone") as GameObject;
        circlingFab = Resources.Load("Prefabs/CirclingSource") as GameObject;
        boss1Fab = Resources.Load("Prefabs/Boss1") as GameObject;
        boss2Fab = Resources.Load("Prefabs/Boss2") as GameObject;
        boss3Fab = Resources.Load("Prefabs/Boss3") as GameObject;
        boss4Fab = Resources.Load("Prefabs/Boss4") as GameObject;

        //add these two lines to cleanse first time instantiation calls (cause a hiccup otherwise)
        GameObject f = Instantiate(enemy1Fab);
        // The warm-up copies are parked far away at (0, -1000, -1000) with their behaviour
        // component removed. They are left in the scene, not destroyed.
        f.transform.position = new Vector3(0, -1000, -1000);
        Destroy(f.GetComponent<Enemy1>());

        GameObject d = Instantiate(droneFab);
        d.transform.position = new Vector3(0, -1000, -1000);
        Destroy(d.GetComponent<Enemy1>());

        //load all the prefabs for circling expands
        GameObject c = Instantiate(circlingFab);
        c.transform.position = new Vector3(0, -1000, -1000);
        Destroy(c.GetComponent<EnemyCirclingExpand>());
        //load boss prefabs
        GameObject b1 = Instantiate(boss1Fab);
        b1.transform.position = new Vector3(0, -1000, -1000);
        Destroy(b1.GetComponent<Boss1>());
        GameObject b2 = Instantiate(boss2Fab);
        b2.transform.position = new Vector3(0, -1000, -1000);
        Destroy(b2.GetComponent<Boss2>());


        //initialize all of the pools
        lightningDronesPool = new Queue<GameObject>();
        missileShootersPool = new Queue<GameObject>();

        lightningDronesPoolHelper = new List<GameObject>();
        missileShootersPoolHelper = new List<GameObject>(); 

        // One pass over the schedule: each DRONE entry adds one drone, and each
        // ENEMY_MISSILE_SHOOTER or ENEMY_MISSILE_SHOOTER_FIRE entry adds one missile shooter. For
        // example, 3 drone entries and 2 shooter entries give pools of 3 and 2.
        for (int i = 0; i < LevelPlayer.schedule.Count; ++i)
        {
            if(LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.DRONE)
            {
                GameObject obj = Instantiate(droneFab);
                lightningDronesPoolHelper.Add(obj);
                lightningDronesPool.Enqueue(obj);
            }
            else if(LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.ENEMY_MISSILE_SHOOTER || LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.ENEMY_MISSILE_SHOOTER_FIRE)
            {
                GameObject obj = Instantiate(enemyMissileShooterFab);
                missileShootersPoolHelper.Add(obj);
                missileShootersPool.Enqueue(obj);
            }
        }
        // Added only after both pools are filled.
        Globals.mainCam.gameObject.AddComponent<PoolInitializer>();
    }
    //loads the enemies of type i
    public static GameObject BuildEnemy1(Vector2 tarSquare, Vector2 spawnSquare, float leaveTime, Vector2 leaveSquare, float enterTime, float exitTime)
    {
        GameObject obj = Instantiate(enemy1Fab);
        // Every builder sets the same six Enemy1 fields from its arguments, which are grid squares
        // and schedule times.
        Enemy1 en = obj.GetComponent<Enemy1>();

        en.tarSquare = tarSquare;
        en.spawnSquare = spawnSquare;
        en.leaveTime = leaveTime;
        en.leaveSquare = leaveSquare;
        en.enterTime = enterTime;
        en.exitTime = exitTime;
        
        return obj;
    }

    public static GameObject BuildEnemy2(Vector2 tarSquare, Vector2 spawnSquare, float leaveTime, Vector2 leaveSquare, float enterTime, float exitTime)
    {
        GameObject obj = Instantiate(enemy2Fab);
        // The Enemy2 prefab is driven by the same Enemy1 component.
        Enemy1 en = obj.GetComponent<Enemy1>();

        en.tarSquare = tarSquare;
        en.spawnSquare = spawnSquare;
        en.leaveTime = leaveTime;
        en.leaveSquare = leaveSquare;
        en.enterTime = enterTime;
        en.exitTime = exitTime;

        return obj;
    }

    public static GameObject BuildEnemy2Fire(Vector2 tarSquare, float dueTime, Vector2 spawnSquare, float leaveTime, Vector2 leaveSquare, float enterTime, float exitTime, int scheduleIdx, RhythmUI.MoveDirectionEnum moveDir)
    {
        GameObject obj = Instantiate(enemy2Fab);
        Enemy1 en = obj.GetComponent<Enemy1>();

        en.tarSquare = tarSquare;
        en.spawnSquare = spawnSquare;
        en.leaveTime = leaveTime;
        en.leaveSquare = leaveSquare;
        en.enterTime = enterTime;
        en.exitTime = exitTime;

        // Runs after the Enemy1 fields are set, handing the built object to EnemyWeaponBuilder
        // along with its due time, schedule index and move direction.
        EnemyWeaponBuilder.BuildEnemy2Fire(dueTime, scheduleIdx, moveDir, obj);

        return obj;
    }

    public static GameObject BuildEnemyMissileShooter(Vector2 tarSquare, Vector2 spawnSquare, float leaveTime, Vector2 leaveSquare, float enterTime, float exitTime)
    {
        GameObject obj = missileShootersPool.Dequeue();
        // Pooled objects are activated and then sent Start by message, which calls any Start
        // method on the object's components. The Enemy1 fields are assigned only after that call.
        obj.SetActive(true);
        obj.SendMessage("Start");
        Enemy1 en = obj.GetComponent<Enemy1>();

        en.tarSquare = tarSquare;
        en.spawnSquare = spawnSquare;
        en.leaveTime = leaveTime;
        en.leaveSquare = leaveSquare;
        en.enterTime = enterTime;
        en.exitTime = exitTime;

        return obj;
    }

    public static GameObject BuildDrone(Vector2 tarSquare, Vector2 spawnSquare, float leaveTime, Vector2 leaveSquare, float enterTime, float exitTime)
    {
        // The same pooled activation as the missile shooter, drawn from the drone queue.
        GameObject obj = lightningDronesPool.Dequeue();
        obj.SetActive(true);
        obj.SendMessage("Start");
        Enemy1 en = obj.GetComponent<Enemy1>();

        en.tarSquare = tarSquare;
        en.spawnSquare = spawnSquare;
        en.leaveTime = leaveTime;
        en.leaveSquare = leaveSquare;
        en.enterTime = enterTime;
        en.exitTime = exitTime;

        return obj;
    }

    public static GameObject BuildCircleExpand(LevelPlayer.schedule_node_t node)
    {
        GameObject obj = Instantiate(circlingFab);
        // The node is set before the circling component's first Update, which reads node.dueTime.
        obj.GetComponent<EnemyCirclingExpand>().node = node;
        obj.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);

        // The circling prefab gets its Enemy1 added at runtime, filled from the node's own fields.
        Enemy1 en = obj.AddComponent<Enemy1>();
        en.tarSquare = node.tarSquare;
        en.spawnSquare = node.spawnSquare;
        en.leaveTime = node.leaveTime;
        en.leaveSquare = node.leaveSquare;
        en.enterTime = node.enterTime;
        en.exitTime = node.exitTime;

        return obj;
    }

    public static GameObject BuildBoss1(float enterTime, float exitTime)
    {
        GameObject obj = Instantiate(boss1Fab);
        // Health equals the number of SHOOT_BOSS entries in the whole schedule. For example, 12
        // entries give MaxHealth 12, and none gives 0.
        int hpCount = 0;
        for(int i=0; i<LevelPlayer.schedule.Count; ++i)
        {
            if(LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT_BOSS)
            {
                ++hpCount;
            }
        }
        Debug.Log("hpCount " + hpCount);
        Boss1 bb = obj.GetComponent<Boss1>();
        bb.enterTime = enterTime;
        // exitTime is stored as the boss's strafeTime.
        bb.strafeTime = exitTime;
        // Set right after Instantiate, so EnemyData.Start copies it into Health on the object's
        // first frame.
        obj.GetComponent<EnemyData>().MaxHealth = hpCount;
        return obj;
    }
    public static GameObject BuildBoss2(float enterTime, float exitTime)
    {
        GameObject obj = Instantiate(boss2Fab);
        int hpCount = 0;
        for (int i = 0; i < LevelPlayer.schedule.Count; ++i)
        {
            if (LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT_BOSS)
            {
                ++hpCount;
            }
        }
        Debug.Log("hpCount " + hpCount);
        // The Boss2 prefab is configured through its Boss2 component.
        Boss2 bb = obj.GetComponent<Boss2>();
        bb.enterTime = enterTime;
        bb.strafeTime = exitTime;
        obj.GetComponent<EnemyData>().MaxHealth = hpCount;
        return obj;
    }
    public static GameObject BuildBoss3(float enterTime, float exitTime)
    {
        GameObject obj = Instantiate(boss3Fab);
        int hpCount = 0;
        for (int i = 0; i < LevelPlayer.schedule.Count; ++i)
        {
            if (LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT_BOSS)
            {
                ++hpCount;
            }
        }
        Debug.Log("hpCount " + hpCount);
        // The Boss3 prefab is configured through a Boss1 component.
        Boss1 bb = obj.GetComponent<Boss1>();
        bb.enterTime = enterTime;
        bb.strafeTime = exitTime;
        obj.GetComponent<EnemyData>().MaxHealth = hpCount;
        return obj;
    }
    public static GameObject BuildBoss4(float enterTime, float exitTime)
    {
        GameObject obj = Instantiate(boss4Fab);
        int hpCount = 0;
        for (int i = 0; i < LevelPlayer.schedule.Count; ++i)
        {
            if (LevelPlayer.schedule[i].enemyType == LevelPlayer.EnemyTypeEnum.SHOOT_BOSS)
            {
                ++hpCount;
            }
        }
        Debug.Log("hpCount " + hpCount);
        // The Boss4 prefab is also configured through a Boss1 component.
        Boss1 bb = obj.GetComponent<Boss1>();
        bb.enterTime = enterTime;
        bb.strafeTime = exitTime;
        obj.GetComponent<EnemyData>().MaxHealth = hpCount;
        return obj;
    }

}
