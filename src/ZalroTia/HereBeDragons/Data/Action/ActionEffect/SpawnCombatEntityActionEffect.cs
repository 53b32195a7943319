/*
 * Spawn effect that keeps a list of combat entity ids to spawn, with the first id as the default.
 * Given a list of ids already present, GetCombatEntityToSpawnLessOfDefault counts each spawnable
 * id in it and picks the one with the lowest count. Where counts tie, the earlier id in the list
 * wins, and the default wins a tie with the lowest count.
 */
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Action.ActionEffect
{
    public class SpawnCombatEntityActionEffect : BaseActionEffect
    {
        private List<string> _spawnCombatEntityIDs = new List<string>();
        private string _defaultCombatEntityId;
        private string _targetKindName;

        /// <summary>
        /// If 1 type is available then type must be the first type of the list
        /// </summary>
        public SpawnCombatEntityActionEffect(ActionRangeType newRange, ActionScopeType newActionScopeType,
            string newTargetKindName, List<string> newSpawnCombatEntityIDs) : base(newRange, newActionScopeType)
        {
            _targetKindName = newTargetKindName;
            _spawnCombatEntityIDs = newSpawnCombatEntityIDs;

            // The caller's list is stored by reference, so later changes to it show here. An empty
            // list makes this index throw.
            _defaultCombatEntityId = newSpawnCombatEntityIDs[0];
        }

        public string TargetKindName => _targetKindName;
        public List<string> SpawnCombatEntityTypes => _spawnCombatEntityIDs;

        public string GetRandomCombatEntityToSpawn()
        {
            return string.Empty;
        }

        /// <summary>
        /// Return kind with lowest number in the given list. If both are same return default kind.
        /// </summary>
        public string GetCombatEntityToSpawnLessOfDefault(List<string> combatEntityTypesToCompare)
        {
            // The 1000 start means an id is picked only if it occurs fewer than 1000 times;
            // otherwise currentSelectedKind stays empty.
            int lowestKindCount = 1000;
            int currentKindCount = 0;
            string currentSelectedKind = string.Empty;

            for (int i = 0; i < _spawnCombatEntityIDs.Count; i++)
            {
                currentKindCount = combatEntityTypesToCompare.FindAll(x => x == _spawnCombatEntityIDs[i]).Count;
                // Strict comparison keeps the earlier id on ties. Example: ids [A,B,C] against
                // [A,A,B] gives counts 2,1,0, so C is chosen.
                if (lowestKindCount > currentKindCount)
                {
                    lowestKindCount = currentKindCount;
                    currentSelectedKind = _spawnCombatEntityIDs[i];
                }
            }

            if (currentSelectedKind != _defaultCombatEntityId)
            {
                // The default replaces the choice when its own count equals the lowest count
                // found.
                if (lowestKindCount == combatEntityTypesToCompare.FindAll(x => x == _defaultCombatEntityId).Count)
                {
                    return _defaultCombatEntityId;
                }
            }

            return currentSelectedKind;
        }
    }
}
