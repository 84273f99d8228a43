/*
 * Holds the user's target characters: the chosen target name, a target list, and a dictionary of
 * ManInfo entries keyed by target. Each ManInfo stores an affection value and four boolean flags.
 * selectMans is excluded from serialization.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 유저 남자정보가 담겨있습니다
/// </summary>
[System.Serializable ]
public class UserInfomation_ManInfo
{
    [System.NonSerialized]
	public ManInfo selectMans;//선택이 된 남자.1명 저장소
	
	public ENUM_GROUP.TargetsName targetName = ENUM_GROUP.TargetsName.None;
	public List<ENUM_GROUP.TargetsName> targetlist = new List<ENUM_GROUP.TargetsName>();
    public IDictionary<ENUM_GROUP.TargetsName, ManInfo> mansList = new Dictionary<ENUM_GROUP.TargetsName , ManInfo>(4);
	
	public struct ManInfo
	{
        //호감도.
		public float Lovely;
		public ENUM_GROUP.TargetsName Name;
		public bool isHE;//굿이에요..
		public bool isNE;//보통..
		public bool isFE;//잘어울려..
		public bool isTE;//오늘도멋져요..
		/// <summary>
		/// The argument order differs from the field order: normal, fine, happy and true set isNE,
		/// isFE, isHE and isTE, and all four default to false.
		/// </summary>
		public ManInfo(float _lovelyvalue , ENUM_GROUP.TargetsName enumname, bool _normal = false, bool _fine = false,bool _happy = false , bool _true = false)
		{
            Name = enumname;
            Lovely = _lovelyvalue;

            isNE=_normal;
			isFE=_fine; 
			isHE=_happy;
			isTE=_true;
		}
		
		public override string ToString()
		{
			return string.Format("Name : {0} , LovelyValue:{1}" ,Name , Lovely );
		}
	}
}
