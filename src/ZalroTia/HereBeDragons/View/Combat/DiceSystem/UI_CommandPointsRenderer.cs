/*
 * Renders one command point option: the same icon on both the slot and the draggable target image,
 * and a localized name with its cost. SetExist toggles the whole object, whereas Enable toggles
 * only the Renderer child, so an option can stay listed while its interactive part is hidden.
 */
using ZalroTia.HereBeDragons.Locale;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CommandPointsRenderer : MonoBehaviour
    {
        #region Fields in Inspector
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private HBDResourceManager _hbdResourceManager;
        
        public TextMeshProUGUI NameLabel;
        public GameObject Renderer;
        public Image SlotImage;
        public Image TargetImage;

        #endregion
        
        #region Methods

        public void Initalize(HBDSpriteID iconName)
        {
            Sprite sprite = _hbdResourceManager.GetCommandPointsIcon(iconName);
            SlotImage.sprite = sprite;
            TargetImage.sprite = sprite;
        }
        public void RefreshView(string labelNameID, int commandPointsCost)
        {
            // The label is the localized name followed by the cost in parentheses; a cost of 2
            // gives "<name> (2)".
            NameLabel.text = _hbdLocaleManager.GetString(labelNameID) + " (" + commandPointsCost + ")";
        }
        public void SetExist(bool isExist)
        {
            gameObject.SetActive(isExist);
        }
        public void Enable(bool isEnable)
        {
            Renderer.SetActive(isEnable);
        }

        #endregion
    }
}
