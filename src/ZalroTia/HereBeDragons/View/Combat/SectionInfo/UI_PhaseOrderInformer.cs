/*
 * Drives a four-label compass that names the combat phases. Initialize records the resting
 * position, fills the labels and colours them. SetPhaseNamesOnCompass rotates the phase names so
 * the given phase sits on top. ShowCompassOnCenter and HideCompass tween the whole object between
 * that resting position and a centre point. Every label text comes from GetPhaseTextName, which
 * maps a phase to a localized string. Initialize must run before HideCompass, because the return
 * tween targets the position Initialize captured.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using TMPro;

namespace ZalroTia.HereBeDragons.View.Combat.SectionInfo
{
    using global::System;
    using UnityEngine;
    using Zenject;

    public class UI_PhaseOrderInformer : MonoBehaviour
    {
        [Inject] private HBDLocaleManager _hbdLocaleManager = default;
        
        [Inject] private HBDResourceManager _hbdResourceManager = default;

        [SerializeField] private TextMeshProUGUI _phaseTextTop = default;

        [SerializeField] private TextMeshProUGUI _phaseTextRight = default;

        [SerializeField] private TextMeshProUGUI _phaseTextBottom = default;

        [SerializeField] private TextMeshProUGUI _phaseTextLeft = default;

        /// <summary>
        /// Resting world position captured by Initialize; until then it is Vector3.zero, so
        /// HideCompass would move the compass to the origin.
        /// </summary>
        private Vector3 _startPosition = default;

        private float _promptAnimationTime = 0.5f;

        private LeanTweenType _promptAnimationType = LeanTweenType.easeInOutCirc;

        private float _promptAnimationScaleMultiplier = 2f;

        /// <summary>
        /// Cyclic phase order used for the rotation; SetPhaseNamesOnCompass wraps indices with % 4,
        /// which matches these four entries.
        /// </summary>
        private List<CombatPhaseType> _combatPhaseTypeOrder = new List<CombatPhaseType>()
        {
            CombatPhaseType.RollingDice,
            CombatPhaseType.AssignDice,
            CombatPhaseType.Salvo,
            CombatPhaseType.ExecuteAction
        };

        public void ShowCompassOnCenter(Action onAnimationEnded, Vector3 centerPosition)
        {
            // The callback rides only on the move tween; the scale tween below uses the same
            // duration and ease, so both finish together.
            var moveTween = LeanTween.move(gameObject, centerPosition, _promptAnimationTime).setEase(_promptAnimationType);

            if (onAnimationEnded != null)
            {
                moveTween.setOnComplete(onAnimationEnded);
            }
            
            // Scales uniformly to twice the size by applying the multiplier on all three axes;
            // HideCompass scales back to Vector3.one.
            LeanTween.scale(this.gameObject, new Vector3(_promptAnimationScaleMultiplier, _promptAnimationScaleMultiplier, _promptAnimationScaleMultiplier), _promptAnimationTime).setEase(_promptAnimationType);
        }

        public void HideCompass(Action onAnimationEnded)
        {
            var moveTween = LeanTween.move(gameObject, _startPosition, _promptAnimationTime).setEase(_promptAnimationType);

            if (onAnimationEnded != null)
            {
                moveTween.setOnComplete(onAnimationEnded);
            }
            
            LeanTween.scale(this.gameObject, Vector3.one, _promptAnimationTime).setEase(_promptAnimationType);
        }

        public void Initialize()
        {
            // Taken before any show tween moves the object, since this is the target HideCompass
            // returns to.
            _startPosition = transform.position;

            // The top label starts with a begin-combat prompt rather than a phase, and the other
            // three show the first three phases; ExecuteAction appears only after
            // SetPhaseNamesOnCompass runs.
            _phaseTextTop.text = _hbdLocaleManager.GetString("STR_BeginCombatPhase", true);
            _phaseTextRight.text = GetPhaseTextName(_combatPhaseTypeOrder[0]);
            _phaseTextBottom.text = GetPhaseTextName(_combatPhaseTypeOrder[1]);
            _phaseTextLeft.text = GetPhaseTextName(_combatPhaseTypeOrder[2]);

            Color fontColor = _hbdResourceManager.GetColor(HBDColorID.Font);

            // Only the top label gets the current-phase colour, so whatever text sits on top reads
            // as the active one; later rotations change texts, not colours.
            _phaseTextTop.color = _hbdResourceManager.GetColor(HBDColorID.CurrentPhase);
            _phaseTextRight.color = fontColor;
            _phaseTextBottom.color = fontColor;
            _phaseTextLeft.color = fontColor;
        }

        public void SetPhaseNamesOnCompass(CombatPhaseType combatPhaseType)
        {
            int index = _combatPhaseTypeOrder.IndexOf(combatPhaseType);
            
            // A phase missing from the order list gives -1 and leaves all four labels unchanged.
            if (index < 0)
            {
                return;
            }

            // Labels follow the list clockwise from the top, wrapping round. Example: Salvo is
            // index 2, so top shows Salvo, right ExecuteAction (3), bottom RollingDice (4 % 4 =
            // 0), left AssignDice (5 % 4 = 1).
            _phaseTextTop.text = GetPhaseTextName(_combatPhaseTypeOrder[(index) % 4]);
            _phaseTextRight.text = GetPhaseTextName(_combatPhaseTypeOrder[(index + 1) % 4]);
            _phaseTextBottom.text = GetPhaseTextName(_combatPhaseTypeOrder[(index + 2) % 4]);
            _phaseTextLeft.text = GetPhaseTextName(_combatPhaseTypeOrder[(index + 3) % 4]);
        }

        private string GetPhaseTextName(CombatPhaseType combatPhaseType)
        {
            switch (combatPhaseType)
            {
                case CombatPhaseType.RollingDice:
                    return _hbdLocaleManager.GetString("STR_RollingDicePhase", true);

                case CombatPhaseType.AssignDice:
                    return _hbdLocaleManager.GetString("STR_AssignDicePhase", true);

                case CombatPhaseType.Salvo:
                    return _hbdLocaleManager.GetString("STR_SalvoPhase", true);

                case CombatPhaseType.ExecuteAction:
                    return _hbdLocaleManager.GetString("STR_ActionPhase", true);

                // A phase without a key yields an empty label rather than an error.
                default:
                    return string.Empty;
            }
        }
    }
}
