/*
 * Lazily found or created singleton that opens and closes the avatar UI panels under "UI Root" and
 * routes equipment changes to the stat labels and the Live2D view. Each Open method instantiates
 * its prefab from Resources on first use and caches the panel's NguiAnim or TargetView; later
 * calls only replay MoveIn while isState is false. The Close coroutines play the exit animation,
 * wait, destroy the panel and null the cache, so the next Open loads a fresh copy; they must be
 * run through StartCoroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ENUM_GROUP;
using System.Collections;

/// <summary>
/// Pairs a stat kind with an amount; the kind is kept inside the value as well as serving as the
/// dictionary key.
/// </summary>
public struct MyAvatarStat
{
    public USERSTATE key;
    public int value;

    public MyAvatarStat(USERSTATE _key, int _value)
    {
        key = _key;
        value = _value;
    }
}

public class Avata_Manager : MonoBehaviour
{
    #region NGUIObject Animation Variables For Switching
    public NguiAnim CharacterAnim;
    public NguiAnim InfomationAnim;
    public NguiAnim TotalinfomationAnim;
    NguiAnim ManListAnim;
    #endregion

    static Avata_Manager current;
    /// <summary>
    /// Returns the cached manager, else the first Avata_Manager in the scene, else a new GameObject
    /// carrying one, so the getter never returns null.
    /// </summary>
    public static Avata_Manager instance
    {
        get
        {
            if (current == null)
            {
                current = FindObjectOfType(typeof(Avata_Manager)) as Avata_Manager;
            }
            if (current == null)
            {
                GameObject o = new GameObject("Avata_Manager");
                current = o.AddComponent(typeof(Avata_Manager)) as Avata_Manager;
            }
            return current;
        }
        set
        {
            current = value;
        }
    }

    Transform root;
    public TargetView target;
    public Avata2d_Character avatar2dCharacter;
    public Dictionary<USERSTATE, MyAvatarStat> myAvatarStat = new Dictionary<USERSTATE, MyAvatarStat>(4);
    Avatar_StatInfomation statinfomation;
    /// <summary>
    /// Finds the "Avatar Infomation" object on first access and caches its component; it stays null
    /// while that panel is absent, and each later access searches again.
    /// </summary>
    public Avatar_StatInfomation StatInfomation
    {
        get
        {
            if (statinfomation == null)
            {
                if (GameObject.Find("Avatar Infomation") != null)
                {
                    statinfomation = GameObject.Find("Avatar Infomation").GetComponent<Avatar_StatInfomation>();
                }
            }
            return statinfomation;
        }
        set
        {
            statinfomation = value;
        }
    }

    void Awake()
    {
        // Requires a scene object named "UI Root"; every Open method parents its panel under this
        // transform.
        root = GameObject.Find("UI Root").transform;
        // Seeds the four starting stats; Dictionary.Add throws if a key is already present.
        myAvatarStat.Add(USERSTATE.Charm, new MyAvatarStat(USERSTATE.Charm, 154));
        myAvatarStat.Add(USERSTATE.Intelligence, new MyAvatarStat(USERSTATE.Intelligence, 88));
        myAvatarStat.Add(USERSTATE.Loveliness, new MyAvatarStat(USERSTATE.Charm, 63));
        myAvatarStat.Add(USERSTATE.Stately, new MyAvatarStat(USERSTATE.Stately, 41));
    }

    public void Create_Avatar()
    {
        if (avatar2dCharacter == null)
        {
            Debug.LogError("아바타오브젝트가 에러임.");
        }
        // Empties the character's parts before the equipped parts are reloaded for INVEN mode.
        avatar2dCharacter.PartsClear();
        AManager.GetManager().Userinfo.Load_PutOnParts(Mode.INVEN);
    }

    public void setEquip(PartsSlotInfo info, ref IDictionary<ITEMTYPE, PartsSlotInfo> data, Mode mode = 0)
    {
        Debug.logger.Log(info.Idx + " / " + info.itemtype);
        // When this item type's slot is already filled, the old item's bonus is subtracted before
        // the entry is overwritten. For example, replacing a +5 item with a +3 one moves the label
        // from 159 to 154 and then to 157.
        if (data.ContainsKey(info.itemtype) && StatInfomation != null)
        {
            StatInfomation.set_MinusStat(data[info.itemtype]);
        }
        data[info.itemtype] = info;

        if (StatInfomation != null)
        {
            StatInfomation.set_AddStat(ref info);
        }
        // ChangeView hands only info to the Live2D model; the character reference and the
        // animation flag are not used there.
        ChangeView(info, ref avatar2dCharacter);
    }

    /// <summary>
    /// Adds the item's bonus without removing a previous one or recording the item in a slot
    /// dictionary, and passes false for animation.
    /// </summary>
    public void setEquip(PartsSlotInfo info)
    {
        StatInfomation.set_AddStat(ref info);
        ChangeView(info, ref avatar2dCharacter,false);
    }

    /// <summary>
    /// Removes the part from the owned list, from the put-on list by Idx and from the put-on map by
    /// item type, then releases it from the Live2D view.
    /// </summary>
    public void setNotDefault_SellParts(ref PartsSlotInfo info)
    {
        AManager.GetManager().Userinfo.partsitems.GetPartItems.Remove(info);
        AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Remove(info.Idx);
        AManager.GetManager().Userinfo.partsitems.GetPutOnParts.Remove(info.itemtype);
        Live2d_Manager.instance.MODEL.VIEW.Release_Parts(ref info);
    }

    public void ChangeView(PartsSlotInfo info, ref Avata2d_Character data, bool _ani = true)
    {
        Live2d_Manager.instance.MODEL.chane_View(ref info);
    }
    /// <summary>
    /// Blanks only the front texture of the part module registered for this item type.
    /// </summary>
    void ChangeDeleteParts(ref PartsSlotInfo info, ref Avata2d_Character data)
    {
        data.avatar_PartsTexture[info.itemtype].Set_NullParts();
    }

    public void PartsClear()
    {
        avatar2dCharacter.PartsClear();
        AManager.GetManager().Userinfo.basic.CharmValue = 0;
        AManager.GetManager().Userinfo.basic.IntelligenceValue = 0;
        AManager.GetManager().Userinfo.basic.StatelyValue = 0;
        AManager.GetManager().Userinfo.basic.LovelinessValue = 0;
    }
    #region PopUp Panel In & Out

    public void Character_Open()
    {
        if (CharacterAnim == null)
        {
            // Only the first call builds the panel: the "Parts" child carries the animation, and
            // the instance root carries the Avata2d_Character, lowered 30 units on y.
            GameObject anim = Resources.Load<GameObject>("Prefabs/Panel/Avata2d Panel");
            anim = NGUITools.AddChild(root.gameObject, anim);
            // AddChild instantiates a copy, so Unity's "(Clone)" suffix is stripped to restore the
            // prefab's name; the other Open methods get the same name from prefab.name.
            anim.name = anim.name.Replace("(Clone)", string.Empty);
            CharacterAnim = anim.transform.FindChild("Parts").GetComponent<NguiAnim>();

            avatar2dCharacter = anim.GetComponent<Avata2d_Character>();
            avatar2dCharacter.transform.localPosition = VVector3.GetVector3(0, -30, 0);

            Resources.UnloadUnusedAssets();
            anim = null;
            CharacterAnim.MoveIn();
        }
        else
        {
            // MoveIn is replayed only while isState is false, so repeated calls don't restart it.
            if (!CharacterAnim.isState)
            {
                CharacterAnim.MoveIn();
            }
        }
    }

    public void Character_State(bool state)
    {
        CharacterAnim.gameObject.SetActive(state);
    }

    public void Infomation_Open()
    {
        if (InfomationAnim == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Panel/Avatar Infomation");
            GameObject anim = NGUITools.AddChild(root.gameObject, prefab);
            anim.name = prefab.name.Replace("(Clone)", string.Empty);
            anim.transform.localPosition = prefab.transform.position;

            // Panel must be a direct child of the prefab root, because the Close coroutine
            // destroys its parent, which is the whole instance.
            InfomationAnim = anim.transform.FindChild("Panel").GetComponent<NguiAnim>();
            anim = null;
            prefab = null;

            Resources.UnloadUnusedAssets();
            InfomationAnim.MoveIn();
        }
        else
        {
            if (!InfomationAnim.isState)
            {
                InfomationAnim.MoveIn();
            }
        }
    }

    public void TotalInfomation_Open()
    {
        if (TotalinfomationAnim == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Panel/Avatar Total Infomation");
            GameObject anim = NGUITools.AddChild(root.gameObject, prefab);
            anim.name = prefab.name.Replace("(Clone)", string.Empty);
            anim.transform.localPosition = prefab.transform.position;

            TotalinfomationAnim = anim.transform.FindChild("Panel").GetComponent<NguiAnim>();
            anim = null;
            prefab = null;

            Resources.UnloadUnusedAssets();
            TotalinfomationAnim.MoveIn();
        }
        else
        {
            if (!TotalinfomationAnim.isState)
            {
                TotalinfomationAnim.MoveIn();
            }
        }
    }

    public void Target_Open()
    {
        if (target == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Panel/Target");
            GameObject anim = NGUITools.AddChild(root.gameObject, prefab);
            anim.name = prefab.name.Replace("(Clone)", string.Empty);
            anim.transform.localPosition = prefab.transform.position;
            // The target panel is additionally offset 50 units toward negative z.
            anim.transform.localPosition += VVector3.GetVector3(0, 0, -50f);
            target = anim.GetComponent<TargetView>();
            Resources.UnloadUnusedAssets();
            target.Open();
            prefab = null;
            anim = null;
        }
        else
        {
            target.Open();
        }
    }

    public void ManList_Open()
    {
        if (ManListAnim == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Panel/TargetList");
            GameObject anim = NGUITools.AddChild(root.gameObject, prefab);
            anim.name = prefab.name.Replace("(Clone)", string.Empty);
            anim.transform.localPosition = prefab.transform.position;

            ManListAnim = anim.transform.FindChild("Panel").GetComponent<NguiAnim>();
           
            Resources.UnloadUnusedAssets();
            prefab = null;
            anim = null;
            ManListAnim.MoveIn();
        }
        else
        {
            if (!ManListAnim.isState)
            {
                ManListAnim.MoveIn();
            }
        }
    }

    public IEnumerator Character_Close()
    {
        // After MoveOut it waits 0.32 seconds, then destroys the avatar panel root, which also
        // holds CharacterAnim. It clears the cache so Character_Open rebuilds the panel.
        if (CharacterAnim == null) yield break;
        CharacterAnim.MoveOut();
        yield return new WaitForSeconds(0.32f);
        Destroy(avatar2dCharacter.gameObject);
        CharacterAnim = null;
    }

    public IEnumerator Infomation_Close()
    {
        if (InfomationAnim == null) yield break;
        InfomationAnim.MoveOut();
        yield return new WaitForSeconds(0.5f);
        Destroy(InfomationAnim.transform.parent.gameObject);
        InfomationAnim = null;

    }

    public IEnumerator Totalinfomation_Close()
    {
        if (TotalinfomationAnim == null) yield break;
        TotalinfomationAnim.MoveOut();
        yield return new WaitForSeconds(0.5f);
        Destroy(TotalinfomationAnim.transform.parent.gameObject);
        TotalinfomationAnim = null;
    }

    public IEnumerator Target_Close()
    {
        if (target == null) yield break;
        // target.Close runs as its own coroutine on this manager, and Release is called 0.5
        // seconds later whether or not that coroutine has finished.
        StartCoroutine(target.Close());
        yield return new WaitForSeconds(0.5f);
        target.Release();
        target = null;
    }

    public IEnumerator TargetList_Close()
    {
        if (ManListAnim == null) yield break;

        ManListAnim.MoveOut();
        yield return new WaitForSeconds(0.5f);
        Destroy(ManListAnim.transform.parent.gameObject);
        ManListAnim = null;
    }
    #endregion

    public void Release()
    {
        // Clearing the static field makes the next instance access search for or create a new
        // manager.
        current = null;
        TotalinfomationAnim = null;
        Destroy(this);
        Destroy(gameObject);
    }


    public byte[] getResources_loadModel(string path)
    {
        // A path "foo" loads the TextAsset at "live2d/foo". If nothing of that type is there, Load
        // yields null and reading bytes throws NullReferenceException.
        string newpath = "live2d/" + path;
        var textAsset = Resources.Load(newpath) as TextAsset;
        Resources.UnloadUnusedAssets();
        return textAsset.bytes;
    }

    public Texture2D getResources_loadTexture(string path)
    {
        // Same lookup for a Texture2D; returns null when none exists at that path.
        string newpath = "live2d/" + path;
        var textAsset = Resources.Load(newpath) as Texture2D;
        Resources.UnloadUnusedAssets();
        return textAsset;
    }
}
