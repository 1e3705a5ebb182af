/*
 * Most checks play Level1 by pressing keys a frame before chosen schedule beats. They then check
 * the ship's cell and tilt, combo and score, misses, cue icons, checkpoint text, shooting, restart
 * and escape, and the score screen. What the game prints is read back from Out as lines such as
 * "text: x3". The score screen's counts are cut out of Out by Shown.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Each pair is a schedule index and the key played on it. The moves are Up, Right, Down and
    /// Left, so after the first three beats the ship sits one cell up and right, and after all
    /// seven it is back on its start cell.
    /// </summary>
    static readonly (int, KeyCode)[] Level1Beats =
    {
        (1, KeyCode.Space), (2, KeyCode.UpArrow), (3, KeyCode.RightArrow), (6, KeyCode.Space),
        (10, KeyCode.DownArrow), (13, KeyCode.LeftArrow), (14, KeyCode.Space)
    };

    [Fact]
    public void LevelPlayedOnItsBeatsIsComboedScoredAndEndsOnTheScoreScreen()
    {
        PlayLevel("Level1");
        Assert.True(Globals.mainCam.GetComponent<AudioSource>().isPlaying);
        Vector2 start = ShipCell();
        PlayBeats(Level1Beats.Take(3).ToArray());
        Frames(10);
        Assert.Equal(start + new Vector2(1, 1), ShipCell());
        PlayBeats(Level1Beats.Skip(3).ToArray());
        Frames(10);
        Assert.Equal(start, ShipCell());

        Assert.All(LevelPlayer.schedule.Where(n => n.dodgeable), n => Assert.True(n.comboed));
        // Each of the seven steps of the combo adds 100 + 50 x combo; the counter shows from x3.
        Assert.Equal(7 * 100 + 50 * 28, RhythmUI.Instance.score);
        Assert.Equal(7, RhythmUI.Instance.maxCombo);
        Assert.Contains("text: x3", Out.ToString());
        // The combo counter must have printed x3 and never x2.
        Assert.DoesNotContain("text: x2", Out.ToString());

        RunUntilScene("Score");
        // HighScores.txt is deleted before each check, so the first finished run is a new high
        // score equal to the run's score.
        Assert.True(ScoreUtil.newHighScore);
        Assert.Equal(RhythmUI.Instance.score, ScoreUtil.GetHighScore("Level1"));
    }

    [Fact]
    public void MoveTiltsTheShipAwayAndBack()
    {
        PlayLevel("Level1");
        Transform ship = Globals.playerObj.transform;
        Quaternion rest = ship.rotation;
        PlayBeats((2, KeyCode.UpArrow));
        Frames(4);
        // Dot is the cosine of half the angle between the two rotations. A range of 0.8 to 0.99
        // means the ship is turned by about 16 to 74 degrees. After twenty more frames it must be
        // back within about 1.6 degrees of rest.
        Assert.InRange(Dot(rest, ship.rotation), 0.8f, 0.99f);
        Frames(20);
        Assert.InRange(Dot(rest, ship.rotation), 0.9999f, 1.0001f);
        Assert.Null(ship.GetComponent<RotatePlayerShip>());
    }

    static float Dot(Quaternion a, Quaternion b)
    {
        // The absolute value is taken because q and −q are the same rotation.
        return Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
    }

    [Fact]
    public void GridCellIsTheNearestOnCellsWiderThanTall()
    {
        PlayLevel("Level1");
        // 12 rows make the cells 80 by 51 pixels, so the cell below is within the search radius too.
        Globals.Instance.rows = 12;
        // A cell is turned into its world point and back, and the result must be the same cell.
        Assert.Equal(new Vector2(5, 5), Globals.GetGridPosition(Globals.GetWorldGridPosition(new Vector2(5, 5))));
    }

    [Fact]
    public void CueIconsComeInFromBothSidesAndArriveOnTheirBeat()
    {
        PlayLevel("Level1");
        RunTo(3f);
        // At 3 s the first icon of icons[1] must be right of x = 700 on screen and the second left
        // of x = 580. By 3.98 s the first must be between x = 620 and 660, and both are destroyed
        // by 4.02 s.
        GameObject right = RhythmUI.Instance.icons[1][0], left = RhythmUI.Instance.icons[1][1];
        Assert.InRange(Globals.mainCam.WorldToScreenPoint(right.transform.position).x, 700, 1280);
        Assert.InRange(Globals.mainCam.WorldToScreenPoint(left.transform.position).x, 0, 580);
        RunTo(3.98f);
        Assert.InRange(Globals.mainCam.WorldToScreenPoint(right.transform.position).x, 620, 660);
        RunTo(4.02f);
        Assert.True(right == null && left == null);
    }

    [Fact]
    public void WrongKeyOnABeatIsAMissThatMutesTheSong()
    {
        PlayLevel("Level1");
        AudioSource song = Globals.mainCam.GetComponent<AudioSource>();
        // Up is pressed on a Space beat and Left on an Up beat. Neither beat is comboed, and the
        // song's volume drops below 1 until thirty frames later.
        PlayBeats((1, KeyCode.UpArrow), (2, KeyCode.LeftArrow));
        Assert.False(LevelPlayer.schedule[1].comboed);
        Assert.False(LevelPlayer.schedule[2].comboed);
        Assert.True(song.volume < 1);
        Frames(30);
        Assert.Equal(1f, song.volume);
        // A press with no beat in its window does nothing.
        RunTo(5.6f);
        Press(KeyCode.Space);
        // Score 0 shows that neither the two misses nor the stray press added anything.
        Assert.Equal(0, RhythmUI.Instance.score);
    }

    [Fact]
    public void CheckpointShowsGoodOrBadSectionText()
    {
        PlayLevel("Level1");
        PlayBeats(Level1Beats.Take(3).ToArray());
        RunTo(7.1f);
        string good = Out.ToString();
        Assert.Contains(new[] { "Excellent!", "Great!", "Amazing!", "Fantastic!", "Cool!", "Awesome!", "Perfect!", "Wonderful!" },
            t => good.Contains("text: " + t));
        RunTo(15.1f);
        // Only output printed after the first snapshot counts here, so the good text from the
        // played section cannot satisfy this check.
        string bad = Out.ToString().Substring(good.Length);
        Assert.Contains(new[] { "Almost!", "Keep Going!", "Boo!", "Mulligan" }, t => bad.Contains("text: " + t));
    }

    [Fact]
    public void ShootBeatDamagesTheFirstLiveAttackableEnemy()
    {
        PlayLevel("Level1");
        // One Space beat drops node 0's enemy to health 0, and it is gone thirty frames later.
        // Next, the shot on beat 6 hits node 5's enemy, which falls to 0, while node 7's enemy is
        // left at 1.
        PlayBeats((1, KeyCode.Space));
        GameObject enemy = LevelPlayer.schedule[0].spawnedObject;
        Assert.Equal(0, enemy.GetComponent<EnemyData>().Health);
        Frames(30);
        Assert.True(enemy == null);
        PlayBeats((2, KeyCode.UpArrow), (3, KeyCode.RightArrow), (6, KeyCode.Space));
        Assert.Equal(0, LevelPlayer.schedule[5].spawnedObject.GetComponent<EnemyData>().Health);
        Assert.Equal(1, LevelPlayer.schedule[7].spawnedObject.GetComponent<EnemyData>().Health);
    }

    [Fact]
    public void RestartReloadsTheLevelAndHeldEscapeLeavesIt()
    {
        PlayLevel("Level1");
        RunTo(3);
        // R at 3 s reloads the level scene with the clock back near 0 and node 0 not yet built.
        Press(KeyCode.R);
        Assert.Equal(Scene("test"), Application.loadedLevel);
        Assert.True(MyTime.time < 0.1f);
        Assert.Null(LevelPlayer.schedule[0].spawnedObject);

        // Escape held for sixty frames is not enough to leave, and after it is released the scene
        // stays. Held for 130 frames, Escape goes to LevelSelect.
        Frames(60, KeyCode.Escape);
        Frames(30);
        Assert.Equal(Scene("test"), Application.loadedLevel);
        Assert.Contains("scene: test", Out.ToString());
        Frames(130, KeyCode.Escape);
        Assert.Equal(Scene("LevelSelect"), Application.loadedLevel);
    }

    [Fact]
    public void ScoreScreenCountsTheRunAndOffersLevelSelectAndReplay()
    {
        PlayLevel("Level1");
        // Beats 1, 2, 3 and 6 are hit and 10, 13 and 14 are missed. That gives 4 hits, 3 misses
        // and a max combo of 4. The total is 4 × 100 + 50 × (1 + 2 + 3 + 4) = 900.
        PlayBeats(Level1Beats.Take(4).ToArray());
        RunUntilScene("Score");
        // The score text shakes the screen once and puts the camera back.
        Transform cam = Globals.mainCam.transform;
        Vector3 rest = cam.position;
        // Its timer runs on the clock, so frames are spaced out until it fires.
        for (int i = 0; i < 200 && cam.position.Equals(rest); i++)
        {
            Frames(1);
            System.Threading.Thread.Sleep(2);
        }
        Assert.NotEqual(rest, cam.position);
        Frames(30);
        Assert.Equal(rest, cam.position);
        Frames(600);
        // Four hits and three misses count up, then the total, the max combo and the new high score.
        Assert.Equal("0 1 2 3 4", Shown("Hit:", "Miss:"));
        Assert.Equal("0 1 2 3", Shown("Miss:", "Total:"));
        Assert.Equal("900", Shown("Total:", "Max Combo:").Split(' ').Last());
        Assert.Equal("4 New High Score!", Shown("Max Combo:", null));

        // Right then Space chooses replay. The scene is still Score after fifty frames and the
        // level scene by seventy.
        Press(KeyCode.RightArrow);
        Press(KeyCode.Space);
        Frames(50);
        Assert.Equal(Scene("Score"), Application.loadedLevel);
        Frames(20);
        Assert.Equal(Scene("test"), Application.loadedLevel);
    }

    [Fact]
    public void EqualScoreIsNotANewHighScoreAndLevelSelectIsTheOtherChoice()
    {
        PlayLevel("Level1");
        RunUntilScene("Score");
        Assert.True(ScoreUtil.newHighScore);
        // Both runs press no keys, so they score alike. The equal second score leaves the stored
        // one as it is and is not announced as new.
        PlayLevel("Level1");
        RunUntilScene("Score");
        Assert.False(ScoreUtil.newHighScore);
        Frames(300);
        Assert.DoesNotContain("New High Score!", Out.ToString());
        // Two Lefts then Space lead to LevelSelect by seventy frames.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Space);
        Frames(70);
        Assert.Equal(Scene("LevelSelect"), Application.loadedLevel);
    }

    /// <summary>
    /// The texts the score screen showed after one label and before the next.
    /// </summary>
    string Shown(string from, string to)
    {
        string shown = Out.ToString();
        // Six is the length of "text: ", so start falls just after the label's own text.
        int start = shown.IndexOf("text: " + from) + from.Length + 6;
        int end = to == null ? shown.Length : shown.IndexOf("text: " + to);
        // Only the "text: " lines between the two labels are kept, stripped of the prefix and
        // trimmed, then joined by spaces, as in "0 1 2 3 4".
        return string.Join(" ", shown.Substring(start, end - start).Split('\n')
            .Where(l => l.StartsWith("text: ")).Select(l => l.Substring(6).Trim()));
    }
}
