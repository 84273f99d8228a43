namespace ENUM_GROUP
{
    /// <summary>
    /// What the charge screen sells (Charge_Manager.chargeMode); only CASH is used.
    /// </summary>
    public enum CHARGE_MODE
    {
        CASH
    }
}
