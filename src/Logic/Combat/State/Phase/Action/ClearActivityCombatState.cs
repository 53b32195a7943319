/*
 * Ends an activity once its effects are done. It hands the dice the activator holds to the combat
 * rules as used at execute time, keeps the coordinate the rules return, clears the activator and
 * returns the dispatcher to its previous state.
 */
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace Logic.Combat.State.Phase.Action
{
    public class ClearActivityCombatState : CombatState
    {
        private BaseActivity _activity;
        private ActionCoordinate _sourceActionCoordinate;
        /// <summary>
        /// Stays unset until Execute runs, so read it only after that.
        /// </summary>
        private ActionCoordinate _destionationActionCoordinate;

        public ClearActivityCombatState(FsmDispatcher newFsmDispatcher, ActionCoordinate newSourceActionCoordinate, BaseActivity newActivity) : base(newFsmDispatcher)
        {
            _activity = newActivity;
            _sourceActionCoordinate = newSourceActionCoordinate;
        }

        public ActionCoordinate SourceActionCoordinate
        {
            get { return _sourceActionCoordinate; }
        }

        public ActionCoordinate DestionationActionCoordinate
        {
            get { return _destionationActionCoordinate; }
        }

        public override void Execute()
        {
            // DiceAssigned is read here, before Activator.Clear below, so the rules get the dice
            // the activity used.
            _destionationActionCoordinate = GetCombatRules().AssignUsedDice(_sourceActionCoordinate.KindId, _activity.Activator.DiceAssigned, ZalroTia.HereBeDragons.Data.Action.ActionCondition.SumDiceSourceTimeType.Execute, GetCombatData());
            _activity.Activator.Clear();
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
