/*
 * Shows the combat phase compass: the current phase on the top label and the next three phases, in
 * a fixed cycle of four, on the right, bottom and left labels. TriggerCombatSectionInfo runs a
 * chained sequence: the compass moves to CenterPosition and grows, the pointer spins and the
 * compass shakes, a coroutine highlights the new phase name, and the compass returns to its start
 * corner, where the titles are set and OnHideCompleted is raised. The player can also click the
 * compass to toggle between the same centre and corner views. _isCompassFullViewAnimationCompleted
 * blocks clicks while a toggle or the phase sequence is running.
 */
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Player;
using ZalroTia.HereBeDragons.System.Audio;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.SectionInfo
{
    public class UI_CombatPhaseInfoManager : MonoBehaviour
    {
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        [Inject]
        private HBDResourceManager _hbdResourceManager;
        [Inject]
        private ScenarioFlowHandler _scenarioFlowHandler;

        public Image BackgroundBlend;
        public Image PhaseTextTopBackground;
        public TextMeshProUGUI PhaseTextTop;
        public TextMeshProUGUI PhaseTextRight;
        public TextMeshProUGUI PhaseTextBottom;
        public TextMeshProUGUI PhaseTextLeft;
        public GameObject Pointer;
        public GameObject CompassRenderer;
        public Button[] CompassButtons;
        public GameObject TextContainer;

        public Transform CenterPosition;

        public float PromptAnimationTime = 0.5f;
        public LeanTweenType PromptAnimationType = LeanTweenType.easeInOutCirc;
        public float PromptAnimationScaleMultiplier = 2f;
        public Color ChosenPhraseColor;

        public Action OnHideCompleted;

        /// <summary>
        /// Gate for clicks. It is cleared when a toggle or a phase sequence starts, and set again
        /// when that run's final move tween completes.
        /// </summary>
        private bool _isCompassFullViewAnimationCompleted = true;
        /// <summary>
        /// Whether the last click left the compass in the centre view. Only OnCompassClicked flips
        /// it.
        /// </summary>
        private bool _isCompassFullViewVisible;

        /// <summary>
        /// World position captured in Start. ShowCompassInCorner moves the compass back to it.
        /// </summary>
        private Vector3 _startPosition;
        /// <summary>
        /// Cycle order used by SetTitles. Indices wrap modulo 4, so RollingDice follows
        /// ExecuteAction.
        /// </summary>
        private List<CombatPhaseType> _combatPhaseTypeOrder = new List<CombatPhaseType>()
        {
            CombatPhaseType.RollingDice,
            CombatPhaseType.AssignDice,
            CombatPhaseType.Salvo,
            CombatPhaseType.ExecuteAction,
        };

        private CombatPhaseType _combatPhaseType;

        /// <summary>
        /// Z angles in degrees: the pointer's angle in the corner view and in the centre view, and
        /// the tilt of the compass and the text container in the centre view.
        /// </summary>
        private float _pointerTopRotation = -15f;
        private float _pointerRightRotation = -3f;
        private float _compassTopRotation = 12f;
        
        public void Start()
        {
            _startPosition = transform.position;
            for (int i = 0; i < CompassButtons.Length; i++)
            {
                CompassButtons[i].onClick.AddListener(OnCompassClicked);
            }

            Initialize();
        }

        private void ShowCompassOnCenter(Action onAnimationEnded)
        {
            // Only the move tween carries the completion callback. The scale and rotation tweens
            // use the same duration and ease, so they finish together with it.
            LTDescr moveAnimation = LeanTween.move(gameObject, CenterPosition, PromptAnimationTime).setEase(PromptAnimationType);

            if (onAnimationEnded != null)
            {
                moveAnimation.setOnComplete(onAnimationEnded);
            }

            LeanTween.scale(gameObject, new Vector3(PromptAnimationScaleMultiplier, PromptAnimationScaleMultiplier, PromptAnimationScaleMultiplier), PromptAnimationTime).setEase(PromptAnimationType);
            LeanTween.rotateZ(TextContainer, _compassTopRotation, PromptAnimationTime).setEase(PromptAnimationType);
            LeanTween.rotateZ(CompassRenderer, _compassTopRotation, PromptAnimationTime).setEase(PromptAnimationType);

            LeanTween.rotateZ(Pointer, _pointerRightRotation, PromptAnimationTime).
                setEase(PromptAnimationType);

            // The top label's background is made transparent at once; ShowCompassInCorner fades it
            // back in.
            PhaseTextTopBackground.color = new Color(PhaseTextTopBackground.color.r,
                PhaseTextTopBackground.color.g, PhaseTextTopBackground.color.b, 0);
            PhaseTextTop.color = _hbdResourceManager.GetColor(HBDColorID.Font);

            // The blend image fades in over a quarter of the prompt time after a 0.3 s delay. With
            // the default prompt time of 0.5 s, the fade lasts 0.125 s.
            LeanTween.value(BackgroundBlend.gameObject, 0, 1.0f, PromptAnimationTime / 4).
                setDelay(0.3f).
                setOnUpdate((float val) =>
                {
                    BackgroundBlend.color = new Color(BackgroundBlend.color.r,
                        BackgroundBlend.color.g, BackgroundBlend.color.b, val);
                });
        }

        private void ShowCompassInCorner(Action onAnimationEnded)
        {
            LTDescr moveAnimation = LeanTween.move(gameObject, _startPosition, PromptAnimationTime).setEase(PromptAnimationType);


            if (onAnimationEnded != null)
            {
                moveAnimation.setOnComplete(onAnimationEnded);
            }

            LeanTween.scale(gameObject, Vector3.one, PromptAnimationTime).setEase(PromptAnimationType);
            LeanTween.rotateZ(CompassRenderer, 0, PromptAnimationTime).setEase(PromptAnimationType);
            LeanTween.rotateZ(TextContainer, 0, PromptAnimationTime).setEase(PromptAnimationType);

            LeanTween.rotateZ(Pointer, _pointerTopRotation, PromptAnimationTime).
                setEase(PromptAnimationType);

            // In the corner view, the top background fades in over half the prompt time after a
            // 0.5 s delay, while the blend image fades out over half the prompt time with no
            // delay.
            LeanTween.value(PhaseTextTopBackground.gameObject, 0, 1.0f, PromptAnimationTime / 2).
                setDelay(0.5f).
                setOnUpdate((float val) =>
            {
                PhaseTextTopBackground.color = new Color(PhaseTextTopBackground.color.r, 
                    PhaseTextTopBackground.color.g, PhaseTextTopBackground.color.b, val);
            });

            LeanTween.value(BackgroundBlend.gameObject, 1.0f, 0, PromptAnimationTime / 2).
                setOnUpdate((float val) =>
                {
                    BackgroundBlend.color = new Color(BackgroundBlend.color.r,
                        BackgroundBlend.color.g, BackgroundBlend.color.b, val);
                });
        }

        private void OnCompassClicked()
        {
            // Clicks are ignored until the previous animation finishes;
            // OnFullViewAnimationCompleted sets the flag again when the move tween ends.
            if (!_isCompassFullViewAnimationCompleted)
            {
                return;
            }

            _isCompassFullViewAnimationCompleted = false;
            

            if (_isCompassFullViewVisible)
            {
                ShowCompassInCorner(OnFullViewAnimationCompleted);
                // Side labels are hidden in the corner view and shown in the centre view.
                ChangeSidePaseText(false);
            }
            else
            {
                ShowCompassOnCenter(OnFullViewAnimationCompleted);
                ChangeSidePaseText(true);
            }

            _isCompassFullViewVisible = !_isCompassFullViewVisible;
        }

        private void OnFullViewAnimationCompleted()
        {
            _isCompassFullViewAnimationCompleted = true;
        }

        /// <summary>
        /// Rotates the labels to the current phase. For Salvo, at index 2, the top shows Salvo, the
        /// right ExecuteAction, the bottom RollingDice and the left AssignDice. _combatPhaseType
        /// must be in _combatPhaseTypeOrder: otherwise IndexOf returns -1, and indexing with -1
        /// throws.
        /// </summary>
        public void SetTitles()
        {
            int currentCombatPhaseIndex = _combatPhaseTypeOrder.IndexOf(_combatPhaseType);
            PhaseTextTop.text = GetPhaseTextName(_combatPhaseTypeOrder[currentCombatPhaseIndex]);
            PhaseTextRight.text = GetPhaseTextName(_combatPhaseTypeOrder[(currentCombatPhaseIndex + 1) % 4]);
            PhaseTextBottom.text = GetPhaseTextName(_combatPhaseTypeOrder[(currentCombatPhaseIndex + 2) % 4]);
            PhaseTextLeft.text = GetPhaseTextName(_combatPhaseTypeOrder[(currentCombatPhaseIndex + 3) % 4]);
        }

        private void OnInfoOnScreenCenter()
        {
            ReturnInfoToCorner();
        }
        
        private void ReturnInfoToCorner()
        {
            // Spins the pointer a full turn with a spring ease, played forward and back once; its
            // completion starts the highlight coroutine. Half a second after the spin starts, the
            // compass renderer is rocked 60 degrees with a shake ease, in parallel with the spin.
            LeanTween.rotateAround(Pointer, new Vector3(0, 0, 1), 360f, 1).
         setEase(LeanTweenType.easeSpring).
         setRepeat(1).
         setLoopPingPong().
         setOnComplete(OnPointerRotated);

            LeanTween.rotateAroundLocal(CompassRenderer, new Vector3(0, 0, 1), 60f, 1).
                setDelay(0.5f).
                setEase(LeanTweenType.easeShake).
                setRepeat(1).
                setLoopPingPong();
        }

        private void Initialize()
        {
            // Before the first phase, the top label shows a start-of-combat string and the side
            // labels list the first three phases in order. The side labels start hidden.
            PhaseTextTop.text = _hbdLocaleManager.GetString("STR_BeginCombatPhase");
            PhaseTextRight.text = GetPhaseTextName(_combatPhaseTypeOrder[0]);
            PhaseTextBottom.text = GetPhaseTextName(_combatPhaseTypeOrder[1]);
            PhaseTextLeft.text = GetPhaseTextName(_combatPhaseTypeOrder[2]);

            ChangeSidePaseText(false);
        }

        /// <summary>
        /// Maps a phase to its localized name. Phases outside the four handled cases get an empty
        /// string.
        /// </summary>
        private string GetPhaseTextName(CombatPhaseType combatPhaseType)
        {
            switch (combatPhaseType)
            {
                case CombatPhaseType.RollingDice:
                    return _hbdLocaleManager.GetString("STR_RollingDicePhase");

                case CombatPhaseType.AssignDice:
                    return _hbdLocaleManager.GetString("STR_AssignDicePhase");

                case CombatPhaseType.Salvo:
                    return _hbdLocaleManager.GetString("STR_SalvoPhase");

                case CombatPhaseType.ExecuteAction:
                    return _hbdLocaleManager.GetString("STR_ActionPhase");

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The top label fades to ChosenPhraseColor while its text switches to the new phase, holds
        /// for 1 s, then fades to white before the compass returns to the corner.
        /// ShowCompassOnCenter resets the top label to the font color on the next run.
        /// </summary>
        private IEnumerator HidingChangingPhase()
        {
            Color fontColor = _hbdResourceManager.GetColor(HBDColorID.Font);

            LeanTween.value(PhaseTextTop.gameObject, fontColor, ChosenPhraseColor, PromptAnimationTime).
                setOnUpdate((Color val) =>
            {
                PhaseTextTop.color = val;
            });

            PhaseTextTop.text = GetPhaseTextName(_combatPhaseType);
            yield return new WaitForSeconds(1.0f);

            LeanTween.value(PhaseTextTop.gameObject, ChosenPhraseColor, Color.white, PromptAnimationTime).
                setOnUpdate((Color val) =>
            {
                PhaseTextTop.color = val;
            });

            ShowCompassInCorner(OnInfoHidden);
        }

        private void OnPointerRotated()
        {
            StartCoroutine(HidingChangingPhase());
        }

        /// <summary>
        /// Last step of the phase sequence. The labels are rotated to the new phase only here,
        /// after the compass is back in the corner; then listeners are notified and clicks are
        /// allowed again.
        /// </summary>
        private void OnInfoHidden()
        {
            SetTitles();

            if (OnHideCompleted != null)
            {
                OnHideCompleted();
            }
            
            _isCompassFullViewAnimationCompleted = true;
        }

        /// <summary>
        /// Sets the font color with alpha 1 or 0 on the three side labels. The top label is left
        /// unchanged.
        /// </summary>
        private void ChangeSidePaseText(bool isVisible)
        {
            Color textColor = _hbdResourceManager.GetColor(HBDColorID.Font);
            textColor.a = isVisible ? 1 : 0;
            PhaseTextRight.color = textColor;
            PhaseTextBottom.color = textColor;
            PhaseTextLeft.color = textColor;
        }

        #region PublicMethods
        /// <summary>
        /// Entry point for a phase change. It blocks clicks for the whole sequence and stores the
        /// phase that HidingChangingPhase and SetTitles read later.
        /// </summary>
        public void TriggerCombatSectionInfo(CombatPhaseType combatPhaseType)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.SectionChange);
             _isCompassFullViewAnimationCompleted = false;

            ChangeSidePaseText(false);
            _combatPhaseType = combatPhaseType;
            ShowCompassOnCenter(OnInfoOnScreenCenter);
        }
        #endregion
    }
}
