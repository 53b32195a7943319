/*
 * Runs one kind's action phase by finding, on each Execute call, the next activity of that kind's
 * combat entities that can fire and handing it to a child state. The ActionCoordinate built in the
 * constructor is the cursor for this search: GetNextActivity advances it and writes the match into
 * it, and it is then given to the burn, pin-down or activity state. Execute returns to the
 * previous state once a kind has won or no activity is left.
 */
using Evsalor.Fsm;
using _Game.Scripts.Logic.Combat.State.Phase.Action;
using Logic.Combat.State.Phase.Action;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class KindExecuteActionCombatState : CombatState
    {

        /// <summary>
        /// Cursor over the entity, action, activity, condition, effect and bonus positions for the
        /// kind being processed; the child states receive it.
        /// </summary>
        private ActionCoordinate _actionCoordinate;

        public KindExecuteActionCombatState( FsmDispatcher newFsmDispatcher, KindID newKindId) : base(newFsmDispatcher)
        {
            _actionCoordinate = new ActionCoordinate();
            _actionCoordinate.KindId = newKindId;
            // The scan begins at the kind's first combat entity, as reported by the combat data.
            _actionCoordinate.CombatEntityId = GetCombatData().FirstCombatEntityId(_actionCoordinate.KindId);
            // Starts at -1 so the first increment in GetNextActivity lands on action 0.
            _actionCoordinate.ActionIndex = -1;
        }

        public override void Execute()
        {
            // A decided battle stops action processing before any further activity is looked up.
            if (GetCombatRules().KindIdWinner(GetCombatData()) != KindID.None)
            {
                _fsmDispatcher.BackToPreviousState();
                return;
            }

            bool isBurn = false;
            // Each call moves the cursor one action forward, so repeated calls walk through the
            // remaining actions.
            BaseActivity activity = GetNextActivity(_actionCoordinate, out isBurn );

            if ( activity == null)
            {
                // Nothing is left to run for this kind, so participation-based targeting is
                // switched off before leaving.
                GetCombatRules().TurnOffTargetingWithParticipateByAction(_actionCoordinate.KindId, GetCombatData());
                _fsmDispatcher.BackToPreviousState();
                return;
            }
            
            // The burn check comes before the pin-down check, so a burn is handled even for a
            // pinned entity.
            if ( isBurn)
            {
                _fsmDispatcher.ChangeState( new BurnCombatState(_fsmDispatcher, _actionCoordinate ));
                return;
            }  
             
            KindData kindData = GetCombatData().KindDataForID(_actionCoordinate.KindId);
            // The entity is looked up by the id GetNextActivity wrote into the cursor, which may
            // be later than the one the search started from.
            CombatEntityData combatEntity = kindData.CombatEntityForId(_actionCoordinate.CombatEntityId);

            if (combatEntity.IsPinedDown)
            {
                _fsmDispatcher.ChangeState(new ExecutePinDownCombatState(_fsmDispatcher, _actionCoordinate));
                return;
            } 
            
            _fsmDispatcher.ChangeState(new ExecuteActivityCombatState(_fsmDispatcher, _actionCoordinate, activity));
        }
        
        
        /// <summary>
        /// Scans entities from the cursor's current one and returns the first activity that is
        /// forced, has a satisfied condition, or has all dice assigned (a burn). Example: the
        /// cursor is on entity 1 with ActionIndex 2, which becomes 3. Entity 1's actions 3 onward
        /// are tried, then entity 2 from action 0. Returns null when the entity is not found or
        /// nothing qualifies.
        /// </summary>
        protected BaseActivity GetNextActivity(ActionCoordinate actionCoordinate, out bool isBurn)
        {
            // Advancing first means the action returned last time is not offered again; the
            // lower-level indices restart at 0 for the new action.
            _actionCoordinate.ActionIndex += 1 ;
            _actionCoordinate.ActivityIndex = 0;
            _actionCoordinate.ConditionIndex = 0;
            _actionCoordinate.EffectIndex = 0;
            _actionCoordinate.BonusIndex = 0;
            _actionCoordinate.BonusEffectIndex = 0;

            // Targets of the previous action are cleared before the search, so none carry into the
            // next one.
            GetCombatData().CurrentCombatEntityIdActionTargets.Clear();
            GetCombatData().CurrentKindIdActionTargets.Clear();

            isBurn = false;
            
            int currentEnityIndex = GetCombatData().CombatEntityIndex(actionCoordinate.KindId, actionCoordinate.CombatEntityId);

            // -1 means the cursor's entity is not in this kind, which ends the search.
            if ( currentEnityIndex == -1)
            {
                return null;
            } 

            int currentActionIndex = actionCoordinate.ActionIndex;
            int currentActivityIndex = actionCoordinate.ActivityIndex;
            KindData kindData = GetCombatData().KindDataForID(_actionCoordinate.KindId);
            for (int i = currentEnityIndex; i < kindData.CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = kindData.CombatEntities[i];

                for (int a = currentActionIndex; a < combatEntityData.Actions.Count; a++)
                {   
                    BaseAction action = combatEntityData.Actions[a];
                    
                    for (int j = currentActivityIndex; j < action.Activities.Count; j++)
                    {
                        BaseActivity activity = action.Activities[j];

                        // Forced activation skips the condition checks; the combat rules fill in
                        // the rest of the cursor instead of SetActionCoordinate.
                        if (activity.Activator.IsForcedToActivate)
                        {
                            actionCoordinate.CombatEntityId = combatEntityData.ID;
                            actionCoordinate.ActionIndex = a;

                            GetCombatRules().SetActionCoordinatesForForceActivation(actionCoordinate, GetCombatData());

                            return activity;
                        }

                        // Conditions are tried in order and the first satisfied one wins, with its
                        // index k recorded as ConditionIndex; conditions other than
                        // NoneActionCondition are judged against the activator's total value.
                        for (int k = 0; k < activity.Conditions.Count; k++)
                        {
                            BaseActionCondition condition = activity.Conditions[k];

                            // A NoneActionCondition has no threshold of its own, so it passes when
                            // the activator's requirements are met.
                            if (condition is NoneActionCondition)
                            {
                                if (activity.Activator.IsFulfillRequiments())
                                {
                                    SetActionCoordinate(actionCoordinate, combatEntityData.ID, a, j, k);
                                    return activity;
                                }
                            }
                            else if (condition.IsFulfil(activity.Activator.TotalValue()))
                            {
                                SetActionCoordinate(actionCoordinate, combatEntityData.ID, a, j, k);
                                return activity;
                            }
                        }

                        // No condition passed, but if every die slot is filled and at least one
                        // die exists, the activity is a burn, recorded with ConditionIndex -1.
                        if ( activity.Activator.IsAllDiceAssigned() && activity.Activator.DiceAssigned.Count > 0)
                        {
                            isBurn = true;
                            
                            SetActionCoordinate(actionCoordinate, combatEntityData.ID, a, j, -1);
                            return activity;
                        } 
                        
                    }

                    // Resetting the start indices means only the first action and entity resume
                    // partway; each later one is scanned from its start.
                    currentActivityIndex = 0; 
                }

                currentActionIndex = 0;
            } 
            
            // null tells Execute the kind has nothing left to run.
            return null;
        }

        /// <summary>
        /// Writes the four position fields of a match; the effect and bonus indices keep the 0 set
        /// at the start of GetNextActivity.
        /// </summary>
        private void SetActionCoordinate(ActionCoordinate actionCoordinate, string currentCombatId, int currentActionIndex,
            int currentActivityIndex, int currentConditionIndex)
        {
            actionCoordinate.CombatEntityId = currentCombatId;
            actionCoordinate.ActionIndex = currentActionIndex;
            actionCoordinate.ActivityIndex = currentActivityIndex;
            actionCoordinate.ConditionIndex = currentConditionIndex;
        }
    }
}
