// Floating number shown over a unit when a value changes: an icon with its outline and a coloured text
// that drifts away and then reports back.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_FloatingText : MonoBehaviour
    {
        #region Fields in Inspector

        public TextMeshProUGUI Label;
        public Image Icon;
        public Image Outline;

        #endregion

        #region Methods

        public void RefreshView(string text, Sprite icon, Sprite outline, Color textColor)
        {
            Label.text = text;
            Label.color = textColor;
            Icon.sprite = icon;
            Outline.sprite = outline;
        }

        /// <summary>
        /// Moves the text by the given distance; the completion callback gets this text's transform.
        /// </summary>
        public void Animate(float animationTime, Vector3 distance, Action<object> onComplete)
        {
            LeanTween.move(gameObject, transform.position + distance, animationTime).setOnComplete(onComplete, transform);
        }

        #endregion
    }
}
