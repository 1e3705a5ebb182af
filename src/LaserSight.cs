using UnityEngine;

/// <summary>
/// Draws its LineRenderer from the world position startPos to the grid cell endPos.
/// </summary>
public class LaserSight : MonoBehaviour {
	public Vector3 startPos;
	public Vector2 endPos;

	private LineRenderer line;

	// Use this for initialization
	void Start () {
		line = gameObject.GetComponent<LineRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		line.SetPosition (0, startPos);
		line.SetPosition (1, Globals.GetWorldGridPosition (endPos));
	}
}
