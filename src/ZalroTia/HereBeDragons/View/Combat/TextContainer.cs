// A text label that can be shown and hidden, such as the dice-slot previews of the skill tooltip.
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class TextContainer : MonoBehaviour
    {
        #region Fields in Inspector

        public TMP_Text Label;

        #endregion

        #region Methods

        public void SetText(string text)
        {
            Label.text = text;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
