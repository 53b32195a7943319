/*
 * Applies a target-for-enemy effect to one combat entity: Execute hands the coordinate's ids, the
 * effect's IsTarget value and the combat data to the combat rules, then returns the dispatcher to
 * the previous state.
 */
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Phase.Action;
using Evsalor.Fsm;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
  public class TargetForEnemyActionEffectCombatState : EffectCombatState
  {
    public TargetForEnemyActionEffectCombatState(FsmDispatcher newFsmDispatcher,
        ActionCoordinate newActionCoordinate,
        TargetForEnemyActionEffect newTargetForEnemyActionEffect) : base(
        newFsmDispatcher, newActionCoordinate, newTargetForEnemyActionEffect)
    {
    }

    public TargetForEnemyActionEffect TargetForEnemyActionEffect()
    {
      return (ActionEffect as TargetForEnemyActionEffect);
    }

    public override void Execute()
    {
      // The entity is picked by the coordinate's KindId and CombatEntityId pair, not the whole
      // coordinate; if the accessor returned null, reading IsTarget would throw a
      // NullReferenceException here.
      GetCombatRules().SetTargetForEnemyEffect(
        ActionCoordinate.KindId,
        ActionCoordinate.CombatEntityId,
        TargetForEnemyActionEffect().IsTarget,
        GetCombatData());
      _fsmDispatcher.BackToPreviousState();
    }
  }
}
