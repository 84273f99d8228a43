/*
 * Writes a name and a message into whichever labels are assigned, then activates the slot's game
 * object.
 */
using UnityEngine;

public class TextViewSlot : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel msgLabel;
    public void Write(string name, string msg)
    {
        if(nameLabel != null)
			nameLabel.text = name;
        if(msgLabel!=null)
			msgLabel.text = msg;
        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        nameLabel = null;
        msgLabel = null;
    }

}
