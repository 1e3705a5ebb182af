/*
 * Moves a projectile from its spawn square to its target square over lifetime seconds of game
 * time. It then splits into four fireballs aimed at quarter turns around the direction toward the
 * leave square, and removes itself. Each fireball gets a grid lerp timed against the node's due
 * time.
 */
using UnityEngine;

public class QuadShot : MonoBehaviour
{
	public LevelPlayer.schedule_node_t node;
	private float startTime;
	public float lifetime;
	private bool lerp;

	void Start()
	{
		startTime = MyTime.time;
		lerp = true;
	}
	
    // Update is called once per frame
    void Update()
    {
	    if(lerp)
		    lerp = DoLerp();
		else
		{
			// Each angle turns the aim about the z axis, so angle 0 keeps a shot pointed at the
			// leave square.
			int[] angles = new int[4]{0, 90, 180, 270};
			GameObject go = new GameObject();
			go.transform.position = Globals.GetWorldGridPosition(node.leaveSquare);

			Vector3 dir = go.transform.position - gameObject.transform.position;
			dir.Normalize();

			for(int i = 0; i < 4; i++)
			{
				GameObject newShot = Instantiate(Resources.Load("Prefabs/QuadShotFireball")) as GameObject;
				newShot.transform.position = gameObject.transform.position;
				newShot.transform.rotation = Quaternion.LookRotation(dir, Vector3.back);
				
				Vector3 dir2 = Globals.GetWorldGridPosition(node.leaveSquare) - newShot.transform.position;
				newShot.transform.rotation = Quaternion.LookRotation(Quaternion.Euler(new Vector3(0, 0, angles[i])) * newShot.transform.forward);
				newShot.transform.rotation = Quaternion.Euler(newShot.transform.rotation.eulerAngles.x, newShot.transform.rotation.eulerAngles.y, -90);
				
				float dist = dir2.magnitude;

				dir2 = newShot.transform.forward;
				LerpToGridPosition lerpRef = newShot.AddComponent<LerpToGridPosition>();
				// The target overshoots 15 world units past the leave-square distance along the
				// shot's heading.
				lerpRef.tarPos = Globals.GetGridPosition(newShot.transform.position + (dir2*dist) + (dir2*15.0f));
				lerpRef.startPos = Globals.GetGridPosition(newShot.transform.position);

				Vector2 lerpPos = Globals.GetGridPosition(newShot.transform.position + (dir2*dist));
				
				float crossPercent = Vector2.Distance(lerpRef.startPos, lerpPos) / Vector2.Distance(lerpRef.startPos, lerpRef.tarPos);

				// For example, 2 seconds left and a crossPercent of 0.5 give 2 / 0.45, about 4.44
				// seconds.
				lerpRef.lifetime = (node.dueTime - MyTime.time) / (crossPercent * 0.9f);
			}
			
			Destroy(go);
			Destroy(gameObject);
		}
    }
	
	private bool DoLerp()
	{
		bool result = true;
		// Once t reaches 1, Vector3.Lerp holds the target square, and the false result makes the
		// next Update fire the fireballs.
		float t = (MyTime.time - startTime) / lifetime;
		gameObject.transform.position = Vector3.Lerp(Globals.GetWorldGridPosition(node.spawnSquare), Globals.GetWorldGridPosition(node.tarSquare), t);
		if(t >= 1.0f)
			result = false;
		return result;
	}
}
