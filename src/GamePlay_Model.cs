using UnityEngine;

/// <summary>
/// MonoBehaviour with empty Start and Update; it holds no data.
/// </summary>
public class GamePlay_Model : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
