/*
 * Displays one stat with an icon. SetValue stores a base value and shows it in the default colour.
 * SetFixedValue previews the base plus an increase in the max colour without changing what is
 * stored, and SetDefaultValue returns to the base. For example, base 4 with an increase of 2 shows
 * 6, then SetDefaultValue shows 4 again.
 */
using ZalroTia.HereBeDragons.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyStats : MonoBehaviour
    {    
        [Inject] private HBDResourceManager _hbdResourceManager = default;

        [SerializeField] private TMP_Text _valueText = default;

        [SerializeField] private Image _iconImage;

        [SerializeField] private Color _defaultColor = Color.white;

        private int _value = default;

        public void SetValue(int value)
        {
            _value = value;
            SetDefaultValue();
        }

        public void SetDefaultValue()
        {
            _valueText.text = _value.ToString();
            SetColor(_defaultColor);
        }

        private void SetColor(Color color)
        {
            _iconImage.color = color;
            _valueText.color = color;
        }
        
        public void SetFixedValue(int valueToIncrease)
        {
            _valueText.text = (_value + valueToIncrease).ToString();
            SetColor(_hbdResourceManager.GetColor(HBDColorID.Max));
        }
    }
}
