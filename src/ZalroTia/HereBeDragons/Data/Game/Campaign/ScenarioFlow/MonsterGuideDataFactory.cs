/*
 * Builds MonsterGuideData records from MonsterGuideRaw rows when Initialize runs the base
 * factory's import.
 */
using System;
using Google2u;
using ZalroTia.HereBeDragons.View;
using ZalroTia.Import;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class MonsterGuideDataFactory : RawDataFactory<Google2u.MonsterGuideRaw, MonsterGuideData>, IInitializable
    {
        public MonsterGuideDataFactory()
            : base(false)
        {
        }

        public void Initialize()
        {
            ImportData();
        }

        /// <summary>
        /// Copies the row fields and uses the row key as the record id; the sprite column must name
        /// an HBDSpriteID member, or Enum.Parse throws.
        /// </summary>
        protected override MonsterGuideData CreateConcreteData(String id, MonsterGuideRaw rawData)
        {
            int chapterNumber = rawData.ChapterNumber;
            string scenarioId = rawData.ScenarioId;
            string combatEntityId = rawData.CombatEntityId;
            HBDSpriteID effectSpriteId = (HBDSpriteID)Enum.Parse(typeof(HBDSpriteID), rawData.EffectSpriteId);
            string effectDescription = rawData.EffectDescription;
            string lore = rawData.Lore;
            string effectId = rawData.EffectId;

            return new MonsterGuideData(id, chapterNumber, scenarioId, combatEntityId, effectSpriteId, effectDescription, lore, effectId);
        }
    }
}
