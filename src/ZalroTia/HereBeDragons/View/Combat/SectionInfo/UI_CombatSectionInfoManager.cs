/*
 * Lays out up to five phase-title panels for a combat and reports when they finish showing or
 * hiding. Initialize binds each available phase, in a fixed order, to the next panel and spaces
 * the panels along x. TriggerCombatSectionInfo then shows the panel bound to a phase, and Restart
 * hides every bound panel. Both paths hook the panels' renderer completion events: every show
 * completion is relayed through OnShowCompleted, and only the last hide completion through
 * OnHideCompleted.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.SectionInfo
{
    public class UI_CombatSectionInfoManager : MonoBehaviour
    {
        /// <summary>
        /// Raised once per Restart, after the last bound panel reports that its hide animation
        /// finished; never raised when no phase was bound.
        /// </summary>
        public Action OnHideCompleted;
        /// <summary>
        /// Raised on every show completion of any triggered panel, without saying which phase it
        /// was.
        /// </summary>
        public Action OnShowCompleted;

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        /// <summary>
        /// Initialize takes panels in slot order, so the array needs at least as many entries as
        /// there are available phases among the five it checks.
        /// </summary>
        public UI_CombatSectionInfo[] CombatSectionInfos = new UI_CombatSectionInfo[5];
        public float SectionOffset = 10;

        /// <summary>
        /// Holds only the phases bound by Initialize; triggers and restarts act on this set alone.
        /// </summary>
        private Dictionary<CombatPhaseType, UI_CombatSectionInfo> _phaseToCombatSectionInfo = new Dictionary<CombatPhaseType, UI_CombatSectionInfo>();

        /// <summary>
        /// Number of hide completions still awaited in the current Restart.
        /// </summary>
        private int _hideCount = 0;
        private int _animationID = 0;

        public UI_CombatSectionInfoManager()
        {
        }

        /// <summary>
        /// Checks phases in the fixed order ApplySkillEffects, RollingDice, AssignDice, Salvo,
        /// ExecuteAction, so the order of the list is ignored. Each phase present takes the next
        /// panel slot, gets its localized title and is moved right of its current position by
        /// SectionOffset times its slot. Example: with RollingDice and Salvo available and
        /// SectionOffset 10, RollingDice uses slot 0 and moves 0, and Salvo uses slot 1 and moves
        /// 10.
        /// </summary>
        public void Initialize(List<CombatPhaseType> availableCombatPhaseTypes)
        {
            int offsetCount = 0;
            UI_CombatSectionInfo sectionInfo = null;
            if (availableCombatPhaseTypes.Contains(CombatPhaseType.ApplySkillEffects))
            {
                sectionInfo = CombatSectionInfos[offsetCount];
                sectionInfo.SetTitle(_hbdLocaleManager.GetString("STR_ApplySkillEffectsPhase", true));
                _phaseToCombatSectionInfo[CombatPhaseType.ApplySkillEffects] = sectionInfo;
                sectionInfo.transform.position = new Vector3(sectionInfo.transform.position.x + SectionOffset * offsetCount, sectionInfo.transform.position.y, sectionInfo.transform.position.z);
                offsetCount++;
            }
            if (availableCombatPhaseTypes.Contains(CombatPhaseType.RollingDice))
            {
                sectionInfo = CombatSectionInfos[offsetCount];
                sectionInfo.SetTitle(_hbdLocaleManager.GetString("STR_RollingDicePhase", true));
                _phaseToCombatSectionInfo[CombatPhaseType.RollingDice] = sectionInfo;
                sectionInfo.transform.position = new Vector3(sectionInfo.transform.position.x + SectionOffset * offsetCount, sectionInfo.transform.position.y, sectionInfo.transform.position.z);
                offsetCount++;
            }
            if (availableCombatPhaseTypes.Contains(CombatPhaseType.AssignDice))
            {
                sectionInfo = CombatSectionInfos[offsetCount];
                sectionInfo.SetTitle(_hbdLocaleManager.GetString("STR_AssignDicePhase", true));
                _phaseToCombatSectionInfo[CombatPhaseType.AssignDice] = sectionInfo;
                sectionInfo.transform.position = new Vector3(sectionInfo.transform.position.x + SectionOffset * offsetCount, sectionInfo.transform.position.y, sectionInfo.transform.position.z);
                offsetCount++;
            }
            if (availableCombatPhaseTypes.Contains(CombatPhaseType.Salvo))
            {
                sectionInfo = CombatSectionInfos[offsetCount];
                sectionInfo.SetTitle(_hbdLocaleManager.GetString("STR_SalvoPhase", true));
                _phaseToCombatSectionInfo[CombatPhaseType.Salvo] = sectionInfo;
                sectionInfo.transform.position = new Vector3(sectionInfo.transform.position.x + SectionOffset * offsetCount, sectionInfo.transform.position.y, sectionInfo.transform.position.z);
                offsetCount++;
            }
            if (availableCombatPhaseTypes.Contains(CombatPhaseType.ExecuteAction))
            {
                sectionInfo = CombatSectionInfos[offsetCount];
                sectionInfo.SetTitle(_hbdLocaleManager.GetString("STR_ActionPhase", true));
                _phaseToCombatSectionInfo[CombatPhaseType.ExecuteAction] = sectionInfo;
                sectionInfo.transform.position = new Vector3(sectionInfo.transform.position.x + SectionOffset * offsetCount, sectionInfo.transform.position.y, sectionInfo.transform.position.z);
                offsetCount++;
            }
        }

        /// <summary>
        /// Phases not bound by Initialize are ignored, so nothing is shown and OnShowCompleted is
        /// not raised for them.
        /// </summary>
        public void TriggerCombatSectionInfo(CombatPhaseType combatPhaseType)
        {
            if (_phaseToCombatSectionInfo.ContainsKey(combatPhaseType) == true)
            {
                var combatSectionInfo = _phaseToCombatSectionInfo[combatPhaseType];
                // The handler is removed before being added, so repeating a phase keeps a single
                // subscription.
                combatSectionInfo.Renderer.OnShowAnimationCompleted -= OnShowAnimationCompleted;
                combatSectionInfo.Renderer.OnShowAnimationCompleted += OnShowAnimationCompleted;
                combatSectionInfo.Show();
            }
        }

        public void Restart()
        {
            // The counter is set before the loop starts any hide, so every completion counts down
            // from the full number. With no bound phases it stays 0 and OnHideCompleted never
            // fires.
            _hideCount = _phaseToCombatSectionInfo.Count;
            foreach(var combatSectionInfo in _phaseToCombatSectionInfo.Values)
            {
                // Unsubscribed before subscribing, so each panel decrements the counter once per
                // restart.
                combatSectionInfo.Renderer.OnHideAnimationCompleted -= OnHideAnimationCompleted;
                combatSectionInfo.Renderer.OnHideAnimationCompleted += OnHideAnimationCompleted;
                combatSectionInfo.Hide();
            }
        }

        private void OnHideAnimationCompleted()
        {
            // Only the completion that brings the count to zero raises OnHideCompleted.
            _hideCount--;

            if (_hideCount == 0)
            {
                OnHideCompleted?.Invoke();
            }
        }

        private void OnShowAnimationCompleted()
        {
            OnShowCompleted?.Invoke();
        }
    }
}
