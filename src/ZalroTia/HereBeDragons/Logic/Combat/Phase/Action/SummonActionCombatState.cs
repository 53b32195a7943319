/*
 * Runs a summon action effect as a one-step combat state: Execute has the combat rules add the
 * summoned dice to the pending set, then steps the dispatcher back.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
  public class SummonActionCombatState : EffectCombatState
  {
    public SummonActionCombatState(FsmDispatcher newFsmDispatcher,
        ActionCoordinate newActionCoordinate,
        SummonActionEffect newSummonActionEffect) : base(
        newFsmDispatcher, newActionCoordinate, newSummonActionEffect)
    {
    }

    public SummonActionEffect SummonActionEffect()
    {
      // The 'as' cast yields null if the stored effect is not a SummonActionEffect.
      return (ActionEffect as SummonActionEffect);
    }

    public override void Execute()
    {
      // The new dice value is computed from the combat data for this effect and coordinate first,
      // then DiceCount dice of that value are added through the FSM's dice factory.
      GetCombatRules().AddDiceToPending(GetCombatData().
        SummonDiceNewValue(SummonActionEffect(),
          ActionCoordinate),
        SummonActionEffect().DiceCount,
        GetCombatFsm().HBDDiceDataFactory, GetCombatData());
      _fsmDispatcher.BackToPreviousState();
    }
  }
}
