/*
 * Base state for a single action effect: holds the effect and an ActionCoordinate built from the
 * one passed in, which subclasses read through the properties.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class EffectCombatState : CombatState
    {
        private ActionCoordinate _actionCoordinate;
        protected BaseActionEffect _actionEffect;

        public EffectCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newActionCoordinate,
            BaseActionEffect newActionEffect) : base(newFsmDispatcher)
        {
            // A new coordinate object is built, so index changes made through this state's
            // coordinate land on that object and not on the caller's.
            _actionCoordinate = new ActionCoordinate(newActionCoordinate);
            _actionEffect = newActionEffect;
        }

        public ActionCoordinate ActionCoordinate
        {
            get { return _actionCoordinate; }
        }

        public BaseActionEffect ActionEffect
        {
            get { return _actionEffect; }
        }
    }
}
