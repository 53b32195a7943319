// Popup of the combat's scenario flow telling the player about a command-point ability: its icon, name
// and cost, marked when the ability has just been gained; its button closes it.
using System;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Tutorial
{
    /// <summary>
    /// Open fills the popup from one CommandPointsAbilityData and stores the closing callback. The
    /// icon comes through GetIconID, the name through the locale manager, the cost as plain digits,
    /// and the new-ability mark from the flag. Start wires the close button and hides the renderer
    /// only if no Open has run yet. A click on close hides the popup and runs the stored callback
    /// once.
    /// </summary>
    public class UI_NewCpAbilityPopuop : MonoBehaviour
    {
        #region Fields

        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private HBDResourceManager _hbdResourceManager;

        public GameObject Renderer;
        public Image Icon;
        public TextMeshProUGUI NameLabel;
        public TextMeshProUGUI CostLabel;
        public GameObject NewAbilityMark;
        public GenericButton CloseButton;

        private Action _onClosed;
        /// <summary>
        /// Set by Open, so an Open that runs before Start is not undone when Start hides the
        /// renderer.
        /// </summary>
        private bool _isOpen;

        #endregion

        #region Methods

        public void Start()
        {
            CloseButton.SetButtonClickListener(OnCloseButtonClicked);
            if (!_isOpen)
            {
                Renderer.SetActive(false);
            }
        }

        public void Open(CommandPointsAbilityData commandPointsAbilityData, bool isAbilityNew, Action onClosed)
        {
            _isOpen = true;
            // A second Open before closing replaces the earlier callback, which then never runs.
            _onClosed = onClosed;
            Renderer.SetActive(true);
            Icon.sprite = _hbdResourceManager.GetCommandPointsIcon(GetIconID(commandPointsAbilityData.AbilityType));
            NameLabel.text = _hbdLocaleManager.GetString(commandPointsAbilityData.Name);
            CostLabel.text = commandPointsAbilityData.ActivateCost.ToString();
            NewAbilityMark.SetActive(isAbilityNew);
        }

        /// <summary>
        /// The callback is taken before closing, so it may open the next popup.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            Action onClosed = _onClosed;
            _onClosed = null;
            _isOpen = false;
            Renderer.SetActive(false);
            if (onClosed != null)
            {
                onClosed();
            }
        }

        /// <summary>
        /// Maps each ability type to its icon id: for example, ExecuteAction gives CP_Activate.
        /// </summary>
        private HBDSpriteID GetIconID(CommandPointsAbilityType commandPointsAbilityType)
        {
            switch (commandPointsAbilityType)
            {
                case CommandPointsAbilityType.Reroll:
                    return HBDSpriteID.CP_Reroll;
                case CommandPointsAbilityType.IncreaseDiceValue:
                    return HBDSpriteID.CP_Increase;
                case CommandPointsAbilityType.DecreaseDiceValue:
                    return HBDSpriteID.CP_Decrease;
                case CommandPointsAbilityType.ExecuteAction:
                    return HBDSpriteID.CP_Activate;
                // Any ability type not listed above gets the CP_HP icon.
                default:
                    return HBDSpriteID.CP_HP;
            }
        }

        #endregion
    }
}
