/*
 * Opens the monster guide popup for one combat entity and adds a localized book subtitle. Open
 * looks up the entity's data by id through the factory. It passes the localized entity name as the
 * title and the guide's localized effect description as the message to the base popup, then fills
 * in the monster description. Initialize sets the subtitle after the base initialization.
 */
using System;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_GameMonsterGuide : UI_MonsterGuide
    {
        [SerializeField] private TMP_Text _bookSubtitle;

        protected override void Initialize()
        {
            base.Initialize();

            _bookSubtitle.text = _hbdLocaleManager.GetString("STR_Guide_Subtitle");
        }

        public void Open(MonsterGuideData monsterGuideData, Action onClose)
        {
            // The title comes from the entity data's Name, not from the guide data itself.
            CombatEntityData combatEntityData = _combatEntityDataFactory.GetConcreteData(monsterGuideData.CombatEntityId);

            base.Open(new PopupData(
                _hbdLocaleManager.GetString(combatEntityData.Name),
                _hbdLocaleManager.GetString(monsterGuideData.EffectDescription),
                PopupType.Message), onClose);

            SetMonsterDescription(monsterGuideData);
        }
    }
}
