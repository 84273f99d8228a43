/*
 * Plain data holders for board, memo and greeting entries. Only BBSInfo is marked serializable and
 * keeps a DateTime; the other three keep their date as a string.
 */
using System;

[Serializable]
public struct BBSInfo
{
    public string Nick;
    public string Msg;
    /// <summary>
    /// Unlike the string datetime fields below, this is a real DateTime.
    /// </summary>
    public DateTime datetime;
    public bool result;
}

public struct BBS_BeautyInfo
{
    public string uid;
    public string Nick;
    public string datetime;
    public string msg;
    public bool isread;
    public int cnt;
    public int index;
}

public struct BBS_MemoInfo
{
    public string uid;
    public string Nick;
    public string datetime;
    public string msg;
    public bool isread;
    public int index;
}

public struct BBS_HelloInfo
{
    public string uid;
    public string Nick;
    public string datetime;
    public string msg;
}
