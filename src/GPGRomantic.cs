/// <summary>
/// String constants for achievement ids, inlined wherever they are referenced.
/// </summary>
public static class GPGRomantic
{
    public const string achievement____ = "YOUR_ACHIEVEMENT_ID_4";
    public const string achievement__4__ = "YOUR_ACHIEVEMENT_ID_5";
    public const string achievement___ = "YOUR_ACHIEVEMENT_ID_3";
}
