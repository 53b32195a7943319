/*
 * Brings entities from a cemetery list back into combat, one per Execute. Each call adds the next
 * entry through the rules, clears recorded heals, removes all modifier effects aimed at that
 * entity, and advances the index. The state stays current between calls and, once the index passes
 * the end of the list, returns to the previous state. Its constructor marks the subphase as
 * Resurrection.
 */
using Evsalor.Fsm.Player;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.Data.Combat;
using Evsalor.Fsm.Request;
using System.Collections.Generic;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Request;
using System;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;

namespace ZalroTia.HereBeDragons.Logic.Combat.Phase.Booty
{
    public class BootyResurrectionCombatState : CombatState
    {
        /// <summary>
        /// Static, so every instance writes into the same coordinate object.
        /// </summary>
        private static InteractionCoordinate s_interactionCoordinateHelper = new InteractionCoordinate();
        private List<CemeteryEntityData> _cemeteryCemeteryEntityDatas;
        private int _currentcemeteryCemeteryEntityData;
        public BootyResurrectionCombatState(List<CemeteryEntityData> cemeteryCemeteryEntityDatas, FsmDispatcher newFsmDispatcher) : base(newFsmDispatcher)
        {
            _cemeteryCemeteryEntityDatas = cemeteryCemeteryEntityDatas;
            _currentcemeteryCemeteryEntityData = 0;
            GetCombatData().CombatSubphase = CombatSubphaseType.Resurrection;
        }

        public override void Execute()
        {
            // With an empty list the first call returns straight away.
            if (_currentcemeteryCemeteryEntityData < _cemeteryCemeteryEntityDatas.Count)
            {
                GetCombatRules().AddCombatEntityFromCementary(GetCombatData(), _cemeteryCemeteryEntityDatas[_currentcemeteryCemeteryEntityData]);

                GetCombatData().Heals.Clear();
                KindData kindData = _cemeteryCemeteryEntityDatas[_currentcemeteryCemeteryEntityData].EntityData.KindOwner;

                // The destination kind comes from the entity's KindOwner and the destination id
                // from the entity's own ID, pointing the removal at this one entity.
                s_interactionCoordinateHelper.DestinationKindId = kindData.KindID;
                s_interactionCoordinateHelper.DestinationCombatId = _cemeteryCemeteryEntityDatas[_currentcemeteryCemeteryEntityData].EntityData.ID;
                GetCombatRules().RemoveAllModifierEffects(s_interactionCoordinateHelper, GetCombatData());
                // Advancing after the work means the next Execute handles the following entry; for
                // a list of 2, calls three and later return.
                _currentcemeteryCemeteryEntityData++;
            }
            else
            {
                _fsmDispatcher.BackToPreviousState();
            }
        }
    }
}
