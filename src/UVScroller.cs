using UnityEngine;

/// <summary>
/// Scrolls its material's texture by speed every second of song time.
/// </summary>
public class UVScroller : MonoBehaviour {
	public Vector2 speed;

	private Renderer rend;

	// Use this for initialization
	void Start () {
		rend = gameObject.GetComponent<Renderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		rend.material.mainTextureOffset += speed * MyTime.deltaTime;
	}
}
