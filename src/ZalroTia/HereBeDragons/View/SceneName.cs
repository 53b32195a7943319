namespace ZalroTia.HereBeDragons.View
{
    /// <summary>
    /// The game's scenes; HBDResourceManager.GetSceneName gives each one's scene file name.
    /// </summary>
    public enum SceneName
    {
        MainMenu,
        Game,
        Combat
    }
}
