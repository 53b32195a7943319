/*
 * Shows a question popup that offers the speed-up options, only until they have been revealed
 * once; after that, calls just invoke onClose. Either answer writes all three options together,
 * saves, refreshes the game menu toggles, unpauses combat and then calls onClose.
 */
using ZalroTia.App;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Menu;
using System;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class ActivateSpeedUpOptions : MonoBehaviour
    {
        [Inject]
        private Popup _genericPopup;
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private HBDResourceManager _hbdResourcesManager;
        [Inject]
        private ApplicationParamsData _applicationParamsData;
        [Inject]
        private ApplicationDataSaver _applicationDataSaver;
        [Inject]
        private CombatFsm _combatFsm;

        [SerializeField]
        private GameMenuPopup _menuPopup;

        public void TriggerSpeedUpOptionsMessage(Action onClose)
        {
            // onClose may be null; when the options are already revealed, it is called at once.
            if (_applicationParamsData.AreSpeedUpOptionsRevealed)
            {
                if(onClose != null)
                {
                    onClose();
                }
                return;
            }
            // The flag is set before the popup opens, so a second call while the popup is still
            // showing goes straight to onClose.
            _applicationParamsData.AreSpeedUpOptionsRevealed = true;
            // The first callback turns all three options on and the second turns them off; after
            // that, both take the same steps.
            _genericPopup.Open(new PopupData(string.Empty, _hbdLocaleManager.GetString("STR_SpeedUpOptionsMessage"), PopupType.Question), delegate
            {
                _applicationParamsData.IsAutoCherub = true;
                _applicationParamsData.IsFastCompass = true;
                _applicationParamsData.AreActionsAutoActivate = true;
                _applicationDataSaver.SaveData();
                // Refreshes the menu toggles so they show the values just written.
                _menuPopup.UnlockSpeedUpOptions();
                _combatFsm.Unpause();
                if (onClose != null)
                {
                    onClose();
                }
            }, delegate
            { 
                _applicationParamsData.IsAutoCherub = false;
                _applicationParamsData.IsFastCompass = false;
                _applicationParamsData.AreActionsAutoActivate = false;
                _applicationDataSaver.SaveData();
                _menuPopup.UnlockSpeedUpOptions();
                _combatFsm.Unpause();
                if (onClose != null)
                {
                    onClose();
                }
            });
        }
    }
}
