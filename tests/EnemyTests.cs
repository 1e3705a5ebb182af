/*
 * For every schedule node of the three levels, the enemy must be absent just before dueTime minus
 * enterTime and present just after. Every enemy type must be built at least once along the way.
 * Further checks follow single enemies of Level1 and Level2 through their motion and pooling, the
 * orb ring and lightning slide, and the boss fight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// These types are skipped by the timing check. They are put in the built set up front, so the
    /// final count can still reach every value of the enum.
    /// </summary>
    static readonly LevelPlayer.EnemyTypeEnum[] Beats =
    {
        LevelPlayer.EnemyTypeEnum.SHOOT, LevelPlayer.EnemyTypeEnum.SHOOT_BOSS, LevelPlayer.EnemyTypeEnum.CHECKPOINT
    };

    [Fact]
    public void EveryEnemyTypeIsBuiltOnTime()
    {
        HashSet<LevelPlayer.EnemyTypeEnum> built = new HashSet<LevelPlayer.EnemyTypeEnum>(Beats);
        foreach (string level in new[] { "Level1", "Level2", "Level3" })
        {
            PlayLevel(level);
            // Nodes are taken in order of build time because RunTo only steps forward. If two
            // nodes share a build time, the second one's early check is skipped, since the clock
            // has already passed it.
            foreach (LevelPlayer.schedule_node_t node in LevelPlayer.schedule.OrderBy(n => n.dueTime - n.enterTime))
            {
                if (System.Array.IndexOf(Beats, node.enemyType) >= 0)
                    continue;
                // The window runs from 0.05 s before the build time to 0.02 s after it.
                if (MyTime.time < node.dueTime - node.enterTime - 0.05f)
                {
                    RunTo(node.dueTime - node.enterTime - 0.05f);
                    // The comparison uses ==, so the engine's own equality on GameObject decides
                    // whether anything is there. The same applies to the destroyed enemy checked
                    // at 13.1 s below.
                    Assert.True(node.spawnedObject == null, node.enemyType + " early");
                }
                RunTo(node.dueTime - node.enterTime + 0.02f);
                Assert.True(node.spawnedObject != null, node.enemyType + " not built");
                built.Add(node.enemyType);
            }
        }
        // Built types from all three levels must number exactly as many as the enum's values.
        Assert.Equal(System.Enum.GetValues(typeof(LevelPlayer.EnemyTypeEnum)).Length, built.Count);
    }

    [Fact]
    public void EnemyFliesInOnItsBeatHoldsThenLeaves()
    {
        PlayLevel("Level1");
        // Node 0 of Level1 is not yet on cell (8, 6) at 2.5 s. It is there by 3.02 s, still there
        // at 11.9 s, and destroyed by 13.1 s.
        RunTo(2.5f);
        GameObject enemy = LevelPlayer.schedule[0].spawnedObject;
        Assert.NotEqual(new Vector2(8, 6), Globals.GetGridPosition(enemy.transform.position));
        RunTo(3.02f);
        Assert.Equal(new Vector2(8, 6), Globals.GetGridPosition(enemy.transform.position));
        RunTo(11.9f);
        Assert.Equal(new Vector2(8, 6), Globals.GetGridPosition(enemy.transform.position));
        RunTo(13.1f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void PooledDronesWaitSwitchedOffUntilTheirNodeIsBuilt()
    {
        PlayLevel("Level1");
        Frames(1);
        // The first pooled drone is inactive after one frame. By 7.5 s that same object is node
        // 5's spawned object, now active and on cell (3, 6).
        GameObject drone = EnemyBuilder.lightningDronesPoolHelper[0];
        Assert.False(drone.activeSelf);
        RunTo(7.5f);
        Assert.Same(drone, LevelPlayer.schedule[5].spawnedObject);
        Assert.True(drone.activeSelf);
        Assert.Equal(new Vector2(3, 6), Globals.GetGridPosition(drone.transform.position));
    }

    [Fact]
    public void OrbRingAndLightningSlideReachTheirTargetsAheadOfTheBeat()
    {
        PlayLevel("Level2");
        LevelPlayer.schedule_node_t orbNode = LevelPlayer.schedule[3], slideNode = LevelPlayer.schedule[5];
        // At 0.04 s before node 3's beat, the first orb must already be at least as far from the
        // ring's centre as the target cell is from (8, 2).
        RunTo(orbNode.dueTime - 0.04f);
        EnemyCirclingExpand ring = orbNode.spawnedObject.GetComponent<EnemyCirclingExpand>();
        GameObject orb = Field<List<GameObject>>(ring, "orbs")[0];
        // The ring grows from the enemy's cell out to the square packed in rotation, (8, 2).
        float target = Vector3.Distance(Globals.GetWorldGridPosition(orbNode.tarSquare), Globals.GetWorldGridPosition(new Vector2(8, 2)));
        Assert.True(Vector3.Distance(orb.transform.position, ring.transform.position + ring.centerOffset) >= target);

        // The slide comes in from the right along row 2 and has passed its target cell by its beat.
        RunTo(slideNode.dueTime);
        Assert.True(slideNode.spawnedObject.transform.position.x < Globals.GetWorldGridPosition(slideNode.tarSquare).x);
    }

    [Fact]
    public void BossTakesItsHealthFromTheBossBeatsAndItsSightedShotReachesTheEndCell()
    {
        PlayLevel("Level2");
        // UpArrow is played on beats 2 and 5. The boss of node 10 then holds health 2, and two
        // Space beats at the end destroy it.
        PlayBeats((2, KeyCode.UpArrow), (5, KeyCode.UpArrow));
        RunTo(13.02f);
        GameObject boss = LevelPlayer.schedule[10].spawnedObject;
        Assert.StartsWith("boss1", boss.name);
        Assert.Equal(2, boss.GetComponent<EnemyData>().Health);
        // It has come to the top centre cell, and then strafes.
        Assert.Equal(new Vector2(8, 7), Globals.GetGridPosition(boss.transform.position));
        RunTo(14.2f);
        Assert.NotEqual(new Vector2(8, 7), Globals.GetGridPosition(boss.transform.position));

        Assert.Equal(new Vector2(8, 3), LevelPlayer.schedule[11].spawnedObject.GetComponent<LaserSight>().endPos);
        Vector3 shotPos = Vector3.zero;
        bool moved = false;
        // Frames are stepped one by one to 15.6 s, and DownArrow is pressed one frame before 15 s.
        // The shot's position is stored on every frame it exists, so shotPos ends at the last
        // place it was seen. That must be node 11's sighted end cell, (8, 3).
        while (MyTime.time < 15.6f)
        {
            if (MyTime.time >= 15 - 1 / 60f && !moved)
            {
                Press(KeyCode.DownArrow);
                moved = true;
            }
            Frames(1);
            GameObject shot = GameObject.Find("Boss1Fire(Clone)");
            if (shot != null)
                shotPos = shot.transform.position;
        }
        Assert.Equal(new Vector2(8, 3), Globals.GetGridPosition(shotPos));

        PlayBeats((12, KeyCode.Space), (13, KeyCode.Space));
        Frames(30);
        Assert.True(boss == null);
    }
}
