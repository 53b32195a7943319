// Look of a character preset, parsed from the character preset table.
namespace ZalroTia.HereBeDragons.Data.Character
{
    public enum CharacterPresetType
    {
        Normal,
        Ghost
    }
}
