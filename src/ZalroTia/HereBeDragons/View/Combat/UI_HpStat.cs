/*
 * Shows a health bar whose fill and handle are coloured by the share of health left. The text
 * shows "current/max" while the pointer hovers and only the current value otherwise.
 */
using ZalroTia.HereBeDragons.Locale;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat {
    public class UI_HpStat : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        
        [Inject] private HBDResourceManager _hbdResourceManager;
        public Slider Slider;
        public Image SliderFill;
        public Image SliderHandle;
        public TextMeshProUGUI HealthText;

        /// <summary>
        /// Stored so the hover handlers can rebuild the text without another UpdateHealth call.
        /// </summary>
        private int _currentHealth;
        private int _maxHealth;

        public void UpdateHealth(int currentHealth, int maxHealth) {
            _currentHealth = currentHealth;
            _maxHealth = maxHealth;
            Color newColor = Color.white;
            // With maxHealth 30, the thresholds are 20 and 10: 25 gets the Max colour, 15 the Half
            // colour and 5 the Min colour. With maxHealth 0 and currentHealth 0, the first test
            // passes and the Max colour is used.
            if(currentHealth >= maxHealth * 2f/3f)
                newColor = _hbdResourceManager.GetColor(HBDColorID.Max);
            else if(currentHealth >= maxHealth/3f)
                newColor = _hbdResourceManager.GetColor(HBDColorID.Half);
            else 
                newColor = _hbdResourceManager.GetColor(HBDColorID.Min);
            
            SliderFill.color = newColor;
            SliderHandle.color = newColor;
            
            // Resets the text to the short form even if the pointer is over the bar.
            HealthText.text = currentHealth.ToString();
            Slider.maxValue = maxHealth;
            Slider.value = currentHealth;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            HealthText.text = _currentHealth + "/" + _maxHealth;
        }

        public void OnPointerExit(PointerEventData eventData) {
            HealthText.text = _currentHealth.ToString();
        }
    }
}
