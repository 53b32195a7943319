/*
 * Builds the CombatData for a combat from the campaign's current scenario. Create resets the
 * entity and mate ID counters and, in Standard mode only, turns each kind key and environment key
 * into a KindData filled with its combat entities. Each entity's setup actions then add modifiers
 * and hive data, and mankind kinds receive generated mates and the scenario captain. Finally, the
 * kinds and the scenario's board positions go to the board factory. Dependencies are injected by
 * Zenject, while the configuration comes from the constructor or Setup and must be set before
 * Create.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.ActionModifier;
using ZalroTia.HereBeDragons.Data.Action.SetupAction;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Main.Combat;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Combat
{
    public class CombatDataFactory : IFactory<CombatData>, IInitializable
    {
        /// <summary>
        /// Supplies the current scenario that Create builds from.
        /// </summary>
        [Inject]
        private CampaignManager _campaignManager = null;
        /// <summary>
        /// Resolves the KindData for each scenario kind key and environment key.
        /// </summary>
        [Inject]
        private KindDataFactory _kindDataFactory = null;
        [Inject]
        private CombatActionDataFactory _combatActionDataFactory = null;
        /// <summary>
        /// Resolves each combat entity key; a null result makes CreateKindDatas skip that entity.
        /// </summary>
        [Inject]
        private CombatEntityDataFactory _combatEntityDataFactory = null;
        [Inject]
        private CombatBoardFactory _combatBoardFactory = null;
        [Inject]
        private EnvironmentEffectDataFactory _environmentEffectDataFactory = null;

        /// <summary>
        /// Assigned by the constructor and replaceable through Setup. Create calls IsSet on it, so
        /// it must be non-null by then.
        /// </summary>
        private CombatConfiguration _combatConfiguration = null;

        private CombatDataFactory(CombatConfiguration newCombatConfiguration)
        {
            Setup(newCombatConfiguration);
        }

        public void Setup(CombatConfiguration newCombatConfiguration)
        {
            _combatConfiguration = newCombatConfiguration;
        }

        public void Initialize()
        {
        }
        
        /// <summary>
        /// Both RestartId calls come first, before any CombatEntityData or MateData of this combat
        /// is created. A configuration without the Standard flag makes Create return null.
        /// </summary>
        public CombatData Create()
        {
            CombatEntityData.RestartId();
            MateData.RestartId();
            if (_combatConfiguration.IsSet(CombatConfigurationMode.Standard)) 
            {
                return StandardCombatData(_campaignManager.GetCurrentScenarioData());
            }  
            return null;
        }

        /// <summary>
        /// Kinds are created before the board because the board factory takes the finished kind
        /// list together with the scenario's entity board positions.
        /// </summary>
        protected CombatData StandardCombatData(ScenarioData scenarioData)
        {
            List<KindData> kindDatas = CreateKindDatas(scenarioData);

            CombatBoardData combatBoardData = _combatBoardFactory.CombatBoard1_1(kindDatas, scenarioData.EntityBoardPositions);

            CombatData theNewCombatData = new CombatData(combatBoardData, kindDatas);

            return theNewCombatData;
        }

        /// <summary>
        /// Capacity is the number of kind keys plus environment keys, since each key adds exactly
        /// one KindData. Kinds come first, in the order the Keys collection yields them, then
        /// environments in list order. Example: two kind keys and one environment give a list of
        /// three entries.
        /// </summary>
        public List<KindData> CreateKindDatas(ScenarioData scenarioData)
        {
            List<KindData> kindDatas = new List<KindData>(scenarioData.KindsAndCombatEntities.Keys.Count + scenarioData.Environments.Count);
            
            foreach (string key in scenarioData.KindsAndCombatEntities.Keys)
            {
                KindData kindData = _kindDataFactory.GetConcreteData(key);
                for (int i = 0; i < scenarioData.KindsAndCombatEntities[key].Count; i++)
                {
                    string combatEntityDataKey = scenarioData.KindsAndCombatEntities[key][i];
                    CombatEntityData combatEntityData = _combatEntityDataFactory.GetConcreteData(combatEntityDataKey);
                    {
                        if (combatEntityData != null)
                        {
                            kindData.CombatEntities.Add(combatEntityData);
                            // KindOwner must be set before the setup actions run, because the hive
                            // setup reads and updates the owner kind's hive table.
                            combatEntityData.KindOwner = kindData;

                            
                            // Execute the setup action
                            if (combatEntityData.SetupActions != null)
                            {
                                ExecuteSetupActions(combatEntityData);
                            }
                        }
                    }
                }

                // Mates are built only after all of this kind's entities are attached, since one
                // mate is made per action of each attached entity. RefreshMatesAndActions runs
                // last, after both mates and captain are set.
                if (kindData is MankindData)
                {
                    MankindData mankindData = (kindData as MankindData);
                    mankindData.MateDatas.AddRange(CreateMataDatas(kindData.CombatEntities));
                    mankindData.CaptainData = scenarioData.CaptainData;

                    mankindData.RefreshMatesAndActions();
                }

                kindDatas.Add(kindData);
            }

            // Each environment adds at most one entity to its kind. The same key is used to look
            // up both the KindData and the CombatEntityData.
            foreach (string key in scenarioData.Environments)
            {
                KindData kindData = _kindDataFactory.GetConcreteData(key);
                CombatEntityData combatEntityData = _combatEntityDataFactory.GetConcreteData(key);
                {
                    if (combatEntityData != null)
                    {
                        kindData.CombatEntities.Add(combatEntityData);
                        combatEntityData.KindOwner = kindData;

                        // Execute the setup action
                        if (combatEntityData.SetupActions != null)
                        {
                            ExecuteSetupActions(combatEntityData);
                        }
                    }
                }

                kindDatas.Add(kindData);
            }

            return kindDatas;
        }

        /// <summary>
        /// Creates one mate per action of every entity, each with a freshly randomized character
        /// and appearance. Example: entities with 3 and 2 actions give 5 mates, ordered by entity
        /// and then by action. The last constructor argument is always null here.
        /// </summary>
        protected List<MateData> CreateMataDatas(List<CombatEntityData> combatEntityDatas)
        {
            List<MateData> mateDatas = new List<MateData>();
            for (int j = 0; j < combatEntityDatas.Count; j++)
            {
                for (int k = 0; k < combatEntityDatas[j].Actions.Count; k++)
                {
                    MateData mateData = new MateData(
                        new CharacterData(), 
                        new CharacterAppearanceData(), 
                        combatEntityDatas[j].Actions[k], 
                        null);
                    mateData.Character.RandomizeData();
                    mateData.CharacterAppearance.RandomizeAppearance(true);
                    mateDatas.Add(mateData);
                }
            }

            return mateDatas;
        }

        #region Setup Actions

        /// <summary>
        /// execute each setup actions depend on type
        /// </summary>
        /// <param name="combatEntityData"></param>
        private void ExecuteSetupActions(CombatEntityData combatEntityData)
        {
            // Each setup action is matched against the four known types in this order, and only
            // the first match runs; actions of any other type are skipped. An entity with several
            // setup actions receives the modifiers of all of them.
            for (int i = 0; i < combatEntityData.SetupActions.Count; i++)
            {
                if (combatEntityData.SetupActions[i] is HiveSetup)
                {
                    ExecuteHiveSetupAction(combatEntityData, (combatEntityData.SetupActions[i] as HiveSetup));
                }
                else if (combatEntityData.SetupActions[i] is ParticipateByAction)
                {
                    ExecuteParticipateByAction(combatEntityData, (combatEntityData.SetupActions[i] as ParticipateByAction));
                }
                else if (combatEntityData.SetupActions[i] is LifeLink)
                {
                    ExecuteLifeLink(combatEntityData, (combatEntityData.SetupActions[i] as LifeLink));
                }
                else if (combatEntityData.SetupActions[i] is Swarm)
                {
                    ExecuteSwarm(combatEntityData, (combatEntityData.SetupActions[i] as Swarm));
                }
            }
        }

        /// <summary>
        /// Add the hive data to the kind and add the modifiers to the combatentity data
        /// </summary>
        /// <param name="combatEntityData"></param>
        /// <param name="hiveSetupCombatActionData"></param>
        private void ExecuteHiveSetupAction(CombatEntityData combatEntityData, HiveSetup hiveSetupCombatActionData)
        {
            List<string> combatActionIds = null;
            // If the combateEntity don't has hive data, add the data with the specific combatAction stunnedCombatActionIds
            // Else only add the combat Entity without additional combat Action
            if (!combatEntityData.KindOwner.Hives.ContainsKey(hiveSetupCombatActionData.EntityType))
            {
                if (combatActionIds == null)
                    combatActionIds = new List<string>();

                combatActionIds.AddRange(hiveSetupCombatActionData.StunnedCombatActionIds);
            }

            // Example: for two entities sharing one hive type, the first call passes the stunned
            // action ID list and the second passes null, yet both entity IDs are added under that
            // type.
            combatEntityData.KindOwner.AddHiveData(hiveSetupCombatActionData.EntityType, combatEntityData.ID, combatActionIds);
            
            // Add the modifier
            combatEntityData.BaseModifiers.Add(new HiveMemberModifier());
        }

        /// <summary>
        /// Add the modifiers to be always activate when the combatantity participate in a combat action
        /// </summary>
        /// <param name="combatEntityData"></param>
        /// <param name="participateByAction"></param>
        private void ExecuteParticipateByAction(CombatEntityData combatEntityData, ParticipateByAction participateByAction)
        {
            // SalvoForbidden is overwritten with ParticipateByAction, whatever it held before.
            combatEntityData.BaseModifiers.Add(new ParticipateByActionModifier());
            combatEntityData.BaseModifiers.Add(new NotTargetForEnemyModifier());
            combatEntityData.SalvoForbidden = SalvoForbiddenType.ParticipateByAction;
        }

        /// <summary>
        /// Give the possibility for the combategEntity to transfer damages to other the user of the combat action
        /// </summary>
        /// <param name="combatEntityData"></param>
        /// <param name="liveLink"></param>
        private void ExecuteLifeLink(CombatEntityData combatEntityData, LifeLink liveLink)
        {
            combatEntityData.BaseModifiers.Add(new LifeLinkModifier());
        }

        /// <summary>
        /// Give the possibility for the combatEntity to contribute in every combat action
        /// </summary>
        /// <param name="combatEntityData"></param>
        /// <param name="swarm"></param>
        private void ExecuteSwarm(CombatEntityData combatEntityData, Swarm swarm)
        {
            combatEntityData.BaseModifiers.Add(new SwarmModifier());
        }
        #endregion        
    }
}
