/*
 * Each time it is enabled, sets one render queue value on this object's renderer and on its direct
 * children's renderers.
 */
using UnityEngine;

public class UISortBehavior : MonoBehaviour {
	[SerializeField]
    private int rQueue = 4000;
 
    void OnEnable () {
        GetComponent<Renderer>().material.renderQueue = rQueue;
        Transform tf = transform; 
        
        for (int i = 0; i < tf.childCount; i++) {
            tf.GetChild(i).gameObject.GetComponent<Renderer>().material.renderQueue = rQueue;
        }
    }
}
