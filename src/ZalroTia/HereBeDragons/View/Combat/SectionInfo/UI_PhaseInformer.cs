/*
 * Animates the compass that announces each combat phase for the acting kind, then hands control
 * back through OnPhaseAnimationCompleted. A repeat of the same kind and phase is skipped.
 * Otherwise the compass either spins only its pointer (fast compass) or also moves to the screen
 * center, grows and fades in a backdrop. After the spin, a coroutine shows the kind icon and phase
 * name, waits, and for ExecuteAction and Salvo may show a no-moves message and finish right there.
 * Otherwise the compass returns to its start, shows kind-specific text and the phase order, and
 * EndAnimation signals completion once.
 */
using ZalroTia.App;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.System.Audio;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;
using static UnityEngine.Mathf;

namespace ZalroTia.HereBeDragons.View.Combat.SectionInfo {
    public class UI_PhaseInformer : MonoBehaviour {
        [Inject] private CombatFsm _combatFsm;
        [Inject] private HBDAudioManager _hbdAudioManager;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private HBDResourceManager _hbdResourceManager;
        [Inject] private UI_CombatManager _uiCombatManager;
        [Inject] private ApplicationParamsData _applicationParamsData;
        [Inject] private CampaignManager _campaignManager;

        [SerializeField] private GameObject _renderer;
        [SerializeField] private GameObject _content;

        [SerializeField] private float _promptAnimationTime = 0.5f;
        [SerializeField] private float _pointerAnimationTime = 0.3f;
        [SerializeField] private float _phaseNameDisplayTime = 1.0f;
        [SerializeField] private float _noMovementDisplayTime = 1.5f;

        /// <summary>
        /// Applied to waits, pointer tweens and message tweens when the fast compass is off; fast
        /// mode uses 1 instead.
        /// </summary>
        [SerializeField] private float _slowModeAnimationMultiplier = 1.5f;

        [SerializeField] private TextMeshProUGUI _mankindPhaseText;
        [SerializeField] private TextMeshProUGUI _monsterKindPhaseText;
        [SerializeField] private TextMeshProUGUI _noActionsMankindPhaseText;
        [SerializeField] private TextMeshProUGUI _noActionsMonsterKindPhaseText;
        [SerializeField] private GameObject _noActionsBgImage;

        //Kind
        [SerializeField] private UnityEngine.UI.Image _currentKindIcon;

        //Phase icons
        [SerializeField] private GameObject _monsterKindPhaseIconContainer;
        [SerializeField] private GameObject _mankindPhaseIconContainer;

        [SerializeField] private UnityEngine.UI.Image _monsterKindPhaseIcon;
        [SerializeField] private UnityEngine.UI.Image _mankindPhaseIcon;

        [SerializeField] private Transform _centerPosition;

        //Animation
        [SerializeField] private GameObject _compassRenderer;
        [SerializeField] private GameObject _pointer;
        [SerializeField] private UI_PhaseOrderInformer _uiPhaseOrderInformer;

        [SerializeField] private UnityEngine.UI.Image _backgroundBlend;

        /// <summary>
        /// Raised when a phase announcement ends, and at once when the same kind and phase are
        /// triggered again.
        /// </summary>
        public Action OnPhaseAnimationCompleted;

        /// <summary>
        /// Captured in Initialize from the content's position; ShowCompassInNormalUiPosition moves
        /// the compass back here.
        /// </summary>
        private Vector3 _startPosition;

        private LeanTweenType _promptAnimationType = LeanTweenType.easeInOutCirc;
        private float _promptAnimationScaleMultiplier = 2f;
        /// <summary>
        /// Scales the pointer spin, the waits and the icon-scale durations. Every trigger replaces
        /// it before any use: 1 in fast mode, _slowModeAnimationMultiplier otherwise.
        /// </summary>
        private float _pointerAnimationTimeMultiplier = 2f;

        /// <summary>
        /// Z angles the pointer turns to for each kind: mankind 90, monster kind 270, environment
        /// 180. Any other kind data uses the mankind angle.
        /// </summary>
        private float _pointerMankindAngle = 90.0f;
        private float _pointerMonsterKindAngle = 270.0f;
        private float _pointerEnvironmentKindAngle = 180.0f;
        /// <summary>
        /// Target Z for the compass ping-pong spin; the completion of that spin is the callback
        /// that moves the flow on.
        /// </summary>
        private float _compassAnimatioRotation = 0.0f;

        private KindID _kindId = KindID.None;

        private CombatPhaseType _currentCombatPhaseType;

        /// <summary>
        /// True when no announcement is running. It is cleared on trigger and set again only by
        /// EndAnimation, which uses it to fire completion once.
        /// </summary>
        private bool _isCompassFullViewAnimationCompleted = true;

        public bool IsDuringAnimation => !_isCompassFullViewAnimationCompleted;

        /// <summary>
        /// Fast mode needs both the application setting and a campaign that allows auto options.
        /// </summary>
        private bool IsFastCompass => _applicationParamsData.IsFastCompass && _campaignManager.AreAutoOptionsAllowed;

        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Only deactivates the renderer object; no announcement state is reset.
        /// </summary>
        public void Hide()
        {
            _renderer.SetActive(false);
        }

        /// <summary>
        /// Runs from Start. It hides the no-action message parts and both icon containers, shows
        /// the begin-combat text and records the resting position of the content.
        /// </summary>
        private void Initialize()
        {
            _noActionsMankindPhaseText.gameObject.SetActive(false);
            _noActionsMonsterKindPhaseText.gameObject.SetActive(false);
            _noActionsBgImage.SetActive(false);

            _startPosition = _content.transform.position;
            _mankindPhaseText.text = _hbdLocaleManager.GetString("STR_BeginCombatPhase");
            _monsterKindPhaseText.text = string.Empty;

            _mankindPhaseIconContainer.SetActive(false);
            _monsterKindPhaseIconContainer.SetActive(false);

            _uiPhaseOrderInformer.Initialize();
            
        }

        /// <summary>
        /// A repeat of the current kind and phase completes at once without animating. Otherwise
        /// the kind and phase are stored before the animation starts, because the pointer, layout
        /// and text steps all read _kindId and _currentCombatPhaseType.
        /// </summary>
        public void TriggerCombatSectionInfo(KindID kindId, CombatPhaseType combatPhaseType)
        {
            if (_currentCombatPhaseType == combatPhaseType && _kindId == kindId)
            {
                OnPhaseAnimationCompleted?.Invoke();
                return;
            }

            _isCompassFullViewAnimationCompleted = false;
            _uiCombatManager.HideKindCombatManager();
            _currentCombatPhaseType = combatPhaseType;
            _kindId = kindId;
            _hbdAudioManager.PlaySound(SoundAssetID.SectionChange);
            _noActionsMankindPhaseText.gameObject.SetActive(false);
            _noActionsMonsterKindPhaseText.gameObject.SetActive(false);
            _noActionsBgImage.SetActive(false);

            // Fast mode skips moving the compass to the center and spins only the pointer, at
            // unscaled speed. Both branches continue in OnInfoOnScreenCenter once the compass spin
            // completes.
            if (IsFastCompass)
            {
                _pointerAnimationTimeMultiplier = 1.0f;
                AnimatePointer(OnInfoOnScreenCenter);
            }
            else
            {
                _pointerAnimationTimeMultiplier = _slowModeAnimationMultiplier;
                ShowCompassOnCenter(OnInfoOnScreenCenter);
            }
        }

        /// <summary>
        /// Generic text is shown while the compass is centered, and kind-specific text once it is
        /// back. Any kind that is not MankindData, environment included, writes to the monster-kind
        /// icon and text.
        /// </summary>
        private void SetPhaseLayout(bool isGenericText)
        {
            var kindData = _combatFsm.CombatData.KindDataForID(_kindId);

            string phaseText = GetPhaseTextName(kindData, _currentCombatPhaseType, isGenericText);

            Sprite icon = _hbdResourceManager.GetPhaseIcon(_currentCombatPhaseType);

            if (kindData is MankindData)
            {
                _mankindPhaseIcon.sprite = icon;
                _mankindPhaseText.text = phaseText;
            }
            else
            {
                _monsterKindPhaseIcon.sprite = icon;
                _monsterKindPhaseText.text = phaseText;
            }
        }

        /// <summary>
        /// Coroutine started once the compass spin completes. Example in slow mode with default
        /// fields: the phase name stays for 1.0 × 1.5 = 1.5 s, and a no-moves message for a further
        /// 1.5 × 1.5 = 2.25 s.
        /// </summary>
        private IEnumerator AnimationsWhenCompassOnCenter()
        {
            SetKindLayout();
            SetPhaseLayout(true);

            yield return new WaitForSeconds(_phaseNameDisplayTime * _pointerAnimationTimeMultiplier);

            // When the kind has nothing to execute, or no entity can start a Salvo, the message is
            // shown and the animation ends here. The return to the normal position and the phase
            // order update are then skipped, and the compass stays centered.
            if(_currentCombatPhaseType == CombatPhaseType.ExecuteAction)
            {
                bool isAnyActionToExecute = _combatFsm.CombatRules.IsAnyActionToExecute(_kindId, _combatFsm.CombatData);

                if (isAnyActionToExecute == false)
                {
                    DisplayNoMovesMessage("STR_NoAction");
                    yield return new WaitForSeconds(_noMovementDisplayTime * _pointerAnimationTimeMultiplier);
                    EndAnimation();
                    yield break;
                }
            }
            //Check if Salvo phase ends when the current kind has no units which can start a Salvo
            else if(_currentCombatPhaseType == CombatPhaseType.Salvo)
            {
                string combatEntitySalvo = string.Empty;
                SalvoStateType salvoStateType;
                // An empty id means no entity can start a Salvo; salvoStateType then chooses
                // between the skip, no-damage and no-target messages.
                combatEntitySalvo = _combatFsm.CombatRules.GetCurrentSalvoEntityId(_combatFsm.CombatData.KindDataForID(_kindId), combatEntitySalvo, out salvoStateType, _combatFsm.CombatData);

                //NoSalvo, continue with next item
                if (combatEntitySalvo == string.Empty)
                {
                    string messageId = string.Empty;
                    if (salvoStateType == SalvoStateType.SalvoSkip)
                    {
                        messageId = "STR_NoSalvoSkip";
                    }
                    else if (salvoStateType == SalvoStateType.SalvoNoDamages)
                    {
                        messageId = "STR_NoSalvoNoDamages";
                    }
                    else if (salvoStateType == SalvoStateType.SalvoNoTargets)
                    {
                        messageId = "STR_NoSalvoNoTargets";
                    }

                    DisplayNoMovesMessage(messageId);

                    yield return new WaitForSeconds(_noMovementDisplayTime * _pointerAnimationTimeMultiplier);
                    EndAnimation();
                    yield break;
                }
            }

            // Fast mode never moved the compass, so it goes straight to the final layout.
            if (IsFastCompass)
            {
                OnInfoInNormalUiPosition();
            }
            else
            {
                ShowCompassInNormalUiPosition(OnInfoInNormalUiPosition);
            }
        }

        /// <summary>
        /// The flag guard makes completion fire at most once per triggered announcement.
        /// </summary>
        private void EndAnimation()
        {
            if (_isCompassFullViewAnimationCompleted)
            {
                return;
            }

            _isCompassFullViewAnimationCompleted = true;

            OnPhaseAnimationCompleted?.Invoke();
        }

        /// <summary>
        /// Shows the backdrop and the message for the current side, growing the text from half
        /// scale to full over half the scaled pointer time. Monster and environment kinds use the
        /// monster-kind text.
        /// </summary>
        private void DisplayNoMovesMessage(string messageId)
        {
            var kindData = _combatFsm.CombatData.KindDataForID(_kindId);

            _noActionsBgImage.SetActive(true);

            if (kindData is MankindData)
            {
                _noActionsMankindPhaseText.text = _hbdLocaleManager.GetString(messageId);
                _noActionsMankindPhaseText.gameObject.SetActive(true);
                _noActionsMankindPhaseText.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                LeanTween.scale(_noActionsMankindPhaseText.gameObject, Vector3.one, _pointerAnimationTime * _pointerAnimationTimeMultiplier * 0.5f).setEase(_promptAnimationType);
            }
            else
            {
                _noActionsMonsterKindPhaseText.text = _hbdLocaleManager.GetString(messageId);
                _noActionsMonsterKindPhaseText.gameObject.SetActive(true);
                _noActionsMonsterKindPhaseText.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                LeanTween.scale(_noActionsMonsterKindPhaseText.gameObject, Vector3.one, _pointerAnimationTime * _pointerAnimationTimeMultiplier * 0.5f).setEase(_promptAnimationType);
            }
        }

        /// <summary>
        /// Used as the completion callback of the compass spin started in AnimatePointer.
        /// </summary>
        private void OnInfoOnScreenCenter()
        {
            StartCoroutine(AnimationsWhenCompassOnCenter());
        }

        /// <summary>
        /// Reverses ShowCompassOnCenter: the compass moves back to _startPosition and returns to
        /// unit scale, and the backdrop alpha fades from 1 to 0 in half the prompt time. Only the
        /// move tween carries the callback, and none of these durations use the slow-mode
        /// multiplier.
        /// </summary>
        private void ShowCompassInNormalUiPosition(Action onAnimationEnded)
        {
            LTDescr tween = LeanTween.move(_content, _startPosition, _promptAnimationTime).setEase(_promptAnimationType);

            if (onAnimationEnded != null)
            {
                tween.setOnComplete(onAnimationEnded);
            }

            LeanTween.scale(_content, Vector3.one, _promptAnimationTime).setEase(_promptAnimationType);
            LeanTween.value(_backgroundBlend.gameObject, 1.0f, 0.0f, _promptAnimationTime / 2.0f).setOnUpdate((float val) =>
            {
                _backgroundBlend.color = new Color(_backgroundBlend.color.r, _backgroundBlend.color.g, _backgroundBlend.color.b, val);
            });
        }

        /// <summary>
        /// The compass ping-pong spin carries the callback, so the end of that spin, not of the
        /// pointer turn, drives the flow. Mankind and environment turn the pointer with direction
        /// -1, and monster kind with direction 1.
        /// </summary>
        private void AnimatePointer(Action onAnimationEnded)
        {
            LTDescr tween = LeanTween.rotateZ(_compassRenderer, _compassAnimatioRotation, _pointerAnimationTime * _pointerAnimationTimeMultiplier).setEase(_promptAnimationType).setLoopPingPong(1);

            if (onAnimationEnded != null)
            {
                tween.setOnComplete(onAnimationEnded);
            }

            var kindData = _combatFsm.CombatData.KindDataForID(_kindId);

            float pointerKindAngle = _pointerMankindAngle;
            int direction = -1;
            if (kindData is MonsterKindData)
            {
                pointerKindAngle = _pointerMonsterKindAngle;
                direction = 1;
            }
            else if (kindData is EnvironmentKindData)
            {
                pointerKindAngle = _pointerEnvironmentKindAngle;
            }

            // If the pointer already points at the kind, it makes a full 360° turn instead, so
            // there is still visible motion.
            if(Approximately(_pointer.transform.eulerAngles.z, pointerKindAngle))
            {
                LeanTween.rotateAround(_pointer, Vector3.back, 360.0f, _pointerAnimationTime * _pointerAnimationTimeMultiplier).setEase(_promptAnimationType).setDirection(direction);
            }
            else
            {
                LeanTween.rotateZ(_pointer, pointerKindAngle, _pointerAnimationTime * _pointerAnimationTimeMultiplier).setEase(_promptAnimationType).setDirection(direction);
            }
        }

        /// <summary>
        /// Moves the content to the center and scales it to twice its size over the prompt time,
        /// then starts the pointer spin. The backdrop fades in over a quarter of the prompt time
        /// after a 0.3 s delay.
        /// </summary>
        private void ShowCompassOnCenter(Action onAnimationEnded)
        {
            LeanTween.move(_content, _centerPosition, _promptAnimationTime).setEase(_promptAnimationType);
            LeanTween.scale(_content, new Vector3(_promptAnimationScaleMultiplier, _promptAnimationScaleMultiplier, _promptAnimationScaleMultiplier), _promptAnimationTime).setEase(_promptAnimationType);

            AnimatePointer(onAnimationEnded);

            LeanTween.value(_backgroundBlend.gameObject, 0.0f, 1.0f, _promptAnimationTime / 4.0f).setDelay(0.3f).setOnUpdate((float val) =>
            {
                _backgroundBlend.color = new Color(_backgroundBlend.color.r, _backgroundBlend.color.g, _backgroundBlend.color.b, val);
            });
        }

        /// <summary>
        /// Final step of a normal announcement: kind-specific phase text, then the phase order on
        /// the compass, then completion.
        /// </summary>
        private void OnInfoInNormalUiPosition()
        {
            SetPhaseLayout(false);

            _uiPhaseOrderInformer.SetPhaseNamesOnCompass(_currentCombatPhaseType);
            EndAnimation();
        }

        /// <summary>
        /// Maps the phase to a locale key; Upkeep shares the action phase key. The side suffix is
        /// added in fast mode or for non-generic text, and any non-mankind kind gets _monsterKind.
        /// Example: Salvo for mankind in slow mode gives STR_SalvoPhase as generic text and
        /// STR_SalvoPhase_mankind as non-generic text.
        /// </summary>
        private string GetPhaseTextName(KindData kindData, CombatPhaseType combatPhaseType, bool isGeneric)
        {
            string result = string.Empty;

            switch (combatPhaseType)
            {
                case CombatPhaseType.RollingDice:
                    result = "STR_RollingDicePhase";
                    break;
                case CombatPhaseType.AssignDice:
                    result = "STR_AssignDicePhase";
                    break;
                case CombatPhaseType.Salvo:
                    result = "STR_SalvoPhase";
                    break;
                case CombatPhaseType.Upkeep:
                case CombatPhaseType.ExecuteAction:
                    result = "STR_ActionPhase";
                    break;
                case CombatPhaseType.ApplySkillEffects:
                    result = "STR_ApplySkillEffectsPhase";
                    break;

            }

            if (IsFastCompass || isGeneric == false)
            {
                result += kindData is MankindData ? "_mankind" : "_monsterKind";
            }

            return _hbdLocaleManager.GetString(result);
        }

        /// <summary>
        /// Shows the chosen side. It sets the kind icon, makes the other side's text transparent
        /// white, gives this side's text the font color and swaps which icon container is active.
        /// The active container pops from 0.5 to 1.3 scale while keeping the sign of its x scale,
        /// so a mirrored container stays mirrored. With slow-mode defaults the pop takes 0.3 × 1.5
        /// / 1.5 = 0.3 s.
        /// </summary>
        private void SetKindTypeLayout(HBDSpriteID kindIcon, GameObject animatedPhaseIconContainer, GameObject hiddenPhaseIconContainer, TextMeshProUGUI shownPhaseText, TextMeshProUGUI hiddenPhaseText)
        {
            Color fontFullAlpha = _hbdResourceManager.GetColor(HBDColorID.Font);
            Color fontZeroAlpha = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            _currentKindIcon.sprite = _hbdResourceManager.UISprite(kindIcon);
            hiddenPhaseText.color = fontZeroAlpha;
            shownPhaseText.color = fontFullAlpha;
            hiddenPhaseIconContainer.SetActive(false);
            animatedPhaseIconContainer.SetActive(true);

            float phaseIconScaleSign = Sign(animatedPhaseIconContainer.transform.localScale.x);
            animatedPhaseIconContainer.transform.localScale = new Vector3(0.5f * phaseIconScaleSign, 0.5f, 0.5f);
            LeanTween.scale(animatedPhaseIconContainer, new Vector3(1.3f * phaseIconScaleSign, 1.3f, 1.3f), _pointerAnimationTime * _pointerAnimationTimeMultiplier / 1.5f).setEase(_promptAnimationType);
        }

        /// <summary>
        /// Environment kinds reuse the monster-kind side. Their icon is the first match in the
        /// order mermaid nest, Neptune, acid sea subtype, fog at sea, volcano, and HBDSpriteID.None
        /// if nothing matches.
        /// </summary>
        private void SetKindLayout()
        {
            var kindData = _combatFsm.CombatData.KindDataForID(_kindId);

            if (kindData is MankindData)
            {
                SetKindTypeLayout(HBDSpriteID.MankindIcon, _mankindPhaseIconContainer, _monsterKindPhaseIconContainer, _mankindPhaseText, _monsterKindPhaseText);
            }
            else if (kindData is MonsterKindData)
            {
                SetKindTypeLayout(HBDSpriteID.MonsterKindIcon, _monsterKindPhaseIconContainer, _mankindPhaseIconContainer, _monsterKindPhaseText, _mankindPhaseText);
            }
            else if (kindData is EnvironmentKindData)
            {
                HBDSpriteID iconId = HBDSpriteID.None;

                if (kindData.CombatEntities.Exists(x => x.Type == CombatEntityType.MermaidNest))
                {
                    iconId = HBDSpriteID.MermaidNestIcon;
                }
                else if (kindData.CombatEntities.Exists(x => x.Type == CombatEntityType.Neptune))
                {
                    iconId = HBDSpriteID.NeptuneIcon;
                }
                else if (kindData.SubType == KindSubType.AcidSea)
                {
                    iconId = HBDSpriteID.AcidSeaIcon;
                }
                else if (kindData.CombatEntities.Exists(x => x.Type == CombatEntityType.FogAtSea))
                {
                    iconId = HBDSpriteID.FogAtSea;
                }
                else if (kindData.CombatEntities.Exists(x => x.Type == CombatEntityType.Vulcano))
                {
                    iconId = HBDSpriteID.Volcano;
                }

                SetKindTypeLayout(iconId, _monsterKindPhaseIconContainer, _mankindPhaseIconContainer, _monsterKindPhaseText, _mankindPhaseText);
            }
        }
    }
}
