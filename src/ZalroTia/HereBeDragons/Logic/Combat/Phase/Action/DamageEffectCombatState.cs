/*
 * Base for damage effects: keeps an interaction coordinate whose source kind and entity are taken
 * at construction from the effect's own action coordinate; Execute does nothing here.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class DamageEffectCombatState : EffectCombatState
    {
        protected bool _isStarted;
        /// <summary>
        /// Only the source side is filled here; the destination kind and id are left as created.
        /// </summary>
        protected InteractionCoordinate _interactionCoordinate = new InteractionCoordinate();

        public DamageEffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            DamageActionEffect newDamageActionEffect) : base(
            newFsmDispatcher, newActionCoordinate, newDamageActionEffect)
        {
            InteractionCoordinate.SourceKindId = ActionCoordinate.KindId;
            InteractionCoordinate.SourceCombatId = ActionCoordinate.CombatEntityId;
        }

        public InteractionCoordinate InteractionCoordinate
        {
            get { return _interactionCoordinate; }
        }

        public DamageActionEffect DamageActionEffect()
        {
            // Null when the held effect is not a DamageActionEffect.
            return ActionEffect as DamageActionEffect;
        }

        public override void Execute()
        {
        }
    }
}
