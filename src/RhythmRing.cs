using UnityEngine;

//The rhythm rings are the part of the game that the player has
//to time with a beat.
public class RhythmRing : MonoBehaviour
{
	//Offset of the ring from whatever grid square it's positioned at
	public Vector2 ringOffset;
}
