/*
 * Holds a friend's data bundle (affection value, basic info, man info and part ids), plus a class
 * with empty Start and Update methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class FriendsInfo
{
	// 친구 호감도 
	public float friendllyvalue;
	
	// 개인정보. 
	public UserInfomation_BasicInfo basic;

	public  UserInfomation_ManInfo mans;

	public List<int> partsItems;

	/// <summary>
	/// friendllyvalue is not set here and stays 0 until it is assigned.
	/// </summary>
	public FriendsInfo(UserInfomation_BasicInfo _basic, UserInfomation_ManInfo _mans, List<int> parts)
	{
		basic = _basic;
		mans = _mans;
		partsItems =parts;
	}
}



public class Infomation_FriendList 
{
	
	void Start () 
	{

	}
	
	void Update () {
		
	}
}
