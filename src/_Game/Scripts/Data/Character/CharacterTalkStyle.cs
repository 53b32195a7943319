/*
 * Three talk styles, numbered 0 to 2; Normal is the default.
 */
namespace _Game.Scripts.Data.Character
{
    public enum CharacterTalkStyle
    {
        Normal,
        Sing,
        Fish
    }
}
