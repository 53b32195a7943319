/*
 * Builds `CombatEntityData` from imported `EntityRaw` rows. Zenject injects the action factory and
 * import parser, then calls `Initialize`, which runs the base class import. `CreateConcreteData`
 * parses enum names from strings, looks up each action id and splits the results into setup and
 * regular actions by concrete type, parses the dice activator text, and passes everything to the
 * entity constructor.
 */
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation;
using ZalroTia.HereBeDragons.Data.Action.SetupAction;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using Google2u;
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using System;

namespace ZalroTia.HereBeDragons.Data.CombatEntity
{
    public class CombatEntityDataFactory : RawDataFactory<EntityRaw, CombatEntityData>, IInitializable
    {
        [Inject] private readonly CombatActionDataFactory _combatActionDataFactory;
        [Inject] private readonly ImportParser _importParser;
       
        public CombatEntityDataFactory() : base(true)
        {
            
        }

        public void Initialize()
        {
            ImportData();
        }
        
        protected override CombatEntityData CreateConcreteData(string id, EntityRaw rawData)
        {
            // `Enum.Parse` is case-sensitive here and throws `ArgumentException` when the string
            // names no member.
            CombatEntityType type = (CombatEntityType) Enum.Parse(typeof(CombatEntityType), rawData.Type);
            CombatEntitySubType subType = (CombatEntitySubType) Enum.Parse(typeof(CombatEntitySubType), rawData.SubType);

            Debug.Log(type);
            Debug.Log(rawData.SalvoAttackType);
            DamageActionEffectType salvoAttackType =
                (DamageActionEffectType) Enum.Parse(typeof(DamageActionEffectType), rawData.SalvoAttackType);

            List<BaseAction> actions = new List<BaseAction>();
            // Stays null when an entity has no setup actions, so `SetupActions` can be null;
            // `actions` is always a list.
            List<BaseAction> setupActions = null;
             
            for (int i = 0; i < rawData.Actions.Count; i++)
            {
                string actionId = rawData.Actions[i];
                var actionData = _combatActionDataFactory.GetConcreteData(actionId);
                Type actionDataType = actionData.GetType();
                // This is an exact type match, so subclasses of these types do not count. Actions
                // that are neither one of these types nor exactly `CombatActionData` are dropped
                // without notice.
                if (actionDataType == typeof(HiveSetup) || actionDataType == typeof(ParticipateByAction) || actionDataType == typeof(LifeLink) || actionDataType == typeof(Swarm))
                {
                    if (setupActions == null)
                    {
                        setupActions = new List<BaseAction>();
                    }

                    setupActions.Add(actionData);
                }
                else if (actionData.GetType() == typeof(CombatActionData))
                {
                    actions.Add(actionData);
                }
            }
            
            List<DiceActivator> extendedAttacks = _importParser.ParseDiceActivatorList(rawData.ExtendedAttacks);
            List<DiceActivator> extendedDefences = _importParser.ParseDiceActivatorList(rawData.ExtendedDefences);
            // Upgrade caps are passed as-is; a -1 in the raw data falls back to the starting
            // values inside the constructor.
            CombatEntityData cData = new CombatEntityData(rawData.ID, rawData.Name, type, subType,
                rawData.CurrentHealth, rawData.MaximalHealth, salvoAttackType,
                rawData.BaseAttack, rawData.BaseDefence, rawData.MaximalExtends,
                extendedAttacks, extendedDefences,
                actions, setupActions, rawData.MaximalHealthToUpgrade,
                rawData.MaximalBaseAttackToUpgrade, rawData.MaximalBaseDefenceToUpgrade);

            return cData;
        }
    }
}
