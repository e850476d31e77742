using UnityEngine;

/// <summary>
/// Carries a score across scene loads.
/// </summary>
class B_ScoreObject : MonoBehaviour {

	public int score;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
}
