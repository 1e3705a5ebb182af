/*
 * Registers the prefabs, then one builder per scene, in build order. BuildCommon gives each scene
 * a camera carrying the song AudioSource, Globals and MyTime, plus a "PlayerShip" quad. The menu,
 * level-select and score builders add their own objects on top of that. BuildLevel also attaches
 * the level-play components to the camera in a fixed order and supplies LevelPlayer's backgrounds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the game's scenes in code, in place of the engine's scene files, and registers them in
/// build order. Every scene has a "Main Camera", whose AudioSource plays the song so that MyTime
/// runs, and a "PlayerShip".
/// </summary>
public class SceneBuilder {
	/// <summary>
	/// This is a Resources path that BuildCommon loads for every scene. In level scenes,
	/// LevelPlayer.Awake swaps in the selected level's song.
	/// </summary>
	public const string Song = "Audio/Anttis instrumentals - Baby instrumental - Cut";

	public static void RegisterAll () {
		// Prefabs come first, so PrefabBuilder.Load finds them when a scene builder runs.
		PrefabBuilder.RegisterAll ();
		// LevelPlayer stores Application.loadedLevel as ScoreMenu.PreviousLevel. Reordering these
		// calls can therefore change which scene that number refers to.
		Engine.RegisterScene ("MainMenu", BuildMainMenu);
		Engine.RegisterScene ("LevelSelect", BuildLevelSelect);
		Engine.RegisterScene ("test", () => BuildLevel (false));
		Engine.RegisterScene ("Tutorial2", () => BuildLevel (true));
		// The Options scene is only the common camera and ship, with the song looping.
		Engine.RegisterScene ("Options", () => BuildCommon (true));
		Engine.RegisterScene ("Score", BuildScore);
	}

	/// <summary>
	/// A grid of 16 by 8 cells above a 15 % band keeps a cell nearly square on the 1280 by 720
	/// screen.
	/// </summary>
	static GameObject BuildCommon (bool loopSong) {
		GameObject cam = new GameObject ("Main Camera");
		cam.transform.position = new Vector3 (0, 0, -30);
		cam.AddComponent<Camera> ();
		AudioSource aSrc = cam.AddComponent<AudioSource> ();
		aSrc.clip = Resources.Load (Song) as AudioClip;
		// Only level scenes pass false. That lets the song stop, and LevelPlayer.Update ends the
		// level when the source stops playing while the game is not paused.
		aSrc.loop = loopSong;
		aSrc.Play ();
		Globals globals = cam.AddComponent<Globals> ();
		globals.cols = 16;
		globals.rows = 8;
		globals.bottomOffsetPerc = 15;
		cam.AddComponent<MyTime> ();

		GameObject ship = GameObject.CreatePrimitive (PrimitiveType.Quad);
		ship.name = "PlayerShip";
		// This sits off the cell grid. LevelPlayer.Start snaps the ship onto its grid cell before
		// building the ring schedule.
		ship.transform.position = new Vector3 (0.5f, -6, 0);
		return cam;
	}

	static void BuildMainMenu () {
		BuildCommon (true);
		GameObject menu = new GameObject ("MainMenu");
		menu.AddComponent<MainMenu> ().shotFab = PrefabBuilder.Load ("PlayerShot");

		GameObject backdrop = GameObject.CreatePrimitive (PrimitiveType.Quad);
		backdrop.name = "Backdrop";
		// At z 20, with the camera at -30, the 80-unit quad fills the view behind the menu.
		backdrop.transform.position = new Vector3 (0, 0, 20);
		backdrop.transform.localScale = new Vector3 (80, 80, 1);
		backdrop.GetComponent<Renderer> ().material.color = Color.red;
		Rotator rotator = backdrop.AddComponent<Rotator> ();
		rotator.axis = Vector3.forward;
		rotator.speed = 10;
		RainbowCycle rainbow = backdrop.AddComponent<RainbowCycle> ();
		rainbow.speed = 30;
		rainbow.thresh = 360;
	}

	static void BuildLevelSelect () {
		BuildCommon (true);
		GameObject icon = GameObject.CreatePrimitive (PrimitiveType.Quad);
		icon.name = "LevelIcon";
		icon.transform.position = new Vector3 (8, -12, 0);
		icon.transform.localScale = new Vector3 (4, 4, 1);

		GameObject backText = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		backText.name = "BackText";
		backText.GetComponent<TextMesh> ().text = "Back";
		backText.transform.position = new Vector3 (-20, -2, 0);

		GameObject preview = new GameObject ("Preview");
		// This source is separate from the camera's song and loops whatever LevelSelect assigns
		// it.
		AudioSource previewSrc = preview.AddComponent<AudioSource> ();
		previewSrc.loop = true;

		GameObject select = new GameObject ("LevelSelect");
		LevelSelect ls = select.AddComponent<LevelSelect> ();
		ls.shotFab = PrefabBuilder.Load ("PlayerShot");
		ls.selectSpeed = 0.25f;
		ls.numIcons = 4;
		ls.selectionIdx = 1;
		ls.startSelectorIcon = icon;
		ls.aSource = previewSrc;
		ls.backText = backText;
		ls.selectLevelTypeFab = PrefabBuilder.Load ("LevelTypeSelect");
	}

	/// <summary>
	/// The test scene, and with the tutorial the Tutorial2 scene. Tutorial comes first so that its
	/// Awake picks the level before LevelPlayer's reads it.
	/// </summary>
	static void BuildLevel (bool tutorial) {
		if (tutorial) {
			Tutorial tut = new GameObject ("Tutorial").AddComponent<Tutorial> ();
			tut.tutorialImages = new List<GameObject> ();
			for (int i = 1; i <= 5; i++) {
				tut.tutorialImages.Add (PrefabBuilder.Load ("TutorialImage" + i));
			}
		}
		GameObject cam = BuildCommon (false);
		GameObject ship = GameObject.Find ("PlayerShip");
		Material fade = Resources.Load ("Materials/Fade") as Material;

		// ShipInputReader is added ahead of LevelPlayer, and RhythmUI before it as well.
		// LevelPlayer.Start expects ShipInputReader.Start to have replaced the due queue already,
		// and it calls RhythmUI.Instance.
		cam.AddComponent<ShipInputReader> ().threshold = 0.15f;
		ShipInputProcessor processor = cam.AddComponent<ShipInputProcessor> ();
		processor.playerShip = ship;
		processor.weaponFabs = new List<GameObject> () { PrefabBuilder.Load ("PlayerShot") };
		RhythmUI ui = cam.AddComponent<RhythmUI> ();
		ui.iconMat1 = ui.iconMat2 = ui.iconMat3 = fade;
		ui.iconShootMat1 = ui.iconShootMat2 = ui.iconShootMat3 = fade;
		ui.ringBase = PrefabBuilder.Load ("BeatRingBase");
		ui.dotFab = PrefabBuilder.Load ("Dot");
		ui.leadTime = 2f;
		GridShader grid = cam.AddComponent<GridShader> ();
		grid.mat = Resources.Load ("Materials/Grid") as Material;
		grid.lineWidth = 2;
		grid.lineColor = Color.white;
		cam.AddComponent<ScreenShaker> ();
		LevelPlayer player = cam.AddComponent<LevelPlayer> ();

		ship.AddComponent<ShipLerpToPosition> ().moveSpeed = 10f;
		ship.AddComponent<PlayerCollider> ();

		// Background 0 pictures the song, background 1 blends gradients.
		GameObject ssm = Background ("SelfSimilarityBG");
		SelfSimilarityMatrix matrix = ssm.AddComponent<SelfSimilarityMatrix> ();
		matrix.aSrc = cam.GetComponent<AudioSource> ();
		matrix.updateRate = 2;
		matrix.speed = 1;
		GameObject extrude = Background ("ExtrudeBG");
		ExtrudeEffectArray effect = extrude.AddComponent<ExtrudeEffectArray> ();
		effect.textures = new List<Texture2D> ();
		for (int i = 1; i <= 3; i++) {
			effect.textures.Add (Resources.Load ("Textures/Gradients/Gradient" + i) as Texture2D);
		}
		effect.blendDuration = 2;
		// The list index is what LevelPlayer.Awake compares with the selected level's levelBG, and
		// only the matching background stays active.
		player.backgrounds = new List<GameObject> () { ssm, extrude };
	}

	static GameObject Background (string name) {
		GameObject bg = GameObject.CreatePrimitive (PrimitiveType.Quad);
		bg.name = name;
		bg.transform.position = new Vector3 (0, 0, 20);
		// The 80 by 45 scale matches the 16:9 screen.
		bg.transform.localScale = new Vector3 (80, 45, 1);
		return bg;
	}

	static void BuildScore () {
		GameObject cam = BuildCommon (true);
		// This is the camera shaker for the score screen, whose ShowScore spawns ScoreText half a
		// second in.
		cam.AddComponent<ScreenShaker> ();
		GameObject menu = new GameObject ("ScoreMenu");
		menu.AddComponent<ScoreMenu> ().shotFab = PrefabBuilder.Load ("PlayerShot");
		ShowScore show = menu.AddComponent<ShowScore> ();
		show.scoreDelay = 0.5f;
		show.scoreTextFab = PrefabBuilder.Load ("ScoreText");
	}
}
