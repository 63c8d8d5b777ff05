namespace DRAVEDEX.UI.PopupManagerSystem
{
    /// <summary>
    /// Look of a popup button; None leaves that button out.
    /// </summary>
    public enum ButtonThemes
    {
        None,
        Normal,
        Positive,
        Negative,
    }
}
