/// <summary>
/// Serializable ranking records: one user's rank and stat stored as strings with image bytes, and a
/// list of reward strings.
/// </summary>
[System.Serializable]
public struct Ranking_UserTotalStat
{
    public string uid;
    public string rank;
    public string nickname;
    public string statname;
    public string statvalue;
    public byte[] imagebytes;
}
[System.Serializable]
public struct Ranking_Rewards
{
    public string[] rewards;
}
