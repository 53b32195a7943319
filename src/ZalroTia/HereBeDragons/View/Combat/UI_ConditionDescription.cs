/*
 * Renders one condition as a colored label on a sprite background. OddEven conditions hide the
 * background and return before the text is set. Every other condition gets a sprite for its type,
 * a color from its fulfilment and type, and its description text.
 */
using ZalroTia.HereBeDragons.View.EntityView;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_ConditionDescription : MonoBehaviour
    {
        #region System
        #region Fields
        
        [Inject] private HBDResourceManager _hbdResourcesManager;
        [SerializeField] public TextMeshProUGUI _valueText;
        [SerializeField] private Image _backgroundImage;
        #endregion
        #endregion

        #region Methods
        public void RefreshView(ConditionViewData conditionViewData)
        {
            if (conditionViewData.ConditionValueType == ConditionValueType.OddEven)
            {
                // Returning here leaves _valueText showing whatever it showed before.
                _backgroundImage.gameObject.SetActive(false);
                return;
            }
            _backgroundImage.gameObject.SetActive(true);
            _backgroundImage.sprite = _hbdResourcesManager.GetConditionSprite(conditionViewData.ConditionType);
            
            SetBackgroundColor(conditionViewData.IsFulFilled, conditionViewData.ConditionType);
            SetDescription(conditionViewData.ConditionDescription);
        }

        private void SetDescription(string description)
        {
            _valueText.text = description;
        }

        private void SetBackgroundColor(bool isFulfilled, ConditionType conditionType)
        {
            // All fulfilled conditions share one color; an unfulfilled one uses the bonus color if
            // its type is Bonus and the font color otherwise.
            if (isFulfilled)
            {
                _backgroundImage.color = _hbdResourcesManager.GetColor(HBDColorID.ConditionFullfiled);
            }
            else
            {
                _backgroundImage.color = conditionType == ConditionType.Bonus ? _hbdResourcesManager.GetColor(HBDColorID.BonusColor) : _hbdResourcesManager.GetColor(HBDColorID.Font);
            }
        }
        #endregion
    }
}
