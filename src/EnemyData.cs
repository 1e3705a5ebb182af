using UnityEngine;

/// <summary>
/// Health starts at MaxHealth when Start runs, so MaxHealth must be set before then.
/// </summary>
public class EnemyData : MonoBehaviour
{
    //simple data class for all enemies

    public bool destroyable;
    public int MaxHealth;
    public int Health;
    public GameObject explodeFab;

	// Use this for initialization
	void Start ()
	{
        Health = MaxHealth;
        destroyable = true;
	}
}
