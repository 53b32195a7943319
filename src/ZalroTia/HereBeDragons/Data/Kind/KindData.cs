/*
 * Holds the state of one kind: its id, name, subtype, player profile, owned combat entities and
 * hive groupings by combat entity type. Entities are added and removed through virtual methods so
 * subclasses can keep related data in step. Lookups find entities by id, by an action they hold,
 * or by position. Dice eligibility is judged per activity by an overridable rule and rolled up
 * into a count of entities. Save and load are virtual hooks that subclasses call before handling
 * their own fields.
 */
using Data.Player;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity.DiceActivation.DiceActivatorRequiment;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Player;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    public class KindData : IDataSerializable
    {
        private KindID _kindID;
        private PlayerProfileData _playerProfileData;
        private List<CombatEntityData> _combatEntities = new List<CombatEntityData>();
        private string _name;
        private KindSubType _subType;

        /// <summary>
        /// One HiveData per combat entity type, created on demand by AddHiveData.
        /// </summary>
        private Dictionary<CombatEntityType, HiveData> _hives = new Dictionary<CombatEntityType, HiveData>();

        public KindData(KindID newKindID, string newName, KindSubType newSubType, PlayerProfileData newPlayerProfile)
        {
            _kindID = newKindID;
            _name = newName;
            _subType = newSubType;
            _playerProfileData = newPlayerProfile;

            for (int i = 0; i < _combatEntities.Count; i++)
            {
                _combatEntities[i].KindOwner = this;
            }
        }

        public Dictionary<CombatEntityType, HiveData> Hives
        {
            get { return _hives; }
        }

        /// <summary>
        /// True only for a non-empty list with no SumDiceActivatorRequirement in it; subclasses may
        /// override which requirement sets qualify.
        /// </summary>
        protected virtual bool AreRequirementsProperForDice(List<BaseDiceActivatorRequirement> baseRequirements)
        {
            var mankindSumDiceRequirement = baseRequirements.Find(x => x is SumDiceActivatorRequirement);
            return mankindSumDiceRequirement == null && baseRequirements.Count > 0;
        }

        /// <summary>
        /// Each entity adds at most one, if any activity of any of its actions passes the rule.
        /// Example: entity A with two qualifying activities and entity B with none give 1.
        /// </summary>
        public int GetCombatEntitesWithDiceRequirementsCount()
        {
            int retVal = 0;
            int actionsWithDiceRequirement = 0;
            for (int i = 0; i < CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = CombatEntities[i];
                for (int j = 0; j < combatEntityData.Actions.Count; j++)
                {
                    BaseAction action = combatEntityData.Actions[j];
                    for (int k = 0; k < action.Activities.Count; k++)
                    {
                        if (AreRequirementsProperForDice(action.Activities[k].Activator.DiceRequirements))
                        {
                            actionsWithDiceRequirement++;
                        }
                    }
                }

                if (actionsWithDiceRequirement > 0)
                {
                    retVal++;
                    actionsWithDiceRequirement = 0;
                }
            }

            return retVal;
        }

        public KindID KindID
        {
            get { return _kindID; }
        }

        public PlayerProfileData ProfileData
        {
            get { return _playerProfileData; }
        }

        public List<CombatEntityData> CombatEntities
        {
            get { return _combatEntities; }
        }

        public string Name
        {
            get { return _name; }
        }

        public KindSubType SubType
        {
            get { return _subType; }
        }

        /// <summary>
        /// Index of the first entity whose action list holds this action, compared with ==, or -1
        /// if no entity holds it.
        /// </summary>
        public int CombatEntityIndexForAction(BaseAction action)
        {
            for (int i = 0; i < _combatEntities.Count; i++)
            {
                int actionIndex = _combatEntities[i].Actions.FindIndex(x => x == action);
                if (actionIndex != -1)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Virtual so MankindData can drop the mates tied to the entity's actions first.
        /// </summary>
        public virtual void RemoveCombatEntity(CombatEntityData combatEntityData)
        {
            _combatEntities.Remove(combatEntityData);
        }

        public virtual void AddCombatEntity(CombatEntityData combatEntityData)
        {
            _combatEntities.Add(combatEntityData);
        }

        /// <summary>
        /// Null when no ID matches; CombatEntityIndexForId gives -1 in that case.
        /// </summary>
        public CombatEntityData CombatEntityForId(string combatEntityId)
        {
            return _combatEntities.Find(x => x.ID == combatEntityId);
        }

        public int CombatEntityIndexForId(string combatEntityId)
        {
            return _combatEntities.FindIndex(x => x.ID == combatEntityId);
        }

        /// <summary>
        /// Writes nothing at this level; anything added here would come before the subclass fields
        /// in the stream.
        /// </summary>
        public virtual void SaveData(Stream stream, BinaryFormatter bformatter)
        {
        }

        public virtual void LoadData(Stream stream, BinaryFormatter bformatter)
        {
        }

        /// <summary>
        /// Creates the hive for a type on first use, then appends the member id. Actions are copied
        /// only while the hive has none, so the first non-null list wins: adding with [a,b] and
        /// later with [c] leaves [a,b].
        /// </summary>
        public void AddHiveData(CombatEntityType combatEntityType, string hiveMemberId, List<string> hiveActions = null)
        {
            HiveData hiveData = null;
            if (!_hives.ContainsKey(combatEntityType))
            {
                hiveData = new HiveData();
                _hives[combatEntityType] = hiveData;
            }
            else
            {
                hiveData = _hives[combatEntityType];
            }

            hiveData.Members.Add(hiveMemberId);
            if (hiveActions != null && hiveData.Actions.Count == 0)
            {
                hiveData.Actions.AddRange(hiveActions);
            }
        }

        public override string ToString()
        {
            return "GenericKind";
        }
    }
}
