/*
 * Walks the kinds in turn order during the action phase: the first Execute starts with the first
 * entry of KindOrder, and later calls ask the combat rules for the kind after CurrentKindID. Each
 * chosen kind is stored as CurrentKindID and handed to a new KindExecuteActionCombatState. When
 * the rules return KindID.None, the state returns to the previous one.
 */
using System;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Action.ActionCondition;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Action
{
    public class MainExecuteActionCombatState : CombatState
    {                                   

        private bool _isStarted;

        public MainExecuteActionCombatState(FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
        }

        public override void Execute()
        {
            KindID kindId = KindID.None;
            
            if ( !_isStarted)
            {
                // Assumes KindOrder has at least one entry.
                kindId = GetCombatData().KindOrder[0];
                _isStarted = true;
            }
            else
            {    
                kindId = GetCombatRules().NextKindIdForCombatKinds(GetCombatData().CurrentKindID, GetCombatData());

                if (kindId == KindID.None)
                {
                    _fsmDispatcher.BackToPreviousState();
                    return;
                }
            }

            GetCombatData().CurrentKindID = kindId;
            _fsmDispatcher.ChangeState(new KindExecuteActionCombatState(_fsmDispatcher, GetCombatData().CurrentKindID));
        }
        
    }
}
