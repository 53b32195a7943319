/*
 * Applies the combat rules' setup to the campaign manager and combat data, logs it, and steps back
 * to the previous state.
 */
using Evsalor.Fsm;
using Evsalor.Fsm.State;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat
{
    public class InitialSetupCombatState : CombatState
    {
        public InitialSetupCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            GetCombatRules().SetupCombat(GetCampaignManager(), GetCombatData());

            Debug.Log("SetupCombat.");

            // MainCombatState switches to this state on its first Execute, after it has already
            // set _isStarted.
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
