// The skin colours a character can have; CharacterAppearanceData.SkinColorCode indexes this list.
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Character
{
    public static class SkinColor
    {
        public static readonly List<ColorCode> SkinColorCodesList = new List<ColorCode>
        {
            new ColorCode("#F6D7C3"),
            new ColorCode("#EBC09F"),
            new ColorCode("#D9A47F"),
            new ColorCode("#B57D57"),
            new ColorCode("#8A5A3B")
        };
    }
}
