/*
 * Stores per-type health changes for an environment effect in two maps from combat entity type to
 * amount. Both lookups return zero for a type with no entry, and the decrease lookup also has a
 * fallback keyed by None.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect
{
    public class HealthImpactEnvironmentEffectData : BaseEnvironmentEffectData
    {
        private Dictionary<CombatEntityType, int> _increaseHealth;
        private Dictionary<CombatEntityType, int> _decreaseHealth;

        public HealthImpactEnvironmentEffectData(Dictionary<CombatEntityType, int> newIncreaseHealth, Dictionary<CombatEntityType, int> newDecreaseHealth)
        {
            // Both dictionaries are stored as passed, not copied, so later changes made by the
            // caller show through here.
            _increaseHealth = newIncreaseHealth;
            _decreaseHealth = newDecreaseHealth;
        }

        public int IncreaseHealthForKindData(CombatEntityType combatEntityType)
        {
            int health = 0;

            if(_increaseHealth.ContainsKey(combatEntityType))
            {
                health = _increaseHealth[combatEntityType];
            }

            return health;
        }

        public int DecreaseHealthForKindData(CombatEntityType combatEntityType)
        {
            int health = 0;

            // A decrease keyed by None applies to every type that has no increase of its own.
            if(_decreaseHealth.ContainsKey(CombatEntityType.None) && !_increaseHealth.ContainsKey(combatEntityType))
            {
                // For example, with decrease {None:2, X:4} and increase {X:1}, type X gets 4
                // through the second branch. A type Y that appears in neither map gets 2. A type
                // that appears only in the increase map gets 0.
                health = _decreaseHealth[CombatEntityType.None];
            }
            else if(_decreaseHealth.ContainsKey(combatEntityType))
            {
                health = _decreaseHealth[combatEntityType];
            }

            return health;
        }
    }
}
