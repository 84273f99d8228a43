/*
 * Pairs a login platform with an account id. ToString puts both on one line; for example, Guest
 * with id "abc" gives " Platform: Guest , ID : abc".
 */
using UnityEngine;

/// <summary>
/// 유저정보 로그인 . 
/// </summary>
[System.Serializable ]
public struct UserInfomation_Login 
{
    public enum PLATFORM:int
    {
        Google=0,
        Guest,
        Test,
    }
    public PLATFORM Platform;
    public string Id;
    public UserInfomation_Login(PLATFORM _platform , string _id)
    {
        Platform = _platform;
        Id = _id;
    }
	public override string ToString()
	{
		return string.Format(" Platform: {0} , ID : {1}" , Platform , Id);
	}
}
