// The hair colours a character can have; CharacterAppearanceData.HairColorCode indexes this list.
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Character
{
    public static class HairColor
    {
        public static readonly List<ColorCode> HairColorCodesList = new List<ColorCode>
        {
            new ColorCode("#1E1A18"),
            new ColorCode("#4A3222"),
            new ColorCode("#7B4A2A"),
            new ColorCode("#B5652B"),
            new ColorCode("#D8B46A"),
            new ColorCode("#9C9A96")
        };
    }
}
