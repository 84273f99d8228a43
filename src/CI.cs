/// <summary>
/// Animation ids starting at 40001; the next two members become 40002 and 40003.
/// </summary>
public enum CI
{
    CI__ANI_CI = 40001,
    CI__ANI_CI_MID,
    CI__ANI_CI_BIG
}
