namespace ENUM_GROUP
{
    /// <summary>
    /// Named common texts for get_CommonText(COMMON_TEXT). Their text ids are not in src, so no
    /// numbers are given here; the numeric value is not a text id.
    /// </summary>
    public enum COMMON_TEXT
    {
        ERROR,
        ERROR23
    }
}
