namespace ENUM_GROUP
{
    /// <summary>
    /// The button layouts of PopupManager.AddPopup.
    /// </summary>
    public enum POPUPTYPE
    {
        OK,
        OK_CANCEL,
        USE_CANCEL,
        LINK_CANCEL
    }
}
