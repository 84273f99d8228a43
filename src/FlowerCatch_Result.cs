/*
 * Declares a Unity component whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class FlowerCatch_Result : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
