/*
 * Builds and steps through the tutorial steps for the manager's current submenu. Open reads a
 * comma-separated id list from Tutorial_Range, turns each id's Tutorial_Data row into a
 * Tutorial_Info and writes the first step. Each dialog click writes the next step, and the click
 * after the last step pops the submenu. The manager and UI are reached through
 * Tutorial_Manager.instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Tutorial_Model : MonoBehaviour {

    List<Tutorial_Info> tutorial_datas;

    /// <summary>
    /// Index of the next step to write. Set_Tutorial and Dialogbox_Clicked advance it, and Open
    /// does not reset it.
    /// </summary>
    int cnt = 0;


    private Tutorial_UI UI
    {
        get
        {
            return Tutorial_Manager.instance.UI;
        }
    }
    private Tutorial_Manager TM
    {
        get
        {
            return Tutorial_Manager.instance;
        }
    }
    
	public IEnumerator Open()
	{
        tutorial_datas = new List<Tutorial_Info>();
        Set_Tutorial();
		yield return StartCoroutine(UI.uiOpen());
	}
	
    public void Set_Tutorial()
    {
        string range = string.Empty;
        // The range value is a list of ids; for example, "3,4,5" yields three steps. The enum name
        // must match a key in the table.
        range = AManager.instance.Tutorial_Range[TM.sub_Name.ToString()]["param1"].ToString();
        string[] ids = range.Split(',');
        Debug.Log(ids.Length);
        Set_SceneData(ids);
        // Writes the first step and moves cnt to 1. An empty step list makes this index out of
        // range.
        UI.Write(tutorial_datas[cnt++]);

       
    }

    void Set_SceneData(string[] ids)
    {
        if (null == ids)
        {
            Debug.LogError("데이터가 널입니다.");
        }
        // Used as both coordinates of the focus and arrow positions when a row leaves that column
        // null.
        int notData = 2000;
        for (int i = 0; i < ids.Length; i++)
        {
            Tutorial_Info data_info;
            data_info = new Tutorial_Info();

            if (null != AManager.instance.Tutorial_Data[ids[i]]["param1"])
            {
                string _folcina = AManager.instance.Tutorial_Data[ids[i]]["param1"].ToString();
                string[] focusPos = _folcina.Split(',');
                // The column holds an "x,y" pair; for example, "120,-40" becomes (120, -40).
                // float.Parse uses the current culture's number format.
                data_info.focusVec2 = VVector2.GetVector2(float.Parse(focusPos[0]), float.Parse(focusPos[1]));
            }
            else
            {
                data_info.focusVec2 = VVector2.GetVector2(notData, notData);
            }
            if (null != AManager.instance.Tutorial_Data[ids[i]]["param2"])
            {
                string _labelValue = AManager.instance.Tutorial_Data[ids[i]]["param2"].ToString();          
                string[] pos = _labelValue.Split(',');
                data_info.arrowposVec2 = VVector2.GetVector2(float.Parse(pos[0]), float.Parse(pos[1]));
            }
            else
            {
                data_info.arrowposVec2 = VVector2.GetVector2(notData, notData);
            }
            if (null != AManager.instance.Tutorial_Data[ids[i]]["param3"])
            {
                string _rotation = AManager.instance.Tutorial_Data[ids[i]]["param3"].ToString();
                // A single angle, applied as the arrow's z rotation.
                data_info.arrowRotation = VVector3.GetVector3(0,0,float.Parse(_rotation));
            }
            else
            {
                data_info.arrowRotation = VVector3.GetVector3(0, 0, 0);
            }

            // Columns param4 to param6 are read without null checks, so every row must fill them,
            // and param4 must parse as an integer.
            string npcPos = AManager.instance.Tutorial_Data[ids[i]]["param4"].ToString(); 
            data_info.npcPosX = int.Parse(npcPos);
            string dircection = AManager.instance.Tutorial_Data[ids[i]]["param5"].ToString();
            // Only the exact text "left" gives a negative x scale, which mirrors the character.
            // Any other value keeps the normal scale.
            if (dircection == "left")
            {
                data_info.npcScale =VVector3.GetVector3(-1.0f, 1.0f, 1.0f);                
            }
            else
            {
                data_info.npcScale = VVector3.GetVector3(1.0f, 1.0f, 1.0f);   
            }

            string msg = AManager.instance.Tutorial_Data[ids[i]]["param6"].ToString();
            data_info.msg = msg;
            
            tutorial_datas.Add( data_info);
        }
       

    }
    


	/// <summary>
	/// With n steps, clicks 1 to n-1 write steps 2 to n, and the nth click pops the submenu.
	/// </summary>
	public void Dialogbox_Clicked()
	{
        if (tutorial_datas.Count > cnt)
        {
            UI.Write(tutorial_datas[cnt++]);
        }
        else
        {
            AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        }
	}
	public IEnumerator Closed()
    {
        yield return StartCoroutine(UI.uiClosed()); 
		
    }
    public void Release()
    {
		if(null != tutorial_datas)
			tutorial_datas.Clear();
		tutorial_datas = null;
    }
}
