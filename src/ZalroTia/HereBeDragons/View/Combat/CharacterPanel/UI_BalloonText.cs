// Speech balloon of the captain's panel: shows, extends and hides the captain's words.
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat.CharacterPanel
{
    /// <summary>
    /// Show and Hide only switch the Renderer object, and the Label is kept, so text set or
    /// appended while the balloon is hidden appears on the next Show.
    /// </summary>
    public class UI_BalloonText : MonoBehaviour
    {
        #region Fields in Inspector

        public GameObject Renderer;
        public TextMeshProUGUI Label;

        #endregion

        #region Methods

        public void Show()
        {
            Renderer.SetActive(true);
        }

        public void Hide()
        {
            Renderer.SetActive(false);
        }

        public void SetText(string text)
        {
            Label.text = text;
        }

        /// <summary>
        /// Adds straight after the current text with no separator, so callers supply their own
        /// spacing.
        /// </summary>
        public void AppendText(string text)
        {
            Label.text += text;
        }

        #endregion
    }
}
