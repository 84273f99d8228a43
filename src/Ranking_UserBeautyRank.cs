/*
 * A serializable entry for one user in the beauty ranking; ToString formats rank, nickname and
 * beautypoint into one labelled line.
 */
using System;

using UnityEngine;


//* 외모랭킹 데이터 (2016-07-04) */
[Serializable]
public struct Ranking_UserBeautyRank
{
	//랭킹	
	public string uid;
	public int rank;
	public string nickname;
	public string beautypoint;
	
	public override string ToString()
	{
		return string.Format("랭킹:{0} , 닉네임:{1} , 예뻐요수치:{2}", rank, nickname, beautypoint);
	}
}
