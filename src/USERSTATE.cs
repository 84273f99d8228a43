namespace ENUM_GROUP
{
    /// <summary>
    /// The four stats, in the order of UserInfomation_BasicInfo.StatValue; MissionCheck_Model
    /// indexes its slots with (int)USERSTATE.
    /// </summary>
    public enum USERSTATE
    {
        Charm,
        Stately,
        Intelligence,
        Loveliness
    }
}
