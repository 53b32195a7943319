/*
 * Setup action with no activities that stores a combat entity type and a list of combat action
 * ids, both parsed from the setup text.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Action.SetupAction
{
    public class HiveSetup : CombatActionData
    {
        private CombatEntityType _combatEntityType;
        private List<string> _stunnedCombatActionIds;

        public HiveSetup(string newName, CombatEntityType newCombatEntityType,
            List<string> newStunnedCombatActionIds) : base(newName, ActionSetupType.HiveSetup, null)
        {
            _combatEntityType = newCombatEntityType;
            _stunnedCombatActionIds = newStunnedCombatActionIds;
        }

        public CombatEntityType EntityType => _combatEntityType;
        public List<string> StunnedCombatActionIds => _stunnedCombatActionIds;
    }
}
