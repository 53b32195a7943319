/*
 * Base for a single effect line: it toggles a renderer child object and sets the text, its font
 * size and its alignment. Subclasses override RefreshView.
 */
using ZalroTia.HereBeDragons.View.Combat;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.EntityView {
    public class UI_BaseEffect : MonoBehaviour {
        [SerializeField] private GameObject _renderer;
        [SerializeField] protected TextMeshProUGUI _description;

        /// <summary>
        /// Toggles the _renderer child, not this component's own GameObject, so this script stays
        /// active.
        /// </summary>
        public void Show() {
            _renderer.SetActive(true);
        }

        public void Hide() {
            _renderer.SetActive(false);
        }

        protected void SetDescription(string description, bool isTheOnlyOneInContainer) {
            _description.text = description;
            // A lone entry is centred; an entry sharing its container with a condition widget is
            // left-aligned.
            _description.alignment = isTheOnlyOneInContainer ? TextAlignmentOptions.Center : TextAlignmentOptions.Left;
        }

        public void SetFontSize(float fontSize) {
            _description.fontSize = fontSize;
        }

        public virtual void RefreshView(EffectViewData effectViewData) { }
    }
}
