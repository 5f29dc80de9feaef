namespace App.Model.Sound
{
    /// <summary>
    /// Background music tracks; BgmExt gives each its file name.
    /// </summary>
    public enum Bgm
    {
        Top,
        Dungeon,
        Battle,
        Boss,
        LastBoss,
        GameOver,
        GameClear
    }
}
