namespace ENUM_GROUP
{
    /// <summary>
    /// How the account signs in (UserInfomation_BasicInfo.logintype).
    /// </summary>
    public enum Login_Type
    {
        NONE,
        Guest,
        Google
    }
}
