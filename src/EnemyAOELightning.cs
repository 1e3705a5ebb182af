/*
 * Builds one lightning from startPos to tarPos and eight short lightnings from tarPos to each
 * neighbouring grid square. It keeps their particles small until spawnTime passes, then restores
 * their size, and after a further lifeTime destroys itself and every lightning. Update runs one
 * step of a two-entry action list chosen by idx: SpawnAction first, then DeathAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyAOELightning : MonoBehaviour
{
    //spawns the lightrings and lightning around a point

    public Vector2 startPos;
    public Vector2 tarPos;
    public float spawnTime;
    private float spawnTimer;
    public float lifeTime;
    private float lifeTimer;

    private int idx;
    /// <summary>
    /// Index 0 is SpawnAction and index 1 is DeathAction; idx moves from 0 to 1 once and never goes
    /// past 1, since DeathAction only destroys.
    /// </summary>
    private List<action_func> funcs;
    private List<GameObject> lightning;

    private ParticleSystem.MinMaxCurve origCurve;
    private ParticleSystem.MinMaxCurve startCurve;
    /// <summary>
    /// Holds one module per built lightning, in the same order as the lightning list, so
    /// SpawnAction can pair them by index.
    /// </summary>
    private List<ParticleSystem.SizeOverLifetimeModule> psSize;

    // Use this for initialization
    //builds a lightning to the target point and a ring of lightnings around it
    void Start()
    {
        psSize = new List<ParticleSystem.SizeOverLifetimeModule>();
        lightning = new List<GameObject>();
        funcs = new List<action_func>();
        spawnTimer = MyTime.time;
        funcs.Add(new action_func(SpawnAction));
        funcs.Add(new action_func(DeathAction));

        lightning.Add(BuildLightning(startPos, tarPos, false));

        // These eight lightnings fan out one grid square in each direction. For example, tarPos
        // (4,3) reaches (3,3), (3,2), (4,2) and so on around to (3,4).
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x-1, tarPos.y), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x-1, tarPos.y-1), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x, tarPos.y - 1), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x + 1, tarPos.y - 1), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x + 1, tarPos.y), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x + 1, tarPos.y+1), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x, tarPos.y + 1), true));
        lightning.Add(BuildLightning(tarPos, new Vector2(tarPos.x - 1, tarPos.y+1), true));
    }

    GameObject BuildLightning(Vector2 p1, Vector2 p2, bool killSpark)
    {
        //builds lightning 
        GameObject obj = Instantiate(Resources.Load("Prefabs/Lightning")) as GameObject;
        obj.transform.position = Globals.GetWorldGridPosition(p1);
        obj.transform.Find("target Sphere").position = Globals.GetWorldGridPosition(p2);
        obj.transform.Find("target Sphere").gameObject.GetComponent<Renderer>().enabled = false;
        obj.transform.parent = Globals.mainCam.gameObject.transform;

        // Unity particle modules are handles onto the live system, so setting size on this copy
        // changes the particles that are drawn.
        psSize.Add(obj.transform.Find("Particle attractor").gameObject.GetComponent<ParticleSystem>().sizeOverLifetime);
        ParticleSystem.SizeOverLifetimeModule sizePS = psSize[psSize.Count - 1];

        origCurve = sizePS.size;
        startCurve = sizePS.size;
        // Sets the multiplier to 0.05 rather than scaling the existing one, so the lightning shows
        // faintly during the spawn delay.
        startCurve.curveMultiplier = 0.05f;

        sizePS.size = startCurve;
        psSize[psSize.Count - 1] = sizePS;

        if (killSpark)
        {
            Destroy(obj.transform.Find("Particle attractor").GetChild(0).gameObject);
            obj.transform.Find("target Sphere").gameObject.GetComponent<Renderer>().enabled = false;
        }

        return obj;
    }


    // Update is called once per frame
    void Update()
    {
        funcs[idx]();
    }

    void SpawnAction()
    {
        // lifeTimer is started only here, so the total life is spawnTime plus lifeTime.
        if (MyTime.time - spawnTimer >= spawnTime)
        {
            for (int i = 0; i < lightning.Count; ++i)
            {
                ParticleSystem.SizeOverLifetimeModule sizePS = psSize[i];
                sizePS.size = origCurve;
                psSize[i] = sizePS;
            }
            lifeTimer = MyTime.time;
            ++idx;
        }
    }

    void DeathAction()
    {
        if (MyTime.time - lifeTimer >= lifeTime)
        {
            Destroy(gameObject);
            for (int i = 0; i < lightning.Count; ++i)
            {
                Destroy(lightning[i]);
            }
        }
    }


    private delegate void action_func();
}
