/// <summary>
/// Animation ids starting at 40001; the next two members take 40002 and 40003.
/// </summary>
public enum ATTENDANCE
{
    ATTENDANCE__ANI_COMEON = 40001,
    ATTENDANCE__ANI_CHECKING,
    ATTENDANCE__ANI_CHECKED
}
