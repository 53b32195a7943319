// A GenericButton with a text label.
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class TextButton : GenericButton
    {
        [SerializeField]
        private TMP_Text _label;

        public void SetText(string text)
        {
            _label.text = text;
        }
    }
}
