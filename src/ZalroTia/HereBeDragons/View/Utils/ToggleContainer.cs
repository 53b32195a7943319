/*
 * Wraps a Toggle with its label and a renderer object. Callers can set the state, text and
 * listener, grey the control out, and show or hide it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class ToggleContainer : MonoBehaviour
    {
        [Inject]
        private HBDResourceManager _hbdResourceManager;

        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        private TextMeshProUGUI _label;
        [SerializeField]
        private Toggle _toggle;

        public bool IsOn => _toggle.isOn;

        /// <summary>
        /// Takes the label color from the resource manager: the font color when interactive, the
        /// disabled-background color when not.
        /// </summary>
        public void ChangeInteractionVisibility(bool isInteractive)
        {
            if (isInteractive)
            {
                _toggle.interactable = true;
                _label.color = _hbdResourceManager.GetColor(HBDColorID.Font);
            }
            else
            {
                _toggle.interactable = false;
                Color color = _hbdResourceManager.GetColor(HBDColorID.ActionDisabledBackground);
                _label.color = color;
                _label.color = color;
            }
        }

        /// <summary>
        /// Adds rather than replaces, so earlier listeners stay and all of them run on every
        /// change.
        /// </summary>
        public void SetToggleListener(UnityAction<bool> callback)
        {
            _toggle.onValueChanged.AddListener(callback);
        }

        /// <summary>
        /// Setting isOn raises onValueChanged when the value changes, so listeners added beforehand
        /// also run.
        /// </summary>
        public void InitializeToggle(bool isOn)
        {
            _toggle.isOn = isOn;
        }

        public void SetLabelText(string text)
        {
            _label.text = text;
        }

        /// <summary>
        /// Shows the control by activating the serialized _renderer object; the toggle's state and
        /// listeners stay as they are.
        /// </summary>
        public void Show()
        {
            _renderer.SetActive(true);
        }

        public void Hide()
        {
            _renderer.SetActive(false);
        }
    }
}
