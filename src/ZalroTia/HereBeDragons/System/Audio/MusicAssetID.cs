/*
 * Two music tracks; MenuTheme is 0 and GameTheme follows as 1.
 */
namespace ZalroTia.HereBeDragons.System.Audio
{
    public enum MusicAssetID
    {
        //MainMenu
        MenuTheme = 0,

        //Scenario1
        GameTheme
    }
}
