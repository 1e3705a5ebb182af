/*
 * Moves through the main menu, the level-select column and the level-type submenu by pressing
 * keys. Each check then reads which scene is loaded, which row is highlighted, or what
 * LevelSelect.selectedLevel holds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MainMenuMovesRoundItsChoicesAndLoadsEachASecondAfterTheShot()
    {
        // Choice 0 presses Right no times, since Press with a count of 0 does nothing. Choices 0
        // and 1 both open LevelSelect.
        string[] loads = { "LevelSelect", "LevelSelect", "Tutorial2", "Options" };
        for (int choice = 0; choice < loads.Length; choice++)
        {
            Load("MainMenu");
            Press(KeyCode.RightArrow, choice);
            Press(KeyCode.Space);
            // After Space, each choice is still on MainMenu at fifty frames and loaded by seventy.
            Frames(50);
            Assert.Equal(Scene("MainMenu"), Application.loadedLevel);
            Frames(20);
            Assert.Equal(Scene(loads[choice]), Application.loadedLevel);
        }
        // Left from Campaign wraps round to Exit.
        Load("MainMenu");
        Vector3 campaign = Globals.playerObj.transform.position;
        Press(KeyCode.LeftArrow);
        Frames(20);
        Assert.True(Globals.playerObj.transform.position.x > campaign.x);
        // Space on Exit, seventy frames on, sets Engine.QuitRequested rather than loading a scene.
        Press(KeyCode.Space);
        Frames(70);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LevelSelectScrollsRoundPlaysTheSelectedSongAndGoesBack()
    {
        Load("LevelSelect");
        Frames(20);
        AudioSource preview = GameObject.Find("Preview").GetComponent<AudioSource>();
        Assert.True(preview.isPlaying);
        // Up scrolls the column one way and Down the other; three levels go round.
        Press(KeyCode.UpArrow);
        Frames(30);
        // Four icons show the three levels: the icon wrapped to the top takes the level after the
        // new third, Level2.
        GameObject top = Field<List<GameObject>>(GameObject.Find("LevelSelect").GetComponent<LevelSelect>(), "icons")[3];
        // The icons list is private and is read by reflection through Field.
        Assert.Same(Resources.Load("Textures/LevelIcons/Level2"), top.GetComponent<Renderer>().material.mainTexture);
        Press(KeyCode.Space);
        // After one Up, Space selects Level3 and the preview's clip becomes the selected song. The
        // level-type submenu appears eighty frames later.
        Assert.Equal("Level3", LevelSelect.selectedLevel.levelLoc);
        Assert.True(preview.isPlaying);
        Assert.Same(preview.clip, LevelSelect.selectedLevel.song);
        Frames(80);
        Assert.NotNull(GameObject.Find("LevelTypeSelect(Clone)"));

        Load("LevelSelect");
        Frames(20);
        // From a fresh load, three Downs select Level2 with background 1.
        for (int i = 0; i < 3; i++)
        {
            Press(KeyCode.DownArrow);
            Frames(30);
        }
        Press(KeyCode.Space);
        Assert.Equal("Level2", LevelSelect.selectedLevel.levelLoc);
        Assert.Equal(1, LevelSelect.selectedLevel.levelBG);

        Load("LevelSelect");
        // Left then Space shows MainMenu only after more than seventy frames, and it has appeared
        // by eighty.
        Press(KeyCode.LeftArrow);
        Press(KeyCode.Space);
        Frames(70);
        Assert.Equal(Scene("LevelSelect"), Application.loadedLevel);
        Frames(10);
        Assert.Equal(Scene("MainMenu"), Application.loadedLevel);
    }

    static LevelTypeSelect OpenLevelTypeMenu()
    {
        Load("LevelSelect");
        Press(KeyCode.Space);
        Frames(80);
        return GameObject.Find("LevelTypeSelect(Clone)").GetComponent<LevelTypeSelect>();
    }

    [Theory]
    [InlineData(0, Globals.GameModeEnum.STANDARD)]
    [InlineData(1, Globals.GameModeEnum.CLASSIC)]
    [InlineData(2, Globals.GameModeEnum.PRACTICE_STANDARD)]
    public void LevelTypeLoadsTheLevelInItsMode(int downs, Globals.GameModeEnum mode)
    {
        LevelTypeSelect menu = OpenLevelTypeMenu();
        // The number of Downs picks the row, and only that row's background must carry
        // highlightColor.
        Press(KeyCode.DownArrow, downs);
        GameObject[] rows = { menu.standardBG, menu.classicBG, menu.practiceBG, menu.exitBG };
        for (int i = 0; i < rows.Length; i++)
            Assert.Equal(i == downs, rows[i].GetComponent<Renderer>().material.color.Equals(menu.highlightColor));
        Press(KeyCode.Space);
        Frames(1);
        Assert.Equal(Scene("test"), Application.loadedLevel);
        Assert.Equal(mode, Globals.gameMode);
        // Node 0 is ENEMY2 in each mode, and the practice menu appears only in practice mode.
        Assert.Equal(LevelPlayer.EnemyTypeEnum.ENEMY2, LevelPlayer.schedule[0].enemyType);
        Assert.Equal(mode == Globals.GameModeEnum.PRACTICE_STANDARD, GameObject.Find("PracticeMenu(Clone)") != null);
    }

    [Fact]
    public void LevelTypeExitGivesTheKeysBackToTheColumn()
    {
        LevelTypeSelect menu = OpenLevelTypeMenu();
        LevelSelect column = GameObject.Find("LevelSelect").GetComponent<LevelSelect>();
        // The column is switched off while the submenu is open. Exit switches it back on and
        // removes the submenu, so Up and Space then select Level3 as before.
        Assert.False(column.enabled);
        // Up from Standard goes round to Exit.
        Press(KeyCode.UpArrow);
        Assert.Equal(menu.highlightColor, menu.exitBG.GetComponent<Renderer>().material.color);
        Press(KeyCode.Space);
        Assert.True(column.enabled);
        Assert.Null(GameObject.Find("LevelTypeSelect(Clone)"));
        Press(KeyCode.UpArrow);
        Frames(30);
        Press(KeyCode.Space);
        Assert.Equal("Level3", LevelSelect.selectedLevel.levelLoc);
    }
}
