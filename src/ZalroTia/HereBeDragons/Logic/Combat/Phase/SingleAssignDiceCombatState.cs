/*
 * Lets the current kind's player move one die, then applies any effect tied to that die's value.
 * Execute sends a SingleAssignDiceRequest. ExecuteWithResponse has the rules assign the die from
 * source to destination. When the destination is one of the current kind's own combat entities, it
 * also records the die as used and looks up an action effect for the die's value. A damage, medic
 * or stats effect runs in its own state, and _isDieValueProcessed makes the next Execute return
 * instead of sending another request.
 */
using Data.Combat;
using Evsalor.Fsm;
using Evsalor.Fsm.Player;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Logic.Game.Rules;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase
{
    public class SingleAssignDiceCombatState : CombatState
    {
        /// <summary>
        /// Shared by every instance and reused for each effect, so it is cleared before being
        /// filled; the effect states receive this same object.
        /// </summary>
        private static ActionCoordinate s_actionCoordinate = new ActionCoordinate();
        /// <summary>
        /// Shared list, reused to pass a single die to AssignUsedDice.
        /// </summary>
        private static List<HBDDiceData> s_helperDiceList = new List<HBDDiceData>();

        /// <summary>
        /// Set once an effect has been found, so the call of Execute after the effect state returns
        /// leaves instead of sending another request.
        /// </summary>
        private bool _isDieValueProcessed;

        public SingleAssignDiceCombatState(FsmDispatcher newFsmDispatcher)
            : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            if (_isDieValueProcessed)
            {
                _fsmDispatcher.BackToPreviousState();
                return;
            }

            SingleAssignDiceRequest singleAssingRequest = new SingleAssignDiceRequest();
            BasePlayer player = PlayerHelper.PlayerForKindID(GetCombatData().CurrentKindID, _fsmDispatcher.Players);
            _fsmDispatcher.SendRequest(singleAssingRequest, player);
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            SingleAssignDiceRequest singleAssingRequest = request as SingleAssignDiceRequest;
            GetCombatRules().AssignDice(
                GetCombatData().CurrentKindID,
                singleAssingRequest.Source,
                singleAssingRequest.Destination,
                GetCombatData());

            // check assign for SixDieValueTest
            CombatEntityDiceCoordinateDetails destCombatEntityDetails = singleAssingRequest.Destination.DiceCoordinateDetails as CombatEntityDiceCoordinateDetails;
            // Only dice placed on the current kind's own combat entities are checked; a die sent
            // to another kind's entity, or to a destination that is not an entity, goes straight
            // back.
            if (destCombatEntityDetails != null && destCombatEntityDetails.KindId == GetCombatData().CurrentKindID)
            {
                // Stays -1 for the lookup when no die data is found at the destination.
                int sixDiceValue = -1;
                HBDDiceData hbdDiceData = DiceHelper.GetHBDDiceData(singleAssingRequest.Destination, GetCombatData());
                if (hbdDiceData != null)
                {
                    sixDiceValue = hbdDiceData.Value;
                }

                s_helperDiceList.Clear();
                s_helperDiceList.Add(hbdDiceData);
                GetCombatRules().AssignUsedDice(GetCombatData().CurrentKindID, s_helperDiceList, SumDiceSourceTimeType.Assign, GetCombatData());

                // Example: a die showing 6 is looked up with value 6. A null effect means that
                // value has no effect, and the state returns.
                BaseActionEffect actionEffect = GetCombatData().GetDiceActionEffect(sixDiceValue);
                if (actionEffect != null)
                {
                    s_actionCoordinate.Clear();
                    s_actionCoordinate.KindId = GetCombatData().CurrentKindID;
                    s_actionCoordinate.CombatEntityId = destCombatEntityDetails.CombatEntityId;

                    _isDieValueProcessed = true;
                    // Each effect type gets its matching state; the stats state is also told that
                    // the modifier comes from ModifierSourceType.SixDieEffect.
                    if (actionEffect is DamageActionEffect)
                    {
                        _fsmDispatcher.ChangeState(new AssignDamageEffectCombatState(_fsmDispatcher, s_actionCoordinate, actionEffect as DamageActionEffect));
                    }
                    else if (actionEffect is MedicActionEffect)
                    {
                        _fsmDispatcher.ChangeState(new MedicEffectCombatState(_fsmDispatcher, s_actionCoordinate, actionEffect as MedicActionEffect));
                    }
                    else if (actionEffect is StatsActionEffect)
                    {
                        _fsmDispatcher.ChangeState(new StatsEffectCombatState(_fsmDispatcher, ModifierSourceType.SixDieEffect, s_actionCoordinate, actionEffect as StatsActionEffect));
                    }
                    return;
                }
            }

            _fsmDispatcher.BackToPreviousState();
        }
    }
}
