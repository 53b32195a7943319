// One colour of the character palettes (SkinColor, HairColor), kept as an HTML colour code.
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Character
{
    public class ColorCode
    {
        private string _htmlCode;

        public ColorCode(string newHtmlCode)
        {
            _htmlCode = newHtmlCode;
        }

        public Color GetColor()
        {
            ColorUtility.TryParseHtmlString(_htmlCode, out Color color);
            return color;
        }
    }
}
