using UnityEngine;

/// <summary>
/// Holds no logic yet.
/// </summary>
public class EnemyManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
