/*
 * Holds the front and back UITextures for one avatar part slot and swaps textures into them. Start
 * caches an optional NguiAnim and plays its MoveIn, and Set_Parts replays that animation when
 * asked. Set_Parts returns true only when it assigns a new front texture.
 */
using UnityEngine;
using ENUM_GROUP;

public class Avatar_PartsModule : MonoBehaviour {

    public ITEMTYPE PartsType;
    public UITexture front;
    public UITexture back;
    NguiAnim anim;
    public int slotindex;

	void Start () 
    {
        if (front == null)
        {
            Debug.Log("프론트 텍스쳐가 할당되지 않았습니다.");
        }
        anim=transform.GetComponent<NguiAnim>();
        if (anim != null)
        {
            anim.MoveIn();
        }
	}

    public bool Set_Parts(Texture t1,Texture t2=null,bool ani=true,int _slotidx=0)
    {
        Debug.Log("파츠 타입: " + PartsType);
        slotindex = _slotidx;
        // A t1 whose name matches the current front texture counts as no change and returns false,
        // though slotindex has already been updated.
        if(t1!=null && front.mainTexture!=null && front.mainTexture.name==t1.name)
        {
            return false;
        }

        if (anim != null && ani)
        {
            anim.MoveIn();
        }

        // The back is cleared whenever no t2 is given, even when t1 is null and the call then
        // returns false.
        if (t2 == null && back != null)
        {
             back.mainTexture = null;
        }
        if (t1 != null)
        {
            front.mainTexture = t1;
            if (t2 != null)
            {
                back.mainTexture = t2;
            }
            return true;
        }
        return false;
    }

    public void Set_NullParts()
    {
        front.mainTexture = null;
        Debug.Log("그냥 벗기는 파츠 실행됨.");
    }
    public void Clear()
    {
        if (front != null)
        {
            front.mainTexture = null;
        }
        if (back != null)
        {
            back.mainTexture = null;
        }
    }
    void OnDestroy()
    {
        front = null;
        back = null;
        anim = null;
    }
}
