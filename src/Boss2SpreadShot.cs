using UnityEngine;

/// <summary>
/// On its start fires three shotFab shots from where it is, at node.tarSquare and the cells either
/// side of it, each landing at node.dueTime.
/// </summary>
public class Boss2SpreadShot : MonoBehaviour {
	public LevelPlayer.schedule_node_t node;
	public GameObject shotFab;

	// Use this for initialization
	void Start () {
		Vector2 fromCell = Globals.GetGridPosition (gameObject.transform.position);
		Vector2[] cells = { node.tarSquare + Vector2.left, node.tarSquare, node.tarSquare + Vector2.right };
		for (int i = 0; i < cells.Length; i++) {
			GameObject shot = Instantiate (shotFab);
			shot.transform.position = gameObject.transform.position;
			LerpToGridPosition lerp = shot.AddComponent<LerpToGridPosition> ();
			lerp.startPos = fromCell;
			lerp.tarPos = cells [i];
			lerp.lifetime = node.dueTime - MyTime.time;
		}
	}
}
