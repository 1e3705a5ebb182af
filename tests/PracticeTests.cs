/*
 * Works through the practice menu's speed, start, end and mode rows with single and held keys. It
 * then plays the chosen section and reopens the menu with Escape, and Exit is expected to reset
 * MyTime. The second check sets start and end times directly, with no menu, and expects the level
 * to end at the end time.
 */
using UnityEngine;
using Xunit;

public class PracticeTests : GameTest
{
    /// <summary>
    /// The key is held for the given frames, then released for one frame before the next input.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        Frames(frames, key);
        Frames(1);
    }

    [Fact]
    public void PracticeMenuChoosesSpeedSectionAndModeThenPlaysThem()
    {
        Globals.gameMode = Globals.GameModeEnum.PRACTICE_STANDARD;
        // GameTest sets doInit to false, so it is set true here for the menu to open when the
        // level loads.
        PracticeMenu.doInit = true;
        PlayLevel("Level1");
        PracticeMenu menu = GameObject.Find("PracticeMenu(Clone)").GetComponent<PracticeMenu>();
        Assert.True(Globals.isPaused);
        Assert.Equal("100%", menu.speedText.text);
        Assert.Equal("00:00", menu.startTimeText.text);
        Assert.Equal("00:30", menu.endTimeText.text);

        // Speed: held keys repeat, within 1 to 100 %.
        Press(KeyCode.DownArrow);
        Press(KeyCode.RightArrow);
        // Right at 100% leaves it unchanged, since 100 is the top limit.
        Assert.Equal("100%", menu.speedText.text);
        // Choosing a setting row leaves the menu open and the game paused.
        Press(KeyCode.Space);
        Assert.NotNull(GameObject.Find("PracticeMenu(Clone)"));
        Assert.True(Globals.isPaused);
        Hold(KeyCode.LeftArrow, 60);
        // Holding Left for sixty frames must take between 2 and 20 steps off 100%, so a held key
        // repeats.
        int repeated = int.Parse(menu.speedText.text.TrimEnd('%'));
        Assert.InRange(repeated, 80, 98);
        Hold(KeyCode.LeftArrow, 300);
        Assert.Equal("1%", menu.speedText.text);
        // From the 1% floor, 49 Rights give 50%.
        Press(KeyCode.RightArrow, 49);
        Assert.Equal("50%", menu.speedText.text);

        // Start, then end: end stays above start and within the song.
        Press(KeyCode.DownArrow);
        Press(KeyCode.RightArrow, 5);
        Assert.Equal("00:05", menu.startTimeText.text);
        Press(KeyCode.DownArrow);
        Hold(KeyCode.LeftArrow, 300);
        // With start at 5 s, end cannot go below 6 s nor above 30 s. It is then set to 6 + 4 = 10
        // s.
        Assert.Equal("00:06", menu.endTimeText.text);
        Hold(KeyCode.RightArrow, 300);
        Assert.Equal("00:30", menu.endTimeText.text);
        Hold(KeyCode.LeftArrow, 300);
        Press(KeyCode.RightArrow, 4);
        Assert.Equal("00:10", menu.endTimeText.text);
        Press(KeyCode.UpArrow);
        Hold(KeyCode.RightArrow, 300);
        // Start stops at 9 s, one second below the 10 s end. It is then taken to 0 and back up to
        // 5 s.
        Assert.Equal("00:09", menu.startTimeText.text);
        Hold(KeyCode.LeftArrow, 300);
        Press(KeyCode.RightArrow, 5);

        // Down twice goes on to the mode.
        Press(KeyCode.DownArrow, 2);
        Press(KeyCode.RightArrow);
        Assert.Equal("Classic", menu.gameModeText.text);

        // Down twice more goes round to Play.
        Press(KeyCode.DownArrow, 2);
        Press(KeyCode.Space);
        Frames(1);
        Assert.Equal(Scene("test"), Application.loadedLevel);
        Assert.False(Globals.isPaused);
        Assert.Null(GameObject.Find("PracticeMenu(Clone)"));
        Assert.Equal(Globals.GameModeEnum.PRACTICE_CLASSIC, Globals.gameMode);
        // Play starts the song at 5 s. At 50% speed, 120 frames of 1/60 s move it on by about one
        // second.
        Assert.InRange(MyTime.time, 5f, 5.1f);
        Frames(120);
        Assert.InRange(MyTime.time, 5.9f, 6.1f);
        // Node 0 falls before the chosen start and is never built, while node 3 is.
        Assert.Null(LevelPlayer.schedule[0].spawnedObject);
        Assert.NotNull(LevelPlayer.schedule[3].spawnedObject);

        // Escape opens the menu again, keeping the choices; Exit goes back to normal time.
        Press(KeyCode.Escape);
        menu = GameObject.Find("PracticeMenu(Clone)").GetComponent<PracticeMenu>();
        Assert.True(Globals.isPaused);
        Assert.Equal("50%", menu.speedText.text);
        Press(KeyCode.UpArrow);
        Press(KeyCode.Space);
        Frames(1);
        Assert.Equal(Scene("LevelSelect"), Application.loadedLevel);
        // Exit on the reopened menu restores the defaults that GameTest sets: speed 1, start 0 and
        // end float.MaxValue.
        Assert.Equal(1f, MyTime.playSpeed);
        Assert.Equal(0f, MyTime.startTime);
        Assert.Equal(float.MaxValue, MyTime.endTime);
    }

    [Fact]
    public void PracticeLevelEndsAtTheChosenEndTime()
    {
        MyTime.startTime = 2;
        MyTime.endTime = 4;
        Globals.gameMode = Globals.GameModeEnum.PRACTICE_STANDARD;
        PlayLevel("Level1");
        Assert.Null(GameObject.Find("PracticeMenu(Clone)"));
        // With doInit false no menu opens. The level must reach Score within 200 frames, at a song
        // time of 4 to 4.1 s.
        RunUntilScene("Score", 200);
        Assert.InRange(MyTime.time, 4f, 4.1f);
    }
}
