/*
 * Draws one lightning from startPos to tarPos under the main camera. Its particles show at a 0.05
 * size multiplier until spawnTime passes, then the original size is restored. After a further
 * lifeTime, the component destroys itself and the lightning. Update calls SpawnAction until idx
 * advances, then calls DeathAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyLightning : MonoBehaviour
{
    //spawns the lightning line between source and target, deletes after lifeTime

    public Vector2 startPos;
    public Vector2 tarPos;
    public float spawnTime;
    private float spawnTimer;
    public float lifeTime;
    private float lifeTimer;

    private int idx;
    private List<action_func> funcs;
    private GameObject lightning;

    private ParticleSystem.MinMaxCurve origCurve;
    private ParticleSystem.MinMaxCurve startCurve;
    /// <summary>
    /// This module handle is kept as a field, so setting its size later in SpawnAction still
    /// changes the live particle system.
    /// </summary>
    private ParticleSystem.SizeOverLifetimeModule psSize;
    // Use this for initialization
    void Start()
    {
        funcs = new List<action_func>();
        spawnTimer = MyTime.time;
        funcs.Add(new action_func(SpawnAction));
        funcs.Add(new action_func(DeathAction));

        lightning = Instantiate(Resources.Load("Prefabs/Lightning")) as GameObject;
        lightning.transform.position = Globals.GetWorldGridPosition(startPos);
        lightning.transform.Find("target Sphere").position = Globals.GetWorldGridPosition(tarPos);
        lightning.transform.parent = Globals.mainCam.gameObject.transform;

        psSize = lightning.transform.Find("Particle attractor").gameObject.GetComponent<ParticleSystem>().sizeOverLifetime;

        origCurve = psSize.size;
        startCurve = psSize.size;
        startCurve.curveMultiplier = 0.05f;

        psSize.size = startCurve;
    }

    // Update is called once per frame
    void Update()
    {
        funcs[idx]();
    }

    void SpawnAction()
    {
        if(MyTime.time - spawnTimer >= spawnTime)
        {
            psSize.size = origCurve;
            // lifeTime is counted from the end of the spawn delay, so the total life is spawnTime
            // plus lifeTime.
            lifeTimer = MyTime.time;
            ++idx;
        }
    }

    void DeathAction()
    {
        if(MyTime.time - lifeTimer >= lifeTime)
        {
            Destroy(gameObject);
            Destroy(lightning);
        }
    }


    private delegate void action_func();
}
