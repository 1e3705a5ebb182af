/*
 * Plays the Tutorial2 level and checks that each tutorial step pauses the game with its image
 * shown, ignores a wrong key, and resumes only on that step's key; afterwards it checks the ship's
 * net move, combo results, both enemies destroyed and the final max combo.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void TutorialPausesOnEachStepUntilItsKeyAndScoresTheMovesAndShots()
    {
        Load("Tutorial2");
        // Step times pair by index with keys; step i shows TutorialImage(i+1).
        float[] steps = { 1f, 4f, 9.1f, 14.28f, 16f };
        KeyCode[] keys = { KeyCode.Space, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.Space, KeyCode.Space };
        Vector2 start = ShipCell();
        for (int i = 0; i < steps.Length; i++)
        {
            RunTo(steps[i]);
            Frames(1);
            string image = "TutorialImage" + (i + 1) + "(Clone)";
            Assert.True(Globals.isPaused);
            Assert.NotNull(GameObject.Find(image));
            // DownArrow is no step's key, so the pause must hold.
            Press(KeyCode.DownArrow);
            Assert.True(Globals.isPaused);
            Press(keys[i]);
            Frames(1);
            Assert.False(Globals.isPaused);
            Assert.Null(GameObject.Find(image));
        }
        Frames(30);
        // The UpArrow and LeftArrow steps move the ship one cell each, giving (-1, 1).
        Assert.Equal(start + new Vector2(-1, 1), ShipCell());
        Assert.All(LevelPlayer.schedule.Where(n => n.dodgeable), n => Assert.True(n.comboed));
        // Each shot destroyed one of the two enemies.
        Assert.True(LevelPlayer.schedule[0].spawnedObject is GameObject first && first == null);
        Assert.True(LevelPlayer.schedule[5].spawnedObject is GameObject second && second == null);
        Assert.Equal(4, RhythmUI.Instance.maxCombo);
        Assert.True(Globals.mainCam.GetComponent<ShipInputReader>().enabled);
    }
}
