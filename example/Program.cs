using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: does the host's part. It registers the game's scenes, loads MainMenu (or the scene
/// named as the argument), then reads standard input a line at a time, "frames [KeyCode ...]":
/// the named keys are held for that many frames, or the frames just run. Lines starting with #
/// are skipped. It ends at Application.Quit or at the end of the input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        SceneBuilder.RegisterAll();
        Engine.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
                continue;
            List<KeyCode> keys = new List<KeyCode>();
            for (int i = 1; i < parts.Length; i++)
                keys.Add(Enum.Parse<KeyCode>(parts[i]));
            Engine.Step(int.Parse(parts[0]), keys.ToArray());
        }
    }
}
