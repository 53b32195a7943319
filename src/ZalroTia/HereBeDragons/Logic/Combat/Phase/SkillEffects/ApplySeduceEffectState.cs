/*
 * Has the rules apply the seduce effect for one kind and returns to the previous state in the same
 * call, without sending any request to a player.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.SkillEffects
{
    public class ApplySeduceEffectState : CombatState
    {
        private KindID _kindId;

        public ApplySeduceEffectState(
            FsmDispatcher newFsmDispatcher,
            KindID newKindId)
            : base(newFsmDispatcher)
        {
            _kindId = newKindId;
        }

        public override void Execute()
        {
            // Uses the kind given at construction, not CurrentKindID.
            GetCombatRules().ApplySeduceEffect(_kindId, GetCombatData());

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
