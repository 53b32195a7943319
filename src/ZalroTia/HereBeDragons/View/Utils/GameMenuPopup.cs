/*
 * Pause menu shown during combat. Opening it labels the quit and restart buttons, may reveal the
 * speed-up options in later campaigns, and fills three toggles from the stored options, enabling
 * them only when the campaign allows auto options. Cancelling copies each changed toggle into the
 * params and saves once; a fast compass change made during a phase animation waits until that
 * animation ends. Restart and quit ask for confirmation, then write all toggles unconditionally
 * and save before handing control to the combat controller.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.CommandPoints;
using ZalroTia.HereBeDragons.Logic.Player.Human;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat.SectionInfo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using ZalroTia.App;
using ZalroTia.HereBeDragons.Logic.Menu;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class GameMenuPopup : BasePopup
    {
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private Popup _genericPopup;
        [Inject]
        private CombatController _combatController;
        [Inject]
        private HBDResourceManager _hbdResourcesManager;
        [Inject]
        private ApplicationParamsData _applicationParamsData;
        [Inject]
        private ApplicationDataSaver _applicationDataSaver;
        [Inject]
        private CombatFsm _combatFsm;
        [Inject]
        private CampaignManager _campaignManager;
        [Inject]
        private UI_PhaseInformer _uiPhaseInformer;

        [SerializeField]
        protected TextMeshProUGUI _title;
        [SerializeField]
        protected TextMeshProUGUI _speedUpOptionsNotAllowedText;
        /// <summary>
        /// Scene key that the resource manager turns into a scene name when quitting.
        /// </summary>
        [SerializeField]
        private SceneName _quitScene;
        [SerializeField]
        TextButton _quitButton;
        [SerializeField]
        TextButton _restartButton;
        [SerializeField]
        private ToggleContainer _autoCherubContainer;
        [SerializeField]
        private ToggleContainer _fastCompassContainer;
        [SerializeField]
        private ToggleContainer _autoActivateActionContainer;
        [SerializeField]
        private GameObject _autoOptionsContainer;

        protected override void Initialize()
        {
            base.Initialize();

            _quitButton.SetText(_hbdLocaleManager.GetString("STR_Quit"));
            _restartButton.SetText(_hbdLocaleManager.GetString("STR_Restart"));
            _quitButton.SetButtonClickListener(OpenQuitSceneConfirmationPopup);
            _restartButton.SetButtonClickListener(OpenRestartSceneConfirmationPopup);
            _title.text = "~ " + _hbdLocaleManager.GetString("STR_GamePaused") + " ~";

            // When the options are still hidden and the campaign allows them, campaigns 3 and
            // above reveal them here without the prompt, while campaigns 1 and 2 leave the flag
            // unchanged. The flag is not saved at this point.
            if (!_applicationParamsData.AreSpeedUpOptionsRevealed && _campaignManager.AreAutoOptionsAllowed)
            {
                int currentCampaignNumber = _campaignManager.GetCurrentCampaignNumber();
                if (currentCampaignNumber > 2)
                {
                    _applicationParamsData.AreSpeedUpOptionsRevealed = true;
                }
            }
            // Runs whatever the reveal outcome, so the toggles show the stored values each time
            // the menu initializes.
            UnlockSpeedUpOptions();
        }

        /// <summary>
        /// Also called by the speed-up prompt after it writes new values. Labels and toggle states
        /// are set in every case; AreAutoOptionsAllowed only decides whether the toggles take input
        /// and whether the not-allowed notice shows.
        /// </summary>
        public void UnlockSpeedUpOptions()
        {
            _autoCherubContainer.SetLabelText(_hbdLocaleManager.GetString("STR_AutoCherubOption"));
            _autoCherubContainer.InitializeToggle(_applicationParamsData.IsAutoCherub);
            _fastCompassContainer.SetLabelText(_hbdLocaleManager.GetString("STR_FastCompassOption"));
            _fastCompassContainer.InitializeToggle(_applicationParamsData.IsFastCompass);
            _autoActivateActionContainer.SetLabelText(_hbdLocaleManager.GetString("STR_AutoActivateActionOption"));
            _autoActivateActionContainer.InitializeToggle(_applicationParamsData.AreActionsAutoActivate);

            if (_campaignManager.AreAutoOptionsAllowed)
            {
                _speedUpOptionsNotAllowedText.gameObject.SetActive(false);
                _autoCherubContainer.ChangeInteractionVisibility(true);
                _fastCompassContainer.ChangeInteractionVisibility(true);
                _autoActivateActionContainer.ChangeInteractionVisibility(true);
            }
            else
            {
                _speedUpOptionsNotAllowedText.text = _hbdLocaleManager.GetString("STR_SpeedUpOptionsNotAllowed");
                _speedUpOptionsNotAllowedText.gameObject.SetActive(true);
                _autoCherubContainer.ChangeInteractionVisibility(false);
                _fastCompassContainer.ChangeInteractionVisibility(false);
                _autoActivateActionContainer.ChangeInteractionVisibility(false);
            }
        }

        protected override void Cancel()
        {
            // Changes are applied before the base cancel runs.
            Resume();
            base.Cancel();
        }

        private void Resume()
        {
            // The |= operator does not short-circuit, so all three apply methods run: a compass
            // result of false and a cherub result of true still end in a single save.
            bool isSomethingToSave = ApplyFastCompass();
            isSomethingToSave |= ApplyAutoCherub();
            isSomethingToSave |= ApplyAutoActions();

            if (isSomethingToSave)
            {
                _applicationDataSaver.SaveData();
            }
        }

        private bool ApplyAutoActions()
        {
            if (!_campaignManager.AreAutoOptionsAllowed)
            {
                return false;
            }

            // Only a toggle that differs from the stored value counts as a change, so closing the
            // menu without edits saves nothing.
            if (_autoActivateActionContainer.IsOn != _applicationParamsData.AreActionsAutoActivate)
            {
                _applicationParamsData.AreActionsAutoActivate = _autoActivateActionContainer.IsOn;
                return true;
            }
            return false;
        }

        private bool ApplyFastCompass()
        {
            if (!_campaignManager.AreAutoOptionsAllowed)
            {
                return false;
            }

            if (_fastCompassContainer.IsOn != _applicationParamsData.IsFastCompass)
            {
                // During a phase animation the change waits for the animation to end. Removing the
                // handler before adding it keeps a single subscription even if the menu closes
                // several times during one animation. The method then returns false, because the
                // deferred handler saves on its own.
                if (_uiPhaseInformer.IsDuringAnimation)
                {
                    _uiPhaseInformer.OnPhaseAnimationCompleted -= OnPhaseAnimationCompleted;
                    _uiPhaseInformer.OnPhaseAnimationCompleted += OnPhaseAnimationCompleted;
                }
                else
                {
                    _applicationParamsData.IsFastCompass = _fastCompassContainer.IsOn;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the toggle when the animation ends, not when the menu closed, and unsubscribes so
        /// it runs once.
        /// </summary>
        private void OnPhaseAnimationCompleted()
        {
            _uiPhaseInformer.OnPhaseAnimationCompleted -= OnPhaseAnimationCompleted;
            _applicationParamsData.IsFastCompass = _fastCompassContainer.IsOn;
            _applicationDataSaver.SaveData();
        }

        /// <summary>
        /// Unlike the apply methods, this writes all three toggles without checking
        /// AreAutoOptionsAllowed or the phase animation, and it always saves.
        /// </summary>
        private void ApplyOptions()
        {
            _applicationParamsData.IsAutoCherub = _autoCherubContainer.IsOn;
            _applicationParamsData.IsFastCompass = _fastCompassContainer.IsOn;
            _applicationParamsData.AreActionsAutoActivate = _autoActivateActionContainer.IsOn;

            _applicationDataSaver.SaveData();
        }

        private bool ApplyAutoCherub()
        {
            if (!_campaignManager.AreAutoOptionsAllowed)
            {
                return false;
            }

            if (_autoCherubContainer.IsOn != _applicationParamsData.IsAutoCherub)
            {
                _applicationParamsData.IsAutoCherub = _autoCherubContainer.IsOn;

                // When the human player is rolling or rerolling dice, its handlers are
                // deactivated, set for CurrentRequest, reactivated and sent the request again, so
                // the new setting affects the roll already in progress.
                if (_combatFsm.CurrentPlayer is HumanPlayer)
                {
                    if (_combatFsm.CurrentState is RollingDiceCombatState || _combatFsm.CurrentState is RerollDiceByCommandPointsCombatState)
                    { 
                        _combatFsm.CurrentPlayer.DeactivateHandlers();
                        _combatFsm.CurrentPlayer.SetHandlers(_combatFsm.CurrentRequest);
                        _combatFsm.CurrentPlayer.ActivateHandlers();
                        _combatFsm.CurrentPlayer.SendRequestToHandlers();
                    }
                }
                // Returns true whether or not the handlers were rebuilt, because the option itself
                // changed.
                return true;
            }
            return false;
        }

        private void OpenRestartSceneConfirmationPopup()
        {
            // Only a confirm callback is passed; on confirm, the toggles are saved before combat
            // restarts.
            _genericPopup.Open(new PopupData(string.Empty, _hbdLocaleManager.GetString("STR_RestartGameConfirmation"), PopupType.Question), delegate
            {
                ApplyOptions();
                _combatController.Restart();
            });
        }

        private void OpenQuitSceneConfirmationPopup()
        {
            _genericPopup.Open(new PopupData(string.Empty, _hbdLocaleManager.GetString("STR_QuitToGameScene"), PopupType.Question), delegate
            {
                ApplyOptions();
                // Combat is exited before the scene load starts.
                _combatController.ExitCombat();
                SceneManager.LoadScene(_hbdResourcesManager.GetSceneName(_quitScene));
            });
        }
    }
}
