/*
 * Keeps per-song high scores in a text file of title=score lines under
 * Application.persistentDataPath. GetHighScore reads a title's score and returns 0 if the title is
 * absent. SaveHighScore rewrites the file only when a song is new or its score is beaten, and sets
 * newHighScore to report that.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ScoreUtil : MonoBehaviour {

	public static bool newHighScore;
	public static string scoreFilePath = Application.persistentDataPath + "/HighScores.txt";

	public static int GetHighScore(string songTitle)
	{
		int highScore = 0;

		if (File.Exists(scoreFilePath))
		{
			string fileStr = File.ReadAllText(scoreFilePath);
			string[] separators = {"\n"};
			string[] lines = fileStr.Split(separators, System.StringSplitOptions.None);
			for (int i = 0; i < lines.Length; i++)
			{
				// Splits at the last '=' only, so a title containing '=' stays whole; "A=B=900"
				// gives "A=B" and "900".
				string[] lineSplit = Regex.Split(lines[i], "=(?=[^=]*$)");
				
				// A line matches when its text before the last '=' equals the title. If the title
				// appears more than once, the last match wins.
				if (lineSplit[0].Equals(songTitle))
				{
					highScore = int.Parse(lineSplit[1]);
				}
			}
		}

		return highScore;

	}

	public static void SaveHighScore(string songTitle, int songScore)
	{

		newHighScore = false;
		List<string> scoreLines = new List<string>();
		bool shouldSave = false;

		if (File.Exists(scoreFilePath))
		{
			string fileStr = File.ReadAllText(scoreFilePath);
			string[] separators = {"\n"};
			scoreLines.AddRange(fileStr.Split(separators, System.StringSplitOptions.None));
			
			bool songFound = false;
			// Stops at the first matching line. A higher score replaces it; an equal or lower
			// score leaves the file untouched.
			for (int i = 0; i < scoreLines.Count && !songFound; i++)
			{
				string[] lineSplit = Regex.Split(scoreLines[i], "=(?=[^=]*$)");
				
				if (lineSplit[0].Equals(songTitle))
				{
					songFound = true;
					
					if (songScore > int.Parse(lineSplit[1]))
					{
						scoreLines[i] = songTitle + "=" + songScore;
						shouldSave = true;
					}
				}
			}
			
			if (!songFound)
			{
				scoreLines.Add(songTitle + "=" + songScore);
				shouldSave = true;
			}
		}
		else
		{
			scoreLines.Add(songTitle + "=" + songScore);
			shouldSave = true;
		}
		
		if (shouldSave)
		{
			StreamWriter writer = File.CreateText(scoreFilePath);
			
			for (int i = 0; i < scoreLines.Count; i++)
			{
				// Skips lines of length 0 or 1, such as the empty piece left after the file's
				// final newline.
				if (scoreLines[i].Length > 1)
					writer.Write(scoreLines[i] + "\n");
			}
			
			writer.Close();
			Debug.Log("Saved score file " + scoreFilePath);
			// Set to true for any write, including a song's first score.
			newHighScore = true;
		}
	}
}
