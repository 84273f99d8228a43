/// <summary>
/// Achievement id strings kept as compile-time constants, inlined wherever they are referenced.
/// </summary>
public static class Romantic
{
    public const string lancefine = "YOUR_ACHIEVEMENT_ID_1";
    public const string reyfine = "YOUR_ACHIEVEMENT_ID_2";
    public const string chessfine = "YOUR_ACHIEVEMENT_ID_3";
    public const string kailfine = "YOUR_ACHIEVEMENT_ID_4";
    /// <summary>
    /// Holds the same string as kailfine, so both names give one id.
    /// </summary>
    public const string kailopen = "YOUR_ACHIEVEMENT_ID_4";
    public const string alltrue = "YOUR_ACHIEVEMENT_ID_5";
}
