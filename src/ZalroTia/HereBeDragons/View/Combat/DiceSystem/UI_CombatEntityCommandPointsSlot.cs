/*
 * Command-point slot for a combat entity that sets its label to the localized STR_HealByCp text
 * after base initialization and hides itself on each refresh.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using Zenject;
using TMPro;
using UnityEngine;
using ZalroTia.HereBeDragons.Locale;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CombatEntityCommandPointsSlot : UI_CommandPointsSlot
    {
        #region Injects

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        #endregion Injects
        
        #region Properties

        [SerializeField]
        private TextMeshProUGUI _label;
        
        #endregion Properties
        
        protected override void Initialize()
        {
            base.Initialize();
            _label.text = _hbdLocaleManager.GetString("STR_HealByCp", true);
        }
        
        /// <summary>
        /// The entity data is not read; every call just hides the slot.
        /// </summary>
        public void RefreshView(CombatEntityData combatEntityData)
        {
            ChangeVisibility(false);
        }
    }
}
