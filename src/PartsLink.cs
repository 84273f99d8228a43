/*
 * Tags a UI object with a PARTS value and, on sendMessage, passes it to the parent MyRoomTest's
 * Recived_ItemMenuBtn; with no parent, nothing is sent.
 */
using UnityEngine;

/// <summary>
/// 눌려지면 해당 오브젝트의 코드를 내려 보내준다.
/// </summary>
public class PartsLink : MonoBehaviour {

    public enum PARTS
    {
        Other,
        Head,
        Body,
        Shoes,
        Socks,
        Hand,
        LeftArm,
        RightArm,
        Face,
        Accessary,
        HAIR,
        HAIR_ACCESSARY,
        TOP,
        BOTTOM
    }

    public PARTS thisParts;
    public MyRoomTest parent;

    public void sendMessage()
    {
        if(parent!=null)
        {
        parent.Recived_ItemMenuBtn(thisParts);
        }
    }

    void OnDestroy()
    {
        parent = null;
    }
}
