namespace ENUM_GROUP
{
    /// <summary>
    /// The Unity scenes; GameManager.SwitchScene loads sName.ToString(), so the names are the
    /// scene names. TITLE comes first, so it is the default of GameManager.scene_name.
    /// </summary>
    public enum SCENE_NAME
    {
        TITLE,
        CATSLE,
        FIELD,
        PROMOTION
    }
}
