/*
 * Builds the GameObjects for enemy attacks from a schedule node or from explicit arguments. It
 * uses prefabs, textures and a material that LoadAssets caches in static fields, so LoadAssets has
 * to run before the builders that use them. Most builders turn grid squares into world positions
 * through Globals.GetWorldGridPosition and copy node fields (spawn, target and leave squares, due
 * time) into the attack's own component, which then drives it. Mines and all three lightning kinds
 * are parented to the main camera so they move with the view. The boss fire builders find the live
 * boss by scanning LevelPlayer.schedule for a spawned object whose name starts with boss1 or
 * boss2.
 */
using UnityEngine;
using System.Linq;

public class EnemyWeaponBuilder : MonoBehaviour {

    /// <summary>
    /// These static assets stay null until LoadAssets has run, so a builder called earlier
    /// instantiates or assigns nothing useful.
    /// </summary>
    private static GameObject boss2FireFab;
    private static GameObject laserSightFab;
    private static GameObject enemyMineFab;
    private static Texture laserPowerUpTex, laserTopTex, laserBottomTex;
    private static GameObject quadShotFab;
    private static GameObject enemyMissileFab;
    private static GameObject lightningSlideFab;

    private static Texture2D bulletTex;
    private static Material fadeMat;

    public static void LoadAssets() {
        boss2FireFab = Resources.Load("Prefabs/Boss2Fire") as GameObject;
        laserSightFab = Resources.Load("Prefabs/LaserSight") as GameObject;
        enemyMineFab = Resources.Load("Prefabs/EnemyMine") as GameObject;
        quadShotFab = Resources.Load("Prefabs/QuadShotSource") as GameObject;
        enemyMissileFab = Resources.Load("Prefabs/EnemyMissile") as GameObject;
        lightningSlideFab = Resources.Load("Prefabs/LightningGreen") as GameObject;

        laserPowerUpTex = Resources.Load("Textures/Laser/LaserPowerUp") as Texture2D;
        laserTopTex = Resources.Load("Textures/Laser/LaserTop") as Texture2D;
        laserBottomTex = Resources.Load("Textures/Laser/LaserBottom") as Texture2D;
        bulletTex = Resources.Load("Textures/Bullet") as Texture2D;
        fadeMat = Resources.Load("Materials/FadeBullet") as Material;

        //hack to deal with jitter issues
        //preload mesh obects
        GameObject od1 = GameObject.Instantiate(enemyMineFab);
        // Both warm-up copies are parked far off, at y and z of -1000, and are not destroyed here,
        // so they remain in the scene.
        od1.transform.position = new Vector3(0, -1000, -1000);
        GameObject od2 = GameObject.Instantiate(quadShotFab);
        od2.transform.position = new Vector3(0, -1000, -1000);
        // Removes the QuadShot script from the warm-up copy, so that copy keeps its meshes but not
        // that behaviour.
        GameObject.Destroy(od2.GetComponent<QuadShot>());
    }

    /// <summary>
    /// Copies the node's spawn and target squares and its timing into the missile script, with
    /// node.enterTime going into lifeTime. The missile starts at the spawn square's world position.
    /// </summary>
    public static GameObject BuildEnemyMissile(LevelPlayer.schedule_node_t node) {

        GameObject aMissile = GameObject.Instantiate(enemyMissileFab);
        EnemyMissile aScript = aMissile.GetComponent<EnemyMissile>();
        aScript.startPos = node.spawnSquare;
        aScript.tarPos = node.tarSquare;
        aScript.lifeTime = node.enterTime;
        aScript.dueTime = node.dueTime;

        aMissile.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);
        return aMissile;
    }

    /// <summary>
    /// Returns null when scheduleIdx is past the end of RhythmUI's ringSchedule. Otherwise it
    /// builds a laser sight aimed one cell off the scheduled ring square and adds an EnemyBoss1Fire
    /// that links the sight to the boss object e2.
    /// </summary>
    public static GameObject BuildEnemy2Fire(float dueTime, int scheduleIdx, RhythmUI.MoveDirectionEnum moveDir, GameObject e2) {

        if (scheduleIdx < RhythmUI.Instance.ringSchedule.Count) {
            //build target box
            GameObject targetSprite1 = GameObject.Instantiate(laserSightFab);
            EnemyBoss1Fire e2Script = targetSprite1.AddComponent<EnemyBoss1Fire>();
            e2Script.bossObj = e2;
            e2Script.laserSight = targetSprite1.GetComponent<LaserSight>();
            e2Script.dueTime = dueTime;
            Vector2 offset = Vector2.zero;
            // The offset points against the move direction. For example, a ring square of (3,2)
            // with moveDir LEFT gives an offset of +1 on x, so the sight targets (4,2). Any other
            // enum value leaves the offset at zero.
            switch (moveDir) {
                case RhythmUI.MoveDirectionEnum.LEFT:
                    offset = Vector2.right;
                    break;
                case RhythmUI.MoveDirectionEnum.RIGHT:
                    offset = Vector2.left;
                    break;
                case RhythmUI.MoveDirectionEnum.UP:
                    offset = Vector2.down;
                    break;
                case RhythmUI.MoveDirectionEnum.DOWN:
                    offset = Vector2.up;
                    break;
                default:
                    break;
            }

            targetSprite1.GetComponent<LaserSight>().endPos = RhythmUI.Instance.ringSchedule[scheduleIdx] + offset;
            return targetSprite1;
        }
        return null;
    }

    /// <summary>
    /// Only the first scheduled object whose name starts with boss1 gets linked. If none exists,
    /// the sight is still returned and still aims at node.tarSquare, but it carries no
    /// EnemyBoss1Fire component.
    /// </summary>
    public static GameObject BuildBossFire1(LevelPlayer.schedule_node_t node) {
        GameObject targetSprite1 = GameObject.Instantiate(laserSightFab);

        for (int i = 0; i < LevelPlayer.schedule.Count; i++) {
            if (LevelPlayer.schedule[i] != null &&  LevelPlayer.schedule[i].spawnedObject != null && LevelPlayer.schedule[i].spawnedObject.name.StartsWith("boss1")) {
                EnemyBoss1Fire e2Script = targetSprite1.AddComponent<EnemyBoss1Fire>();
                e2Script.bossObj = LevelPlayer.schedule[i].spawnedObject;
                e2Script.laserSight = targetSprite1.GetComponent<LaserSight>();
                e2Script.dueTime = node.dueTime;
                break;
            }
        }

        targetSprite1.GetComponent<LaserSight>().endPos = node.tarSquare;
        return targetSprite1;
    }

    /// <summary>
    /// Always returns a new empty object. When a boss2 is found, that object gets a Boss2SpreadShot
    /// fed with the node and the fire prefab, a TimedObject with lifetime 2, and is attached to the
    /// boss. With no boss2, the bare object is returned at the origin.
    /// </summary>
    public static GameObject BuildBossFire2(LevelPlayer.schedule_node_t node) {

        GameObject source = new GameObject();
        GameObject e2 = null;
        for (int i = 0; i < LevelPlayer.schedule.Count; i++) {
            if (LevelPlayer.schedule[i] != null &&
                LevelPlayer.schedule[i].spawnedObject != null &&
                LevelPlayer.schedule[i].spawnedObject.name.StartsWith("boss2")) {
                e2 = LevelPlayer.schedule[i].spawnedObject;
                Boss2SpreadShot bSpread = source.AddComponent<Boss2SpreadShot>();
                // The position is set before parenting, so the source starts exactly on the boss
                // and then follows it.
                source.transform.position = e2.transform.position;
                source.transform.parent = e2.transform;
                source.AddComponent<TimedObject>().lifetime = 2;
                bSpread.node = node;
                bSpread.shotFab = boss2FireFab;
                break;
            }
        }

        return source;
    }

    public static GameObject BuildMine(LevelPlayer.schedule_node_t node) {
        GameObject mine = GameObject.Instantiate(enemyMineFab);
        // Placing the mine first and then parenting it to the camera keeps its world spot at
        // creation; from then on it moves with the camera.
        mine.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);
        mine.transform.parent = Globals.mainCam.gameObject.transform;
        return mine;
    }

    public static GameObject BuildLightning(LevelPlayer.schedule_node_t node) {
        //lightning
        GameObject lightning = new GameObject();
        EnemyLightning eLightning = lightning.AddComponent<EnemyLightning>();
        eLightning.startPos = node.spawnSquare;
        eLightning.tarPos = node.tarSquare;
        eLightning.lifeTime = 1.5f;
        // spawnTime is the time left until the due time, clamped at zero. For example, due at 10.0
        // with MyTime.time at 9.4 gives 0.6, and a node that is already late gives 0. Lifetime is
        // fixed at 1.5.
        eLightning.spawnTime = Mathf.Max(0,node.dueTime - MyTime.time);
        lightning.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);
        lightning.transform.parent = Globals.mainCam.gameObject.transform;
        return lightning;

    }

    /// <summary>
    /// Same setup as BuildLightning, but it uses EnemyAOELightning and a shorter lifetime of 0.5.
    /// </summary>
    public static GameObject BuildLightningAOE(LevelPlayer.schedule_node_t node) {
        //lightning
        GameObject lightning = new GameObject();
        EnemyAOELightning eLightning = lightning.AddComponent<EnemyAOELightning>();
        eLightning.startPos = node.spawnSquare;
        eLightning.tarPos = node.tarSquare;
        eLightning.lifeTime = 0.5f;
        eLightning.spawnTime = Mathf.Max(0, node.dueTime - MyTime.time);
        lightning.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);
        lightning.transform.parent = Globals.mainCam.gameObject.transform;
        return lightning;

    }

    /// <summary>
    /// Assembles a laser from four quads. Two powerUp quads scroll their UVs in opposite directions
    /// and sit on either side of the centre. laserTop and laserBottom share a holder named
    /// laserHolder that carries EnemyLaser. The returned root, named Laser, sits at the centre
    /// between the powerUp quads; EnemyWeaponPositioner.PositionLaser later reads laserHolder's
    /// first child to measure the laser.
    /// </summary>
    public static GameObject BuildLaser() {
        // This material is loaded through Resources on each call, not cached in LoadAssets.
        Material mat = Resources.Load("Materials/Fade") as Material;

        //2 quads
        GameObject powerUpL = GameObject.CreatePrimitive(PrimitiveType.Quad);
        powerUpL.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        powerUpL.name = "powerUpL";
        GameObject powerUpR = GameObject.CreatePrimitive(PrimitiveType.Quad);
        powerUpR.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        powerUpR.name = "powerUpR";
        GameObject laserTop = GameObject.CreatePrimitive(PrimitiveType.Quad);
        laserTop.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        laserTop.name = "laserTop";
        GameObject laserBottom = GameObject.CreatePrimitive(PrimitiveType.Quad);
        laserBottom.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        laserBottom.name = "laserBottom";

        // Only powerUpL is sized through ScaleToGrid at the player's depth. The other quads are
        // moved to the player's z and take their scale from it.
        ScaleToGrid.XScale(powerUpL, 0.5f, Globals.playerObj.transform.position.z);
        ScaleToGrid.YScale(powerUpL, 20, Globals.playerObj.transform.position.z);
        powerUpR.transform.position = new Vector3(powerUpR.transform.position.x, powerUpR.transform.position.y, Globals.playerObj.transform.position.z);
        laserTop.transform.position = new Vector3(laserTop.transform.position.x, laserTop.transform.position.y, Globals.playerObj.transform.position.z);
        laserBottom.transform.position = new Vector3(laserBottom.transform.position.x, laserBottom.transform.position.y, Globals.playerObj.transform.position.z);
        
        powerUpR.transform.localScale = powerUpL.transform.localScale;
        // laserTop is twice powerUpL's width with the same height, and laserBottom copies that
        // scale.
        laserTop.transform.localScale = new Vector3(powerUpL.transform.localScale.x * 2, powerUpL.transform.localScale.y, powerUpL.transform.localScale.z);
        laserBottom.transform.localScale = laserTop.transform.localScale;
        

        // After Fade is assigned, reading renderer.material gives each renderer its own instance,
        // so setting mainTexture on one quad does not change the others or the Fade asset.
        powerUpL.GetComponent <Renderer>().material = mat;
        powerUpR.GetComponent<Renderer>().material = mat;
        laserTop.GetComponent<Renderer>().material = mat;
        laserBottom.GetComponent<Renderer>().material = mat;

        powerUpL.GetComponent<Renderer>().material.mainTexture = laserPowerUpTex;
        powerUpR.GetComponent<Renderer>().material.mainTexture = laserPowerUpTex;
        laserTop.GetComponent<Renderer>().material.mainTexture = laserTopTex;
        laserBottom.GetComponent<Renderer>().material.mainTexture = laserBottomTex;
        
        // Offsets laserTop by 0.001 along -z so it does not share a depth with laserBottom.
        laserTop.transform.position -= Vector3.forward * 0.001f;
        
        // Both powerUp quads are shifted by powerUpL's half width in opposite directions from
        // their common x, so their inner edges meet at that point.
        powerUpL.transform.position += Vector3.left * powerUpL.GetComponent<Renderer>().bounds.extents.x;
        powerUpR.transform.position += Vector3.right * powerUpL.GetComponent<Renderer>().bounds.extents.x;
        
        GameObject holder = new GameObject();
        holder.name = "laserHolder";
        holder.transform.position = laserTop.transform.position;
        laserTop.transform.parent = holder.transform;
        laserBottom.transform.parent = holder.transform;

        GameObject laser = new GameObject();
        laser.name = "Laser";
        // The root is placed back at that meeting point by adding the same half width to
        // powerUpL's shifted position.
        laser.transform.position = powerUpL.transform.position + powerUpL.GetComponent<Renderer>().bounds.extents.x * Vector3.right;
        powerUpL.transform.parent = laser.transform;
        powerUpR.transform.parent = laser.transform;
        holder.transform.parent = laser.transform;

        float scrollSpd = 2;
        powerUpL.AddComponent<UVScroller>().speed = new Vector2(-scrollSpd, 0);
        powerUpR.AddComponent<UVScroller>().speed = new Vector2(scrollSpd, 0);

        // Scaling the holder to a tenth of its width narrows both beam quads around laserTop's
        // position.
        holder.transform.localScale = new Vector3(holder.transform.localScale.x * 0.1f, holder.transform.localScale.y, holder.transform.localScale.z);
        holder.AddComponent<EnemyLaser>();
        // laserBottom loses its collider and laserTop's collider is disabled, so neither beam quad
        // keeps an active mesh collider.
        GameObject.Destroy(laserBottom.GetComponent<MeshCollider>());
        laserTop.GetComponent<MeshCollider>().enabled = false;

        return laser;
    }

    /// <summary>
    /// Makes a quad with the bullet texture on its own instance of fadeMat and sizes it through
    /// ScaleToGrid. It then wraps the quad in a holder whose forward matches the quad's up
    /// direction; the holder, not the quad, is returned.
    /// </summary>
    public static GameObject BuildBullet1() {
        GameObject bullet = GameObject.CreatePrimitive(PrimitiveType.Quad);
        bullet.GetComponent<Renderer>().material = fadeMat;
        bullet.GetComponent<Renderer>().material.mainTexture = bulletTex;
        bullet.name = "bullet1";
        ScaleToGrid.XScale(bullet, 0.15f, Globals.playerObj.transform.position.z);
        ScaleToGrid.YScale(bullet, 1, Globals.playerObj.transform.position.z);


        GameObject holder = new GameObject();
        holder.transform.rotation = Quaternion.LookRotation(bullet.transform.up);
        holder.transform.position = bullet.transform.position;
        holder.name = "bullet1";
        bullet.transform.parent = holder.transform;
        
        return holder;
    }

    /// <summary>
    /// Instantiates the slide prefab at node.spawnSquare and places its child target Sphere four
    /// cells away. It adds LerpToGridPosition to carry the object toward node.leaveSquare, and
    /// records the result in node.spawnedObject.
    /// </summary>
    public static GameObject BuildLightningSlide(LevelPlayer.schedule_node_t node) {
        GameObject lightning = GameObject.Instantiate(lightningSlideFab);
        GameObject tar = lightning.transform.Find("target Sphere").gameObject;
        Vector2 spawnPos = Globals.GetGridPosition(Globals.playerObj.transform.position);
        Vector2 tarPos = node.tarSquare;
        Vector2 dir = Vector2.zero;
        // As in BuildEnemy2Fire, dir points against the move direction. The particle spread runs
        // across it at 0.75: horizontal for UP and DOWN, vertical for LEFT and RIGHT. Any other
        // value leaves dir at zero and the spread unchanged.
        switch (node.moveDir) {
            case RhythmUI.MoveDirectionEnum.UP:
                dir = Vector2.down;
                lightning.transform.Find("Particle attractor").gameObject.GetComponent<particleAttractorLinear>().spreadDir = Vector3.right * 0.75f;
                break;
            case RhythmUI.MoveDirectionEnum.DOWN:
                dir = Vector2.up; 
                lightning.transform.Find("Particle attractor").gameObject.GetComponent<particleAttractorLinear>().spreadDir = Vector3.right * 0.75f;
                break;
            case RhythmUI.MoveDirectionEnum.LEFT:
                dir = Vector2.right; 
                lightning.transform.Find("Particle attractor").gameObject.GetComponent<particleAttractorLinear>().spreadDir = Vector3.up * 0.75f;
                break;
            case RhythmUI.MoveDirectionEnum.RIGHT:
                dir = Vector2.left;
                lightning.transform.Find("Particle attractor").gameObject.GetComponent<particleAttractorLinear>().spreadDir = Vector3.up*0.75f;
                break;
            default:
                break;
        }
        lightning.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);
        // For example, spawnSquare (5,2) with moveDir UP gives dir (0,-1), which puts the target
        // sphere at (5,-2).
        tar.transform.position = Globals.GetWorldGridPosition(node.spawnSquare + dir * 4);
        // spawnPos is recomputed from the placed world position, which snaps it to grid
        // coordinates through Globals.GetGridPosition.
        spawnPos = Globals.GetGridPosition(lightning.transform.position);
        lightning.transform.parent = Globals.mainCam.gameObject.transform;

        LerpToGridPosition ltgp = lightning.AddComponent<LerpToGridPosition>();
        ltgp.startPos = spawnPos;
        // The end point keeps the same offset from leaveSquare that spawnPos has from spawnSquare.
        // When the snap returns spawnSquare itself, the offset is zero and the end is leaveSquare.
        ltgp.tarPos = node.leaveSquare + (spawnPos - node.spawnSquare);


        float dist1 = Vector2.Distance(spawnPos, tarPos);
        float dist2 = Vector2.Distance(spawnPos, ltgp.tarPos);
        // percToStop is the share of the full path already covered when tarSquare is reached. For
        // example, a target 1 cell away on a path of 4 cells gives 0.25. It is also passed on as
        // turboPerc.
        float percToStop = dist1 / dist2;

        // Sized so the target is reached at 90% of the time to dueTime, e.g. 1 second to due with
        // perc 0.5 gives a 1.8 second lifetime; dueTime must be ahead of MyTime.time or the
        // lifetime is zero or negative.
        ltgp.lifetime = (node.dueTime - MyTime.time) * 0.9f / percToStop;
        ltgp.turboPerc = percToStop;

        node.spawnedObject = lightning;
        return lightning;
    }

    public static GameObject BuildQuadShot(LevelPlayer.schedule_node_t node) {
        GameObject quadShot = GameObject.Instantiate(quadShotFab);
        quadShot.transform.position = Globals.GetWorldGridPosition(node.spawnSquare);
        quadShot.GetComponent<QuadShot>().node = node;
        return quadShot;
    }

}
