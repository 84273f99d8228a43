using UnityEngine;

/// <summary>
/// MonoBehaviour with empty Start and Update; it draws nothing.
/// </summary>
public class GamePlay_View : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
