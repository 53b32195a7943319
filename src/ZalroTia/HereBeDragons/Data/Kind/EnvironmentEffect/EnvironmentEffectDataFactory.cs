/*
 * Turns imported environment effect rows into effect objects. Initialize runs ImportData, and the
 * base class calls CreateConcreteData for each row, which parses the row's EffectType text and
 * dispatches to a Create method. Only the health-impact branch reads further row columns, and the
 * other branches build stateless objects that differ only by subtype.
 */
using Google2u;
using ZalroTia.Import;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect
{
    public class EnvironmentEffectDataFactory : RawDataFactory<EnvironmentEffectRaw, BaseEnvironmentEffectData>, IInitializable
    {
        public EnvironmentEffectDataFactory() : base(true)
        {
        }

        public void Initialize()
        {
            ImportData();
        }

        protected override BaseEnvironmentEffectData CreateConcreteData(string id, EnvironmentEffectRaw rawData)
        {
            // Enum.Parse throws ArgumentException when the text names no EnvironmentEffectType
            // member.
            EnvironmentEffectType effectType = (EnvironmentEffectType)Enum.Parse(typeof(EnvironmentEffectType), rawData.EffectType);

            if(effectType == EnvironmentEffectType.Offering)
            {
                return CreateOfferingEffect();
            }
            else if(effectType == EnvironmentEffectType.HealthImpact)
            {
                // Passes the row's four health columns through unchanged. They form two parallel
                // pairs of type list and amount list.
                return CreateHealthImpact(
                    rawData.TypeIncreaseHealth, rawData.HowMuchIncreaseHealth
                    , rawData.TypeDecreaseHealth, rawData.HowMuchDecreaseHealth
                );
            }
            else if(effectType == EnvironmentEffectType.StatsRandomImpact)
            {
                return CreateStatsRandomImpactEffect();
            }
            else if(effectType == EnvironmentEffectType.PhaseRandomImpact)
            {
                return CreatePhaseRandomImpactEffect();
            }
            else if(effectType == EnvironmentEffectType.DiceRandomImpact)
            {
                return CreateDiceRandomImpactEffect();
            }
            else if(effectType == EnvironmentEffectType.EveryTurnImpact)
            {
                return CreateEveryTurnImpactEffect();
            }

            // Reached for a parsed type that has no branch above, and returns null.
            return null;
        }

        /// <summary>
        /// Each of these methods returns a fresh instance, and these subtypes take no arguments.
        /// </summary>
        public BaseEnvironmentEffectData CreateOfferingEffect()
        {
            return new OfferingEnvironmentEffectData();
        }

        public BaseEnvironmentEffectData CreateStatsRandomImpactEffect()
        {
            return new StatsRandomImpactEnvironmentEffectData();
        }

        public BaseEnvironmentEffectData CreatePhaseRandomImpactEffect()
        {
            return new PhaseRandomImpactEnvironmentEffectData();
        }
        public BaseEnvironmentEffectData CreateDiceRandomImpactEffect()
        {
            return new DiceRandomImpactEnvironmentEffectData();
        }

        public BaseEnvironmentEffectData CreateEveryTurnImpactEffect()
        {
            return new EveryTurnImpactEnvironmentEffectData();
        }

        /// <summary>
        /// Each type list pairs by index with its amount list. For example, types [A, B] with
        /// amounts [3, 5] give {A:3, B:5}. A repeated type keeps the later amount, because the
        /// indexer overwrites it. Each amount list must be at least as long as its type list, or
        /// the indexing throws.
        /// </summary>
        public BaseEnvironmentEffectData CreateHealthImpact(List<string> typesToIncrease, List<int> increase, List<string> typesToDecrease, List<int> decrease)
        {
            Dictionary<CombatEntity.CombatEntityType, int> increaseHealth = new Dictionary<CombatEntity.CombatEntityType, int>();

            for(int increaseIterator = 0; increaseIterator < typesToIncrease.Count; ++increaseIterator)
            {
                // Type names must match CombatEntityType members exactly, or Parse throws.
                CombatEntity.CombatEntityType combatEntityType = (CombatEntity.CombatEntityType)Enum.Parse(typeof(CombatEntity.CombatEntityType), typesToIncrease[increaseIterator]);
                increaseHealth[combatEntityType] = increase[increaseIterator];
            }

            Dictionary<CombatEntity.CombatEntityType, int> decreaseHealth = new Dictionary<CombatEntity.CombatEntityType, int>();

            for(int decreaseIterator = 0; decreaseIterator < typesToDecrease.Count; ++decreaseIterator)
            {
                CombatEntity.CombatEntityType combatEntityType = (CombatEntity.CombatEntityType)Enum.Parse(typeof(CombatEntity.CombatEntityType), typesToDecrease[decreaseIterator]);
                decreaseHealth[combatEntityType] = decrease[decreaseIterator];
            }

            return new HealthImpactEnvironmentEffectData(increaseHealth, decreaseHealth);
        }
    }
}
