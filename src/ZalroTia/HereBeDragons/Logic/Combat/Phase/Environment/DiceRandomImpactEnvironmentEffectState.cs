/*
 * Resolves a dice-driven environment effect across two roll responses. The first die is kept for a
 * later dice-special effect and triggers a second roll, and the second die picks the effect list
 * for the acting entity. If that list has entries, the state changes to handle the effect at the
 * coordinate's index; otherwise another effect is searched for.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using Evsalor.Fsm;
using Evsalor.Fsm.Request;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Logic.Combat.Request;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Environment
{
    public class DiceRandomImpactEnvironmentEffectState : RandomImpactEnvironmentEffectCombatState
    {
        /// <summary>
        /// Zero means the first roll has not been stored yet. The stored value is also what gets
        /// passed to the dice-change state.
        /// </summary>
        private int _diceValueForSpecialEffect;
        private int _choosenEffectIndex;

        public DiceRandomImpactEnvironmentEffectState(FsmDispatcher newFsmDispatcher, KindID newKindId,
            DiceRandomImpactEnvironmentEffectData newEnvironmentEffectData) : base(newFsmDispatcher, newKindId,
            newEnvironmentEffectData)
        {
        }

        public override void ExecuteWithResponse(BaseRequest request)
        {
            RollingDiceRandomImpactRequest rollingResult = request as RollingDiceRandomImpactRequest;
            if (_diceValueForSpecialEffect == 0)
            {
                _diceValueForSpecialEffect = rollingResult.DiceResults[0];

                SendRoolDiceRequest(GetCombatRules().GetAllActionEffecAndConditionValue(
                    GetCombatData().KindDataForID(KindId)
                        .CombatEntityForId(s_actionCoordinate.CombatEntityId), GetCombatData()));
            }
            else
            {
                // On the second response the die becomes the condition value. For example, a die
                // of 3 selects the effects whose condition value matches 3 for this entity.
                _choosenEffectIndex = rollingResult.DiceResults[0];
                
                _effects = GetCombatRules().GetActionEffectByConditionValue(
                    GetCombatData().KindDataForID(KindId)
                        .CombatEntityForId(s_actionCoordinate.CombatEntityId), _choosenEffectIndex,
                    s_actionCoordinate, GetCombatData());

                if (_effects != null && _effects.Count > 0)
                {
                    ChangeStateBasedOnEffect();
                }
                else
                {
                    FindNewEffect();
                }
            }
        }

        protected override void ChangeStateBasedOnEffect()
        {
            // Only a dice-special effect moves to another state; any other effect type at this
            // index leaves the state unchanged.
            if (_effects[s_actionCoordinate.EffectIndex] is DiceSpecialActionEffect)
            {
                _fsmDispatcher.ChangeState(new ChangeDiceEffectCombatState(_fsmDispatcher, _diceValueForSpecialEffect,
                    s_actionCoordinate, _effects[s_actionCoordinate.EffectIndex] as DiceSpecialActionEffect));
            }
        }
    }
}
