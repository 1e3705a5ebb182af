/*
 * Builds every prefab in code and registers each under "Prefabs/" plus its name, the path that
 * Load and the game's scripts read through Resources.Load. Each builder is a delegate handed to
 * Engine.RegisterPrefab. The GameObjects returned for Explosion, Orb and ScoreLabel are captured
 * by later builders, so those three must be registered before the builders that use them. Enemy,
 * Child, Text, AddEnemyData and Lightning are shared helpers. They attach components and set
 * fields, and placeholder primitives stand in for the art.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the game's prefabs in code, in place of the engine's prefab files, and registers each
/// under "Prefabs/" and its name, the path the scripts load it by. Art is a blank placeholder.
/// </summary>
public class PrefabBuilder {

	public static void RegisterAll () {
		// The returned explosion is wired into enemies, bosses, mines, missiles and score text as
		// their explosion or spawn effect.
		GameObject explosion = Register ("Explosion", () => Primitive ("Explosion", PrimitiveType.Sphere));
		Register ("PlayerShot", () => {
			GameObject shot = Primitive ("PlayerShot", PrimitiveType.Sphere);
			shot.AddComponent<PlayerShot1> ().lifetime = 0.25f;
			return shot;
		});
		Register ("Enemy1", () => Enemy ("Enemy1", explosion));
		Register ("Enemy2", () => Enemy ("Enemy2", explosion));
		Register ("Drone", () => Enemy ("Drone", explosion));
		Register ("EnemyMissileShooter", () => Enemy ("EnemyMissileShooter", explosion));
		for (int i = 1; i <= 4; i++) {
			// The copy is needed because the lambda captures a variable, and a C# for-loop shares
			// one i across iterations. Without it, a delegate run after the loop would read 5.
			int bossNum = i;
			Register ("Boss" + bossNum, () => {
				// Named so that BuildBossFire1 and BuildBossFire2 find their boss.
				GameObject boss = Primitive ("boss" + bossNum, PrimitiveType.Quad);
				AddEnemyData (boss, explosion);
				// Boss2 derives from Boss1 without adding anything, so all four bosses move the
				// same way; only Boss2 carries the subclass type.
				if (bossNum == 2) {
					boss.AddComponent<Boss2> ();
				} else {
					boss.AddComponent<Boss1> ();
				}
				return boss;
			});
		}
		Register ("Boss1Fire", () => Primitive ("Boss1Fire", PrimitiveType.Sphere));
		Register ("Boss2Fire", () => Primitive ("Boss2Fire", PrimitiveType.Sphere));
		Register ("QuadShotFireball", () => Primitive ("QuadShotFireball", PrimitiveType.Sphere));
		Register ("Lightning", () => Lightning ("Lightning", false));
		Register ("LightningGreen", () => Lightning ("LightningGreen", true));
		Register ("LaserSight", () => {
			GameObject sight = new GameObject ("LaserSight");
			sight.AddComponent<LineRenderer> ();
			sight.AddComponent<LaserSight> ();
			return sight;
		});
		Register ("EnemyMine", () => {
			GameObject mine = Primitive ("EnemyMine", PrimitiveType.Sphere);
			EnemyMine em = mine.AddComponent<EnemyMine> ();
			em.explodeFab = explosion;
			em.lifeTime = 2f;
			em.flashInterval = 0.25f;
			em.flashDuration = 0.1f;
			em.explosionLifetime = 0.3f;
			return mine;
		});
		Register ("QuadShotSource", () => {
			GameObject source = Primitive ("QuadShotSource", PrimitiveType.Sphere);
			source.AddComponent<QuadShot> ().lifetime = 1f;
			return source;
		});
		Register ("EnemyMissile", () => {
			GameObject missile = Primitive ("EnemyMissile", PrimitiveType.Quad);
			missile.AddComponent<EnemyMissile> ().explosionFab = explosion;
			return missile;
		});
		// The Orb prefab becomes orbFab of the circling source. With numOrbs 4, that source
		// handles four orbs.
		GameObject orb = Register ("Orb", () => Primitive ("Orb", PrimitiveType.Sphere));
		Register ("CirclingSource", () => {
			GameObject source = new GameObject ("CirclingSource");
			EnemyCirclingExpand ce = source.AddComponent<EnemyCirclingExpand> ();
			ce.orbFab = orb;
			ce.minRadius = 1.5f;
			ce.spinSpeed = 3f;
			ce.numOrbs = 4;
			return source;
		});
		Register ("PracticeMenu", BuildPracticeMenu);
		Register ("LevelTypeSelect", () => {
			GameObject menu = new GameObject ("LevelTypeSelect");
			LevelTypeSelect lts = menu.AddComponent<LevelTypeSelect> ();
			lts.standardBG = Child (menu, "StandardBG", 1);
			lts.classicBG = Child (menu, "ClassicBG", 0);
			lts.practiceBG = Child (menu, "PracticeBG", -1);
			lts.exitBG = Child (menu, "ExitBG", -2);
			lts.highlightColor = Color.yellow;
			return menu;
		});
		// The label prefab is the text template ScoreText spawns, with the explosion as its spawn
		// effect.
		GameObject label = Register ("ScoreLabel", () => Text ("ScoreLabel"));
		Register ("ScoreText", () => {
			GameObject scoreText = new GameObject ("ScoreText");
			ScoreText st = scoreText.AddComponent<ScoreText> ();
			st.textFab = label;
			st.spawnEffect = explosion;
			return scoreText;
		});
		Register ("BeatRingBase", () => Primitive ("BeatRingBase", PrimitiveType.Quad));
		Register ("Dot", () => Primitive ("Dot", PrimitiveType.Quad));
		// imgName is declared inside the loop body, so each lambda captures its own name,
		// TutorialImage1 to TutorialImage5.
		for (int i = 1; i <= 5; i++) {
			string imgName = "TutorialImage" + i;
			Register (imgName, () => Primitive (imgName, PrimitiveType.Quad));
		}
	}

	/// <summary>
	/// This returns null when nothing under that path is a GameObject, because the as-cast yields
	/// null instead of throwing.
	/// </summary>
	public static GameObject Load (string name) {
		return Resources.Load ("Prefabs/" + name) as GameObject;
	}

	static GameObject Register (string name, System.Func<GameObject> build) {
		return Engine.RegisterPrefab ("Prefabs/" + name, build);
	}

	static GameObject Primitive (string name, PrimitiveType type) {
		GameObject go = GameObject.CreatePrimitive (type);
		go.name = name;
		return go;
	}

	static GameObject Text (string name) {
		GameObject go = Globals.CreateTextObject (Resources.Load ("Fonts/calibri") as Font, Resources.Load ("Fonts/calibri_mat") as Material);
		go.name = name;
		return go;
	}

	/// <summary>
	/// A menu row: a background quad one unit per row below the menu's centre.
	/// </summary>
	static GameObject Child (GameObject parent, string name, float row) {
		GameObject go = Primitive (name, PrimitiveType.Quad);
		// Each row step is 1.2 units, with positive rows above the parent. For example, row 3 sits
		// 3.6 above it and row -2 sits 2.4 below it.
		go.transform.position = parent.transform.position + Vector3.up * row * 1.2f;
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Enemy (string name, GameObject explosion) {
		GameObject enemy = Primitive (name, PrimitiveType.Quad);
		Enemy1 en = enemy.AddComponent<Enemy1> ();
		// Pooled copies run before their fields are written, so they hold still until then.
		en.enterTime = 1f;
		en.exitTime = 1f;
		en.leaveTime = float.MaxValue;
		AddEnemyData (enemy, explosion);
		return enemy;
	}

	static void AddEnemyData (GameObject enemy, GameObject explosion) {
		EnemyData data = enemy.AddComponent<EnemyData> ();
		data.explodeFab = explosion;
		// A MaxHealth of 1 gives every enemy and boss built here a single point of health.
		data.MaxHealth = 1;
	}

	/// <summary>
	/// This builds a root with a "target Sphere" child and a "Particle attractor" child that holds
	/// a ParticleSystem and a "Spark" child. Only the green variant (linear true) adds
	/// particleAttractorLinear.
	/// </summary>
	static GameObject Lightning (string name, bool linear) {
		GameObject lightning = new GameObject (name);
		GameObject target = Primitive ("target Sphere", PrimitiveType.Sphere);
		target.transform.parent = lightning.transform;
		GameObject attractor = new GameObject ("Particle attractor");
		attractor.AddComponent<ParticleSystem> ();
		attractor.transform.parent = lightning.transform;
		new GameObject ("Spark").transform.parent = attractor.transform;
		if (linear) {
			attractor.AddComponent<particleAttractorLinear> ();
		}
		return lightning;
	}

	static GameObject BuildPracticeMenu () {
		GameObject menu = new GameObject ("PracticeMenu");
		PracticeMenu pm = menu.AddComponent<PracticeMenu> ();
		// Rows 3 down to -2 stack the six entries from Play at the top to Exit at the bottom.
		pm.playBG = Child (menu, "PlayBG", 3);
		pm.speedBG = Child (menu, "SpeedBG", 2);
		pm.startTimeBG = Child (menu, "StartTimeBG", 1);
		pm.endTimeBG = Child (menu, "EndTimeBG", 0);
		pm.gameModeBG = Child (menu, "GameModeBG", -1);
		pm.exitBG = Child (menu, "ExitBG", -2);
		pm.speedText = Text ("SpeedText").GetComponent<TextMesh> ();
		pm.startTimeText = Text ("StartTimeText").GetComponent<TextMesh> ();
		pm.endTimeText = Text ("EndTimeText").GetComponent<TextMesh> ();
		pm.gameModeText = Text ("GameModeText").GetComponent<TextMesh> ();
		// Each value text is parented to its row background, so it moves with that row.
		pm.speedText.transform.parent = pm.speedBG.transform;
		pm.startTimeText.transform.parent = pm.startTimeBG.transform;
		pm.endTimeText.transform.parent = pm.endTimeBG.transform;
		pm.gameModeText.transform.parent = pm.gameModeBG.transform;
		pm.highlightColor = Color.yellow;
		return menu;
	}
}
