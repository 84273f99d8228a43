/*
 * Shows one other-story slot. Write sets the sprite from the atlas and info.filename, and shows
 * the hide sprite only when open is false.
 */
using UnityEngine;

public class OtherStorySlot : MonoBehaviour 
{
	public enum SlotType
	{
		EVENT, //일반
		ADDSTORY //추가
	};

	public  UISprite texture;
	public UISprite hideSprite;

	public SlotType slotType;

	void Awake()
	{
		texture = transform.FindChild("Texture").GetComponent<UISprite>();
		hideSprite = transform.FindChild("hide spr").GetComponent<UISprite>();
	}

	public void Write(ref UIAtlas atlas, ref StorySlotInfo info, bool open)
	{
		texture.atlas = atlas;
		texture.spriteName = info.filename;

		hideSprite.gameObject.SetActive(!open);
	}

	void OnDestroy()
	{
		texture = null;
		hideSprite = null;
		Destroy(this);
	}
};
