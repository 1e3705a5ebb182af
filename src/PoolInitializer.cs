/*
 * On its first LateUpdate, deactivates every object in both EnemyBuilder pool helper lists, then
 * removes itself so it runs once.
 */
using UnityEngine;

public class PoolInitializer : MonoBehaviour {

	void LateUpdate () {
		for (int i = 0; i < EnemyBuilder.lightningDronesPoolHelper.Count; i++) {
			EnemyBuilder.lightningDronesPoolHelper [i].SetActive (false);
		}
		for (int i = 0; i < EnemyBuilder.missileShootersPoolHelper.Count; i++) {
			EnemyBuilder.missileShootersPoolHelper [i].SetActive (false);
		}
		Destroy (this);
	}
}
