namespace App.Model.Sound
{
    /// <summary>
    /// Sound effects; SEExtension gives each its file name.
    /// </summary>
    public enum SE
    {
        ButtonClick,
        DecideClick,
        AccentClilck,
        CancelClick,
        PanelSelect,
        Contact,
        Hatchet,
        Fire,
        Gravity,
        Bomb,
        Destroy,
        Swing
    }
}
