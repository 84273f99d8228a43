/*
 * Swaps materials or main textures on this object's SkinnedMeshRenderer, and Clear restores the
 * textures captured at Start. SkinnedMesh looks the renderer up on first use and caches it.
 */
using UnityEngine;

public class change_module : MonoBehaviour
{
	
	private SkinnedMeshRenderer skinnedmesh;
	
	
	
	private Texture[] defaultTexs = new Texture[2];
	
	
	private void Start()
	{		
		// Only the first two materials' textures are saved, and Clear restores the same slots.
		defaultTexs[0] = SkinnedMesh.materials[0].mainTexture;
		
		if(SkinnedMesh.GetComponent<Renderer>().materials.Length > 1 )
		{
			defaultTexs[1] = SkinnedMesh.materials[1].mainTexture;
		}
	}
	
	public void Clear()
	{
		SkinnedMesh.GetComponent<Renderer>().materials[0].mainTexture = defaultTexs[0];
		
		if(SkinnedMesh.GetComponent<Renderer>().materials.Length > 1 )
		{
			SkinnedMesh.GetComponent<Renderer>().materials[1].mainTexture = defaultTexs[1];
		}
	}
	
	public SkinnedMeshRenderer SkinnedMesh
	{
		get
		{
			if(skinnedmesh == null)
			{
				skinnedmesh = transform.GetComponent<SkinnedMeshRenderer>();
			}
			
			return skinnedmesh;
		
		}
		
		set
		{
			skinnedmesh = value;
		}
	}
	
	public void SetMaterial(Material m1 , Material m2 = null)
	{

		if(m1 != null)
		{
			// The materials array is a copy, so the edited array has to be assigned back for the
			// change to apply.
			Material[] mats = SkinnedMesh.GetComponent<Renderer>().materials;
			mats[0] = m1;
			SkinnedMesh.GetComponent<Renderer>().materials = mats;
		}
	}
	
	public void SetMaterial(ref Texture tex1)
	{
		if(tex1 != null)
		{
			SkinnedMesh.GetComponent<Renderer>().materials[0].mainTexture = tex1;
		}
	}

	public void SetMaterial(ref Texture tex1, ref Texture tex2)
	{
		if(tex1 != null)
		{
			SkinnedMesh.GetComponent<Renderer>().materials[0].mainTexture = tex1;
		}
		
		if(tex2 != null)
		{
			// Assumes a second material exists whenever tex2 is given.
			SkinnedMesh.GetComponent<Renderer>().materials[1].mainTexture = tex2;
		}
	}
	
	void OnDestroy()
	{
		SkinnedMesh = null;
	}
}
