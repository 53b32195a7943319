/*
 * Finishing counterpart to the stunned-end beginning state: Execute passes the action coordinate,
 * the FSM's combat entity data factory and the combat data to the combat rules, then steps the
 * dispatcher back to the previous state.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
  public class StunnedEndFinishingActionEffectCombatState : EffectCombatState
  {
    public StunnedEndFinishingActionEffectCombatState(FsmDispatcher newFsmDispatcher,
        ActionCoordinate newActionCoordinate,
        StunnedEndProcessingActionEffect newStunnedEndActionEffect) : base(
        newFsmDispatcher, newActionCoordinate, newStunnedEndActionEffect)
    {
    }

    public StunnedEndProcessingActionEffect StunnedEndProcessingActionEffect()
    {
      // The 'as' cast yields null if the stored effect is not a StunnedEndProcessingActionEffect,
      // the type the constructor takes.
      return (ActionEffect as StunnedEndProcessingActionEffect);
    }

    public override void Execute()
    {
      GetCombatRules().ApplyStunnedEndFinishing(ActionCoordinate, GetCombatFsm().CombatEntityDataFactory, GetCombatData());
      _fsmDispatcher.BackToPreviousState();
    }
  }
}
