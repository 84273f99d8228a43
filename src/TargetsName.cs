namespace ENUM_GROUP
{
    /// <summary>
    /// The selectable men. The numbers are sent to the server ("target|" + (int)name) and the
    /// code loops over the first four (random pick) and the first six (voice folders), so the
    /// order is fixed. The names build asset names through ToString()/ToLower(). None is last.
    /// </summary>
    public enum TargetsName
    {
        Jang,
        Phil,
        Im,
        Ban,
        Han,
        Kang,
        None
    }
}
