/*
 * Each check loads a scene through GameTest, steps frames, then reads back what the game left in
 * materials, transforms or files. Covered are the level backgrounds, the menu backdrop, the
 * high-score file and the external-command helper. The base constructor deletes HighScores.txt and
 * resets the engine before every check, so none of them depends on another's leftovers.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
    [Fact]
    public void LevelShowsOnlyItsBackgroundAndTheSongPicturePaintsItsTexture()
    {
        // The second argument becomes selectedLevel.levelBG; background 0 gives the
        // self-similarity background and leaves the extrude background out of the scene.
        PlayLevel("Level1", 0);
        GameObject matrix = GameObject.Find("SelfSimilarityBG");
        Assert.Null(GameObject.Find("ExtrudeBG"));
        // The texture is read only after sixty frames have run, and it must be 128 by 128 pixels.
        Frames(60);
        Texture2D tex = matrix.GetComponent<Renderer>().material.mainTexture as Texture2D;
        Assert.Equal(128, tex.width);
        Assert.Equal(128, tex.height);
    }

    [Fact]
    public void GradientsBlendInTurn()
    {
        // Background 1 gives the opposite of the first check: the extrude background and no
        // self-similarity background.
        PlayLevel("Level2", 1);
        Assert.Null(GameObject.Find("SelfSimilarityBG"));
        Material mat = GameObject.Find("ExtrudeBG").GetComponent<Renderer>().material;
        Assert.IsType<Texture2DArray>(mat.GetTexture("_Gradients"));
        // The gradient index pair is (1, 2) at 2.1 s and (2, 0) at 4.2 s. So each index moves on
        // by one and the second comes round to 0 after 2.
        RunTo(2.1f);
        Assert.Equal(1, mat.GetInt("_GIndex1"));
        Assert.Equal(2, mat.GetInt("_GIndex2"));
        RunTo(4.2f);
        Assert.Equal(2, mat.GetInt("_GIndex1"));
        Assert.Equal(0, mat.GetInt("_GIndex2"));
    }

    [Fact]
    public void GridShaderHandsTheGridLayoutOnEachRenderedFrame()
    {
        PlayLevel("Level1");
        Frames(1);
        GridShader grid = Globals.mainCam.GetComponent<GridShader>();
        // matInstance is private, so it is read by reflection through Field.
        Material mat = Field<Material>(grid, "matInstance");
        Assert.Equal(16f, mat.GetFloat("_Cols"));
        Assert.Equal(0.15f, mat.GetFloat("_BottomOffsetPerc"), 3);
        // Rows is changed after the level has started, and _Rows follows one frame later. This
        // shows the layout is passed on each frame, not only once.
        Globals.Instance.rows = 6;
        Frames(1);
        Assert.Equal(6f, mat.GetFloat("_Rows"));
    }

    [Fact]
    public void MenuBackdropTurnsItsHueAndSpins()
    {
        Load("MainMenu");
        Transform backdrop = GameObject.Find("Backdrop").transform;
        Renderer rend = backdrop.GetComponent<Renderer>();
        float h1, h2, s, v;
        Utility.ColorToHSV(rend.material.color, out h1, out s, out v);
        Quaternion rot = backdrop.rotation;
        Frames(30);
        Utility.ColorToHSV(rend.material.color, out h2, out s, out v);
        // Thirty frames must raise the hue by between 10 and 20 in ColorToHSV's units, and must
        // change the z angle.
        Assert.InRange(h2 - h1, 10f, 20f);
        Assert.NotEqual(rot.eulerAngles.z, backdrop.rotation.eulerAngles.z);
    }

    [Fact]
    public void HighScoresAreKeptPerTitleAndOnlyRaised()
    {
        string file = Path.Combine(DataPath, "HighScores.txt");
        // Traced through: 500 is new for Level1, 300 is new for Level2, a second 500 is equal and
        // so not new, 400 is lower, and 900 is new again.
        ScoreUtil.SaveHighScore("Level1", 500);
        Assert.True(ScoreUtil.newHighScore);
        ScoreUtil.SaveHighScore("Level2", 300);
        Assert.True(ScoreUtil.newHighScore);
        ScoreUtil.SaveHighScore("Level1", 500);
        Assert.False(ScoreUtil.newHighScore);
        ScoreUtil.SaveHighScore("Level1", 400);
        Assert.False(ScoreUtil.newHighScore);
        ScoreUtil.SaveHighScore("Level1", 900);
        Assert.True(ScoreUtil.newHighScore);
        // The file keeps one newline-ended title=score line per title, in the order the titles
        // were first saved. The raised Level1 score replaces its old line in place.
        Assert.Equal("Level1=900\nLevel2=300\n", File.ReadAllText(file));
        Assert.Equal(900, ScoreUtil.GetHighScore("Level1"));
        Assert.Equal(300, ScoreUtil.GetHighScore("Level2"));
        // A title that was never saved reads as 0.
        Assert.Equal(0, ScoreUtil.GetHighScore("Level3"));
    }

    [Fact]
    public void ExecuteCommandWaitsForTheProgramToEnd()
    {
        string file = Path.Combine(DataPath, "done.txt");
        // The file is deleted first, so a copy left by an earlier run cannot make the check pass.
        File.Delete(file);
        // The file is read straight after the call, so this passes only if ExecuteCommand returns
        // after the shell has finished its 0.3 s sleep and the write.
        Globals.ExecuteCommand("sh", "-c \"sleep 0.3; echo done > '" + file + "'\"");
        Assert.Equal("done\n", File.ReadAllText(file));
    }
}
