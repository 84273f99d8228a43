/*
 * Keeps the avatar's eight part modules keyed by item type, each looked up under a fixed child
 * path of Parts. OnEnable builds a fresh map every time, PartsClear calls Clear on every part, and
 * OnDestroy empties and drops the map, so PartsClear needs OnEnable to have run and the object not
 * yet destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Avata2d_Character : MonoBehaviour {

	

	public IDictionary<ENUM_GROUP.ITEMTYPE, Avatar_PartsModule> avatar_PartsTexture = null;

	void OnEnable()
	{
		avatar_PartsTexture = new Dictionary<ENUM_GROUP.ITEMTYPE, Avatar_PartsModule>();
		
		// Each path must exist with an Avatar_PartsModule on it, or GetComponent on the null child
		// throws.
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.FACE , transform.FindChild( "Parts/Face" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.HAIR , transform.FindChild( "Parts/Hair Front" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.HAIRACCESSORY , transform.FindChild( "Parts/Hair Accessory" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.TOPS , transform.FindChild( "Parts/Top" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.BOTTOM , transform.FindChild( "Parts/Bottom" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.LEFT_HAND , transform.FindChild( "Parts/Left Hand" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.RIGHT_HAND , transform.FindChild( "Parts/Right Hand" ).GetComponent<Avatar_PartsModule>());
		add_PartsTexture( ENUM_GROUP.ITEMTYPE.SHOES , transform.FindChild( "Parts/Shoes" ).GetComponent<Avatar_PartsModule>());
	}

	void add_PartsTexture( ENUM_GROUP.ITEMTYPE type , Avatar_PartsModule data)
	{
		// Keeps the first module given for a type; since the map is new on each OnEnable, this
		// only filters repeats within one build.
		if( false == avatar_PartsTexture.ContainsKey( type ) )
		{
			avatar_PartsTexture.Add( type , data);
		}
	}

	public void PartsClear()
	{
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.BOTTOM].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.FACE].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.HAIR].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.HAIRACCESSORY].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.LEFT_HAND].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.RIGHT_HAND].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.SHOES].Clear();
		avatar_PartsTexture[ENUM_GROUP.ITEMTYPE.TOPS].Clear();
	}

	void OnDestroy()
	{
		if( null != avatar_PartsTexture)
		{
			avatar_PartsTexture.Clear();
			avatar_PartsTexture = null;
		}
		avatar_PartsTexture = null;
	}
}
