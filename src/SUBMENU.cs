namespace ENUM_GROUP
{
    /// <summary>
    /// The submenus and panels a scene can have open, kept on SavePoint.queuePanel. Only the names
    /// matter (GameManager.SubMenuPop switches on them); UNKNOW [sic] comes first so that it is the
    /// default value.
    /// </summary>
    public enum SUBMENU
    {
        UNKNOW,
        POPUP,
        CATSLE,
        STORYMODE,
        MYROOM,
        SHOP,
        DRAW,
        TARGETSELECT,
        COLLECTION,
        COLLECTION_ENDINGSCREEN,
        ALBUM,
        PROFILE,
        PRESENTBOX,
        NORMAL_ITEMUSE,
        VISITROOM,
        SNS,
        MEMO,
        MEMOREPLY,
        RANKING,
        TEXTREVIEW,
        CINEMA_HIDEOFF,
        CINEMA_EDITOR,
        MINIGAME_GUARD,
        MINIGAME_FLOWER,
        TUTORIAL,
        STYLECHECK_RESULT,
        MISSIONSTYLECHECK,
        MISSIONSTATCHECK,
        MISSIONCHECK_RESULT,
        ROUTESELECT_POPUP,
        ENDINGSELECT_NORMAL,
        ENDINGSELECT_HAPPY,
        OPTION,
        NAMESWAP,
        CREDIT,
        COUPON,
        NOTICE,
        POLIYING,
        ATTENDANCE,
        CHARGEMODE,
        FULLSCREEN_AD_POPUP,
        GuestLogin,
        GuestCreate,
        GuestPWChange
    }
}
