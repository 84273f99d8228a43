// Stand-in for GLink, the Naver Cafe community SDK. Opens nothing: there is no shared instance
// (sharedInstance() is null), so the game takes its own fallback (Application.OpenURL).

public class GLink
{
    public static GLink sharedInstance()
    {
        return null;
    }

    /// <summary>Would show the cafe article; there is no cafe here, so nothing is opened.</summary>
    public void executeArticle(int articleId)
    {
    }
}
