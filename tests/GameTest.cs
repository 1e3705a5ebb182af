using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test the way the start program does: the game's scenes registered, a scene loaded,
/// then frames stepped with keys held. What the game prints is captured in Out.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "rhythm-tests-" + Environment.ProcessId);
    static readonly string[] Scenes = { "MainMenu", "LevelSelect", "test", "Tutorial2", "Options", "Score" };
    readonly TextWriter console = Console.Out, error = Console.Error;
    protected readonly StringWriter Out = new StringWriter();
    // The engine reports an exception in a script there and goes on, as Unity does: none may come.
    readonly StringWriter Err = new StringWriter();

    static GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        // The score screen's shake comes from a thread-pool timer; the runner's own threads must
        // not keep it waiting.
        System.Threading.ThreadPool.SetMinThreads(8, 8);
    }

    protected GameTest()
    {
        File.Delete(Path.Combine(DataPath, "HighScores.txt"));
        MyTime.startTime = 0;
        MyTime.endTime = float.MaxValue;
        MyTime.playSpeed = 1;
        Globals.gameMode = Globals.GameModeEnum.STANDARD;
        PracticeMenu.doInit = false;
        Console.SetOut(Out);
        Console.SetError(Err);
        Engine.Reset();
        SceneBuilder.RegisterAll();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(error);
        Assert.Equal("", Err.ToString());
    }

    protected static int Scene(string name)
    {
        return Array.IndexOf(Scenes, name);
    }

    protected static void Load(string scene)
    {
        Engine.LoadScene(scene);
        Engine.Step(1);
    }

    protected static void Frames(int n, params KeyCode[] keys)
    {
        Engine.Step(n, keys);
    }

    /// <summary>
    /// Holds the key for one frame and lets it go on the next, the given number of times.
    /// </summary>
    protected static void Press(KeyCode key, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Engine.Step(1, key);
            Engine.Step(1);
        }
    }

    /// <summary>
    /// Runs frames until the song reaches the given time.
    /// </summary>
    protected static void RunTo(float songTime)
    {
        while (MyTime.time < songTime)
            Engine.Step(1);
    }

    protected static void RunUntilScene(string scene, int maxFrames = 4000)
    {
        for (int i = 0; i < maxFrames && Application.loadedLevel != Scene(scene); i++)
            Engine.Step(1);
        Assert.Equal(Scene(scene), Application.loadedLevel);
    }

    /// <summary>
    /// Chooses a level the way LevelSelect hands it on, then loads the level scene.
    /// </summary>
    protected static void PlayLevel(string levelLoc, int bg = 0)
    {
        LevelSelect.selectedLevel = new LevelSelect.levelDesc_t();
        LevelSelect.selectedLevel.levelLoc = levelLoc;
        LevelSelect.selectedLevel.song = Resources.Load(SceneBuilder.Song) as AudioClip;
        LevelSelect.selectedLevel.levelBG = bg;
        Load("test");
    }

    /// <summary>
    /// Presses the key a frame before each beat of the level's schedule whose index is given.
    /// </summary>
    protected static void PlayBeats(params (int idx, KeyCode key)[] beats)
    {
        foreach (var beat in beats)
        {
            RunTo(LevelPlayer.schedule[beat.idx].dueTime - 1 / 60f);
            Press(beat.key);
        }
    }

    /// <summary>
    /// Reads a script's private field.
    /// </summary>
    protected static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    protected static Vector2 ShipCell()
    {
        return Globals.GetGridPosition(Globals.playerObj.transform.position);
    }
}
