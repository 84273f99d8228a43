/*
 * Looks up the object named pfCheckattendce and enables its touch panel through touchView.
 */
using UnityEngine;

public class Check_Animation : MonoBehaviour
{
	public Check_Animation()
	{
	}


	public void Check_Done(){

		Check_Attendce att = GameObject.Find("pfCheckattendce").GetComponent<Check_Attendce>();
		att.touchView();
	}
}
