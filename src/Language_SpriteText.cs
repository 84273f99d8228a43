/*
 * When the device language is Japanese, swaps a sprite to its Japanese variant. It replaces
 * "korean" with "japanese" in the sprite name captured in Awake, then resizes the sprite
 * pixel-perfect.
 */
using UnityEngine;

public class Language_SpriteText : MonoBehaviour
{
	public UISprite sprite;
	string sprName;
	
	void Awake()
	{
		if(sprite != null)
		{
			sprName = sprite.spriteName;
		}
	}	
	
	// Use this for initialization
	void Start ()
	{
		if(sprite != null && 
			Application.systemLanguage == SystemLanguage.Japanese)
		{
			sprName = sprName.Replace("korean","japanese");
			sprite.spriteName = sprName;
			sprite.MakePixelPerfect();
		}
	}
	
	
	void Destroy()
	{
		sprite = null;
	}
}
