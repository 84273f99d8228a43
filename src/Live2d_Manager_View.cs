/*
 * Holds the avatar's layer models in sortObjects, indexed by LIVE2DINDEX, and maps each equippable
 * item type to the layers it fills. load_model builds .moc and texture paths from the item's
 * bundle name and loads them through the inherited Resources loaders with all_Load. It then
 * records the item as worn for its type. Reset and Fade touch every layer. Parts_Release releases
 * nine layers; BODY and FACE are never released.
 */
using UnityEngine;

public class Live2d_Manager_View : Live2d_Manager_Model
{
    #region variable

    /// <summary>
    /// Indexed by (int)LIVE2DINDEX, so it needs at least eleven entries, in enum order.
    /// </summary>
    public SimpleModel[] sortObjects;

	// 순서
	public enum LIVE2DINDEX
	{
		/// <summary>
		/// Values 0 to 10 index sortObjects. The trailing comments name the item type that fills
		/// each layer, and BOTTOM items also fill CLOTH_BACK.
		/// </summary>
		CLOTH_BACK, 
		HAIR_ACC_BACK, // HAIRACCESSORY
		HAIR_BACK,// HAIR
		BODY, 
		FACE, 
		CLOTH_BOTTOM, // BOTTOM
		RIGHT_HAND_ACC, // RIGHT_HAND
		CLOTH_TOP, // TOPS
		LEFT_HAND_ACC, // LEFT_HAND
		HAIR_FRONT, 
		HAIR_ACC_FRONT
	}
    #endregion

    #region Unity Function
    // Use this for initialization
    void Start()
    {
    }
    #endregion
    public void Reset()
    {
        // Each layer stops its motion and is switched off and on around reset_Motion, then marked
        // loaded.
        for (int i = 0; i < sortObjects.Length; i++)
        {
                sortObjects[i].stopMotion();
                sortObjects[i].gameObject.SetActive(false);
                sortObjects[i].reset_Motion();
                sortObjects[i].gameObject.SetActive(true);
                // isload becomes true for every layer, including one whose model failed to load.
                sortObjects[i].isload = true;
        }
    }

    public void Fade(bool state)
    {
        if (state)
        {
            for (int i = 0; i < sortObjects.Length; i++)
            {
                sortObjects[i].MotionFadeIn();
            }
        }
        else
        {
            for (int i = 0; i < sortObjects.Length; i++)
            {
                sortObjects[i].MotionFadeOut();
            }
        }
    }

    /// <summary>
    /// Sets the same flag on all eleven layers.
    /// </summary>
    public void Clear(bool state)
    {
        sortObjects[(int)LIVE2DINDEX.CLOTH_BACK].isload = state;
        sortObjects[(int)LIVE2DINDEX.HAIR_ACC_BACK].isload = state;
        sortObjects[(int)LIVE2DINDEX.HAIR_BACK].isload = state;
        sortObjects[(int)LIVE2DINDEX.BODY].isload = state;
        sortObjects[(int)LIVE2DINDEX.FACE].isload = state;
        sortObjects[(int)LIVE2DINDEX.CLOTH_BOTTOM].isload = state;
        sortObjects[(int)LIVE2DINDEX.RIGHT_HAND_ACC].isload = state;
        sortObjects[(int)LIVE2DINDEX.LEFT_HAND_ACC].isload = state;
        sortObjects[(int)LIVE2DINDEX.CLOTH_TOP].isload = state;
        sortObjects[(int)LIVE2DINDEX.HAIR_FRONT].isload = state;
        sortObjects[(int)LIVE2DINDEX.HAIR_ACC_FRONT].isload = state;
    }

    /// <summary>
    /// BODY and FACE are left out and keep their models.
    /// </summary>
    public void Parts_Release()
    {
        sortObjects[(int)LIVE2DINDEX.CLOTH_BACK].Release_Model();
        sortObjects[(int)LIVE2DINDEX.HAIR_ACC_BACK].Release_Model();
        sortObjects[(int)LIVE2DINDEX.HAIR_BACK].Release_Model();
        sortObjects[(int)LIVE2DINDEX.CLOTH_BOTTOM].Release_Model();
        sortObjects[(int)LIVE2DINDEX.RIGHT_HAND_ACC].Release_Model();
        sortObjects[(int)LIVE2DINDEX.CLOTH_TOP].Release_Model();
        sortObjects[(int)LIVE2DINDEX.LEFT_HAND_ACC].Release_Model();
        sortObjects[(int)LIVE2DINDEX.HAIR_FRONT].Release_Model();
        sortObjects[(int)LIVE2DINDEX.HAIR_ACC_FRONT].Release_Model();
    }

    public void load_model(ref PartsSlotInfo info)
    {
        // 아이템에 따른 파츠 부분 불러오기
        if (info.itemtype == ENUM_GROUP.ITEMTYPE.HAIR)
        {
            // Example: bundle "h01" and Tex1 "a" give "h01/h01_HAIR_BACK.moc" and "h01/texture/a".
            string mocpath = info.bundle + "/" + info.bundle + "_HAIR_BACK.moc";
            string texpath = info.bundle + "/texture/" + info.Tex1;
            all_Load((int)(LIVE2DINDEX.HAIR_BACK), mocpath, texpath);

            mocpath = info.bundle + "/" + info.bundle + "_HAIR_FRONT.moc";
            // Both hair layers share one texture.
            all_Load((int)LIVE2DINDEX.HAIR_FRONT, mocpath, texpath);
        }
        else if (info.itemtype == ENUM_GROUP.ITEMTYPE.BOTTOM)
        {
            string mocpath = info.bundle + "/" + info.bundle + "_CLOTH_BOTTOM.moc";
            string texpath = info.bundle + "/texture/" + info.Tex1;
            all_Load((int)LIVE2DINDEX.CLOTH_BOTTOM, mocpath, texpath);

            // A bottom also fills the back cloth layer from its own _CLOTH_BOTTOM_BACK file.
            mocpath = info.bundle + "/" + info.bundle + "_CLOTH_BOTTOM_BACK.moc";
            all_Load((int)LIVE2DINDEX.CLOTH_BACK, mocpath, texpath);
        }
        else if (info.itemtype == ENUM_GROUP.ITEMTYPE.TOPS)
        {
            string mocpath = info.bundle + "/" + info.bundle + "_CLOTH_TOP.moc";
            string texpath = info.bundle + "/texture/" + info.Tex1;
            all_Load((int)LIVE2DINDEX.CLOTH_TOP, mocpath, texpath);
        }
        else if (info.itemtype == ENUM_GROUP.ITEMTYPE.LEFT_HAND)
        {
            string mocpath = info.bundle + "/" + info.bundle + "_HAND_ACC_LEFT.moc";
            string texpath = info.bundle + "/texture/" + info.Tex1;
            all_Load((int)LIVE2DINDEX.LEFT_HAND_ACC, mocpath, texpath);
        }
        else if (info.itemtype == ENUM_GROUP.ITEMTYPE.RIGHT_HAND)
        {
            string mocpath = info.bundle + "/" + info.bundle + "_HAND_ACC_RIGHT.moc";
            string texpath = info.bundle + "/texture/" + info.Tex1;
            all_Load((int)LIVE2DINDEX.RIGHT_HAND_ACC, mocpath, texpath);
        }
        else if (info.itemtype == ENUM_GROUP.ITEMTYPE.HAIRACCESSORY)
        {
            string mocpath = info.bundle + "/" + info.bundle + "_HAIR_ACC_BACK.moc";
            string texpath = info.bundle + "/texture/" + info.Tex1;
            all_Load((int)LIVE2DINDEX.HAIR_ACC_BACK, mocpath, texpath);

            mocpath = info.bundle + "/" + info.bundle + "_HAIR_ACC_FRONT.moc";
            all_Load((int)LIVE2DINDEX.HAIR_ACC_FRONT, mocpath, texpath);
        }

       // Records the item as worn for its type, replacing any earlier item of that type. This runs
       // even for types that matched no branch above.
       if( AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(info.itemtype).Equals(false))
        {
            AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Add(info.itemtype,info);
		}
        else
        {
            AManager.GetManager().Userinfo.partsitems.GetPutOnParts[info.itemtype]=info;
        }
    }
    /// <summary>
    /// motionpath is not used.
    /// </summary>
    private void all_Load(int idx, string mocpath, string texpath, string motionpath = "")
    {
        
        sortObjects[idx].isload = false;
        // 모델 로드
        if (mocpath != string.Empty)
        {
            TextAsset mocdata = getResources_loadModel(mocpath);
            // If model data is missing, the layer's model is cleared and the method returns before
            // texture and motion load, leaving isload false.
            if (mocdata == null)
            {
                sortObjects[idx].live2DModel = null;
                return;
            }

            // 텍스쳐 로드
            Texture2D texdata = getResources_loadTexture(texpath);
            sortObjects[idx].load_Model(ref mocdata);
            sortObjects[idx].load_Texture(ref texdata);
        }

        // 모션 로드
            TextAsset motiondata = getReources_loadMotion(string.Empty);
            sortObjects[idx].load_Motion(ref motiondata);
    }

    /// <summary>
    /// Only the three accessory types release layers; other item types do nothing here.
    /// </summary>
    public void Release_Parts(ref PartsSlotInfo info)
    {
        switch (info.itemtype)
        {
            case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
                sortObjects[((int)LIVE2DINDEX.HAIR_ACC_FRONT)].Release_Model();
                sortObjects[((int)LIVE2DINDEX.HAIR_ACC_BACK)].Release_Model();
                break;
            case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
                sortObjects[((int)LIVE2DINDEX.LEFT_HAND_ACC)].Release_Model();
                break;
            case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
                sortObjects[((int)LIVE2DINDEX.RIGHT_HAND_ACC)].Release_Model();
                break;
        }
    }

    /// <summary>
    /// Nulls the array entries without destroying the layer objects, then destroys this component
    /// and its GameObject.
    /// </summary>
    public override void Release()
    {
        if (sortObjects != null)
		{
            for (int i = 0; i < sortObjects.Length; i++)
                 sortObjects[i] = null;
		}
        sortObjects = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
