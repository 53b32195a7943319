/*
 * Ends expired poisons for one kind's combat entities. The entity list is either the one passed in
 * or, when that is null, every entity of the kind at construction time. Execute clears the shared
 * ExpiredCombatEntityIds list, lets the combat rules expire poisons and fill it, then returns to
 * the previous state.
 */
using System.Collections.Generic;
using UnityEngine;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat;

namespace ZalroTia.HereBeDragons.Logic.Combat.State.Phase.Action
{
    
    public class PoisonExpiredCombatState : CombatState
    {
        
        /// <summary>
        /// Static, so it is shared by all instances and holds only the latest run's results.
        /// </summary>
        private static List<string> _expiredCombatEntityIds = new List<string>();

        private KindID _kindId;
        
        private List<string> _combatEntitiesToProcess;
        
        public PoisonExpiredCombatState( FsmDispatcher newFsmDispatcher, KindID newKindId, List<string> newCombatEntitiesToProcess = null) : base(newFsmDispatcher)
        {
            _kindId = newKindId;

            if (newCombatEntitiesToProcess != null)
            {
                // A supplied list is used as is, by reference; an empty list means no entity is
                // processed.
                _combatEntitiesToProcess = newCombatEntitiesToProcess;
            }
            else
            {
                // The ids are captured now, so entities added to the kind later are not included.
                _combatEntitiesToProcess = new List<string>();
                
                KindData kindData = GetCombatData().KindDataForID( newKindId);

                for (int i = 0; i < kindData.CombatEntities.Count; i++)
                {
                    _combatEntitiesToProcess.Add( kindData.CombatEntities[i].ID);
                }
            }
        }

        public List<string> ExpiredCombatEntityIds
        {
            get
            {
                return _expiredCombatEntityIds;
            }
        }

        public KindID KindId
        {
            get
            {
                return _kindId;
            }
        }

        public override void Execute()
        {
            _expiredCombatEntityIds.Clear();
            
            GetCombatRules().ExpirePoison(KindId, _combatEntitiesToProcess, _expiredCombatEntityIds, GetCombatData());
            
            _fsmDispatcher.BackToPreviousState();
        }
    }
}
