using UnityEngine;

public class bgUV : MonoBehaviour {

	public UITexture bg;
	
	private Vector2 uv;
	public float x;
	public float y;
	// Update is called once per frame
	void Update () 
	{
		if(bg != null)
		{
			// Shifts x down and y up by 0.001 every frame, so the scroll speed depends on the
			// frame rate.
			bg.uvRect = new Rect( x -= .001f, y += .001f, 168, 38);
		}
	}
}
