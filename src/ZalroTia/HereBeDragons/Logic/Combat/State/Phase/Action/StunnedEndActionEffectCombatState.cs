/*
 * Applies the beginning step of a stunned-end effect for the acting coordinate, then returns the
 * dispatcher to the previous state; Execute does nothing beyond that single rules call.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
  public class StunnedEndActionEffectCombatState : EffectCombatState
  {
    public StunnedEndActionEffectCombatState(FsmDispatcher newFsmDispatcher,
        ActionCoordinate newActionCoordinate,
        StunnedEndActionEffect newStunnedEndActionEffect) : base(
        newFsmDispatcher, newActionCoordinate, newStunnedEndActionEffect)
    {
    }

    public StunnedEndActionEffect StunnedEndActionEffect()
    {
      // Returns null if the stored effect is not a StunnedEndActionEffect; the constructor only
      // accepts that type.
      return (ActionEffect as StunnedEndActionEffect);
    }

    public override void Execute()
    {
      GetCombatRules().ApplyStunnedEndBeginning(ActionCoordinate, GetCombatData());
      _fsmDispatcher.BackToPreviousState();
    }
  }
}
