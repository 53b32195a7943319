/*
 * Coordinates the initiative widgets during combat. It forwards turn-phase calls from the combat
 * flow to the weight display and the info panel, and it links the free dice pool's drag events to
 * the weight display. When the current scenario has NoInitiative set, the hooks are never made and
 * refresh calls return early. Calls that take an onAnimationEnd callback then invoke it at once,
 * so the caller's sequence still continues.
 */
using System;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using UnityEngine;
using Zenject;
using CampaignManager = ZalroTia.HereBeDragons.Data.Game.Campaign.CampaignManager;

namespace ZalroTia.HereBeDragons.View.Combat.Initiative
{
    public class UI_InitiativeView : MonoBehaviour
	{
        [SerializeField]
        private UI_InitiativeWeight _uiInitiativeWeight;
        [SerializeField]
        private UI_InitiativeInfo   _uiInitiativeInfo;

        [Inject] private CombatFsm                 _combatFsm;
        [Inject] private CampaignManager           _campaignManager;
		[Inject] private UI_FreeDicePool 		   _uiFreeDicePool;

        /// <summary>
        /// Deactivating the object and disabling the component together keeps later Update-driven
        /// and activation-driven behaviour from running.
        /// </summary>
        public void ForceOffView()
        {
            gameObject.SetActive(false);
            enabled = false;
        }
        public void Start()
        {
            // Under NoInitiative the widgets are left untouched and no events are subscribed.
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative)) { return; }

            _uiInitiativeWeight.Hide();
            _uiInitiativeInfo.Hide();

            // hook events
            _uiFreeDicePool.OnAssignDiceBegin += _uiInitiativeWeight.OnAssignDiceBegin;
            // These subscriptions outlive this component unless OnDestroy removes them, since
            // UI_FreeDicePool is injected and not owned here.
            _uiFreeDicePool.OnAssignDiceBreak += _uiInitiativeWeight.OnAssignDiceBreak;
        }

        private void OnDestroy()
        {
            // Mirrors Start, so it only unsubscribes what Start subscribed.
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative)) { return; }

            _uiFreeDicePool.OnAssignDiceBegin -= _uiInitiativeWeight.OnAssignDiceBegin;
            _uiFreeDicePool.OnAssignDiceBreak -= _uiInitiativeWeight.OnAssignDiceBreak;
        }

        public void Hide()
        {
            _uiInitiativeWeight.Hide();
            _uiInitiativeInfo.Hide();
        }

        public void OnRollingDicePrepared()
        {
            _uiInitiativeInfo.Hide();
        }

        public void OnFreeDicePoolRefreshViewCompleted()
        {
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative)) { return; }

            var mankindDataSum = _combatFsm.CombatRules.GetAllDiceInCurrentTurnSum(_combatFsm.CombatData);
            // With no dice in the current turn there is nothing to weigh, so the widget stays in
            // whatever state it had.
            if (mankindDataSum == 0) { return; }

            // Show runs only on the first refresh. Later refreshes only re-run Setup.
            if (! _uiInitiativeWeight.IsShown)
            {
                _uiInitiativeWeight.Show();
            }

            _uiInitiativeWeight.Setup();
        }

        /// <summary>
        /// The callback is passed through so the caller can wait for the weight animation to
        /// finish.
        /// </summary>
        public void OnRevalueDiceByCommandPoints(Action onAnimationEnd)
        {
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative))
            {
                onAnimationEnd?.Invoke();
                return;
            }
            _uiInitiativeWeight.RefreshUnitsAndInitiative(false, onAnimationEnd);
        }

        public void RefreshInitiativeBySuperBurn(Action onAnimationEnd)
        {
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative))
            {
                onAnimationEnd?.Invoke();
                return;
            }
            _uiInitiativeWeight.RefreshUnitsAndInitiative(false, onAnimationEnd);
        }
        
        /// <summary>
        /// No completion callback is passed, so nothing waits on the animation after an undo.
        /// </summary>
        public void OnUndo()
        {
            _uiInitiativeWeight.RefreshUnitsAndInitiative(false, null);
        }

        public void OnAssignSingleDice(Action onAnimationEnd)
        {
            if (_campaignManager.IsSetCurrentScenarioConfig(ScenarioConfig.NoInitiative))
            {
                onAnimationEnd?.Invoke();
                return;
            }
            _uiInitiativeWeight.RefreshUnitsAndInitiative(false, onAnimationEnd);
        }

        /// <summary>
        /// After upkeep the info announcement replaces the weight display.
        /// </summary>
        public void OnFinishUpkeep()
        {
            _uiInitiativeInfo.Show();
            _uiInitiativeWeight.Hide();
        }
    }
}
