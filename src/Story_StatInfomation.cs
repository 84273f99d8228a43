/*
 * Shows one user stat on the attached label each time it is enabled. It takes the base value
 * chosen by Stat, adds the bonus of every worn part that raises that same stat, and writes the sum
 * as text.
 */
using UnityEngine;

public class Story_StatInfomation : MonoBehaviour {

	public ENUM_GROUP.USERSTATE Stat;
	private UILabel label;
	private int point = 0;
	private void OnEnable()
	{
		// point is reassigned for the four handled stats, so enabling again does not stack
		// bonuses. For any other Stat value, point keeps its last total and the bonuses are added
		// on top again.
		switch (Stat)
        {
            case ENUM_GROUP.USERSTATE.Charm: point = AManager.instance.basic.CharmValue; break;
            case ENUM_GROUP.USERSTATE.Intelligence: point = AManager.instance.basic.IntelligenceValue; break;
            case ENUM_GROUP.USERSTATE.Stately: point = AManager.instance.basic.StatelyValue; break;
            case ENUM_GROUP.USERSTATE.Loveliness: point = AManager.instance.basic.LovelinessValue; break;
		}

		if (null != AManager.instance.partsitem.MyPutOnParts)
		{
			for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++)
			{
				PartsSlotInfo info = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
                set_AddStat(ref info);
				
			}
		}	

		label = transform.GetComponent<UILabel>();
		label.text = point.ToString();
	}
	/// <summary>
	/// Adds the part's bonus when it raises this label's stat. addValue must parse as an integer.
	/// </summary>
	void set_AddStat(ref PartsSlotInfo info)
	{
		if (info.AddValue.UserState == Stat)
		{
			point += int.Parse(info.AddValue.addValue);
		}
	}
	
	
	private void OnDestory()
	{
		label = null;
		Destroy(this);
	}
}
