/*
 * Extends KindData with the mankind side's resources, command points, chest dice pool, captain,
 * mates and command point abilities. Mates are paired one-to-one with the actions of the combat
 * entities, and two dictionaries hold that pairing in both directions. RefreshMatesAndActions
 * rebuilds the pairing, and lookups and entity removal depend on it having run. SaveData writes
 * chest dice, ability state, combat entities and mates in a fixed order. The versioned LoadData
 * overload reads them back in that order, matching stored items to existing ones by raw id or
 * action name.
 */
using Data.Player;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Action.Activity;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Player;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    [global::System.Serializable]
    public class MankindData : KindData
    {
        /// <summary>
        /// Unity's Header attribute groups these public fields under a heading in the inspector;
        /// the values here are the defaults each new instance gets.
        /// </summary>
        [Header("Resources")]
        public int Crew = 100;
        public int Money = 10000;
        public int Food = 100;

        private CommandPointsData _commandPoints;
        private int _beginCountIncreasingCommandPoints;
        private int _beginFrequencyIncreasingCommandPoints;
        private bool _isCommandPointsAbilitiesDisabled;
        private ChestDicePool _chestDicePool;

        private CaptainData _captainData;
        private List<MateData> _mateDatas = new List<MateData>();
        /// <summary>
        /// Kept as mirror images of each other: each entry in one has its reverse in the other.
        /// They are filled only by RefreshMatesAndActions and pruned by RemoveCombatEntity.
        /// </summary>
        private Dictionary<MateData, BaseAction> _mateToAction = new Dictionary<MateData, BaseAction>();
        private Dictionary<BaseAction, MateData> _actionToMate = new Dictionary<BaseAction, MateData>();

        private List<CommandPointsAbilityData> _commandPointsAbilities = new List<CommandPointsAbilityData>();

        public MankindData(KindID newKindID,
             string newName,
             KindSubType newSubType,
             PlayerProfileData newPlayerProfile,
             int newCurrentCommandPoints,
             int newMaximalCommandPoints,
             int newCountIncreasingCommandPointInCombat,
             int newFrequencyIncreasingCOmmandPointInCombat) : base(newKindID, newName, newSubType, newPlayerProfile)
        {
            _commandPoints = new CommandPointsData(newCurrentCommandPoints, newMaximalCommandPoints);
            _beginCountIncreasingCommandPoints = newCountIncreasingCommandPointInCombat;
            _beginFrequencyIncreasingCommandPoints = newFrequencyIncreasingCOmmandPointInCombat;
            _chestDicePool = new ChestDicePool();
        }

        public ChestDicePool ChestDicePool
        {
            get { return _chestDicePool; }
        }

        public List<MateData> MateDatas
        {
            get { return _mateDatas; }
        }

        public CommandPointsData CommandPoints
        {
            get
            {
                return _commandPoints;
            }
        }

        public CaptainData CaptainData
        {
            get
            {
                return _captainData;
            }

            set
            {
                _captainData = value;
            }
        }

        public List<CommandPointsAbilityData> CommandPointsAbilities
        {
            get
            {
                return _commandPointsAbilities;
            }
        }

        public bool IsCommandPointsAbilitiesDisabled
        {
            get
            {
                return _isCommandPointsAbilitiesDisabled;
            }

            set
            {
                _isCommandPointsAbilitiesDisabled = value;
            }
        }

        /// <summary>
        /// Returns mates in the entity's action order. The indexer throws KeyNotFoundException for
        /// any action without a mate, so the maps must be refreshed first.
        /// </summary>
        public List<MateData> GetMateDatasByCombatEntity(CombatEntityData combatEntityData)
        {
            List<MateData> matesData = new List<MateData>();
            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                matesData.Add(_actionToMate[combatEntityData.Actions[i]]);
            }
            return matesData;
        }

        /// <summary>
        /// Pairs mates with actions by position, walking entities and then their actions. Example:
        /// entity 0 with two actions and entity 1 with one take mates 0 and 1, then mate 2. There
        /// must be at least as many mates as actions or the list index throws; surplus mates stay
        /// unmapped.
        /// </summary>
        public void RefreshMatesAndActions()
        {
            _mateToAction.Clear();
            _actionToMate.Clear();
            int mateToActionIndex = 0;
            for (int i = 0; i < CombatEntities.Count; i++)
            {
                for (int j = 0; j < CombatEntities[i].Actions.Count; j++)
                {
                    BaseAction action = CombatEntities[i].Actions[j];
                    MateData mate = _mateDatas[mateToActionIndex];
                    _actionToMate[action] = mate;
                    _mateToAction[mate] = action;
                    mateToActionIndex++;
                }
            }
        }

        /// <summary>
        /// Both lookups throw KeyNotFoundException when the key has no pairing, rather than
        /// returning null.
        /// </summary>
        public MateData MateForAction(BaseAction action)
        {
            return _actionToMate[action];
        }

        public BaseAction ActionForMate(MateData mate)
        {
            return _mateToAction[mate];
        }

        /// <summary>
        /// Removes the paired mate of each of the entity's actions from the list and both maps,
        /// then removes the entity itself. Every action must already have a mate or MateForAction
        /// throws.
        /// </summary>
        public override void RemoveCombatEntity(CombatEntityData combatEntityData)
        {
            for (int i = 0; i < combatEntityData.Actions.Count; i++)
            {
                BaseAction action = combatEntityData.Actions[i];
                MateData mateData = MateForAction(action);
                _mateToAction.Remove(mateData);
                _mateDatas.Remove(mateData);
                _actionToMate.Remove(action);
            }
            base.RemoveCombatEntity(combatEntityData);
        }

        /// <summary>
        /// Returns the value given at construction; nothing in this class changes it.
        /// </summary>
        public int CountIncreasingCommandPoints()
        {
            return _beginCountIncreasingCommandPoints;
        }

        public int FrequencyIncreasingCommandPoints()
        {
            return _beginFrequencyIncreasingCommandPoints;
        }

        /// <summary>
        /// First ability of the given type in list order, or null if there is none.
        /// </summary>
        public CommandPointsAbilityData CommandPointsAbilityForType(CommandPointsAbilityType commandPointsAbilityType)
        {
            for (int i = 0; i < _commandPointsAbilities.Count; i++)
            {
                CommandPointsAbilityData commandPointsAbilityData = _commandPointsAbilities[i];
                if(commandPointsAbilityData.AbilityType == commandPointsAbilityType)
                {
                    return commandPointsAbilityData;
                }
            }

            return null;
        }

        /// <summary>
        /// The write order here is the format LoadData reads: base data, chest dice, the disabled
        /// flag, the ability count followed by each ability's raw id and data, the entity count
        /// followed by each entity's raw id and data, and the mate count followed by each mate's
        /// data.
        /// </summary>
        public override void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            base.SaveData(stream, bformatter);

            // Chest dice
            ChestDicePool.SaveData(stream, bformatter);

            // Command Points
            bformatter.Serialize(stream, IsCommandPointsAbilitiesDisabled);
            bformatter.Serialize(stream, CommandPointsAbilities.Count);
            for (int i = 0; i < CommandPointsAbilities.Count; i++)
            {
                CommandPointsAbilityData commandPointsAbilityData = CommandPointsAbilities[i];
                bformatter.Serialize(stream, commandPointsAbilityData.RawId);
                commandPointsAbilityData.SaveData(stream, bformatter);
            }

            // Crew
            bformatter.Serialize(stream, CombatEntities.Count);
            for (int i = 0; i < CombatEntities.Count; i++)
            {
                CombatEntityData combatEntityData = CombatEntities[i];
                bformatter.Serialize(stream, combatEntityData.RawId);
                combatEntityData.SaveData(stream, bformatter);
            }

            // Mates
            bformatter.Serialize(stream, MateDatas.Count);
            for (int i = 0; i < MateDatas.Count; i++)
            {
                MateData mateData = MateDatas[i];
                mateData.SaveData(stream, bformatter);
            }
        }

        public override void LoadData(Stream stream, BinaryFormatter bformatter)
        {
        }

        /// <summary>
        /// Restores what SaveData wrote. The two-argument override reads nothing, so callers need
        /// this overload to supply the save version and the factory that rebuilds abilities.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter, string version, CommandPointsAbilityFactory commandPointsAbilityFactory)
        {
            base.LoadData(stream, bformatter);

            CombatEntityData temporaryCombatEntity = null;

            MateData temporarymate = null;

            // Chest dice
            ChestDicePool.LoadData(stream, bformatter);

            // Command Points
            if (version == "HBD_v_001" || version == "HBD_v_001")
            {
                CommandPoints.LoadData(stream, bformatter);
            }

            IsCommandPointsAbilitiesDisabled = (bool)bformatter.Deserialize(stream);
            // Abilities are replaced, not merged: each stored raw id makes a new instance from the
            // factory, which then reads its own state.
            CommandPointsAbilities.Clear();
            int commandPointsAbilitiesSize = (int)bformatter.Deserialize(stream);
            for (int i = 0; i < commandPointsAbilitiesSize; i++)
            {
                string rawId = (string)bformatter.Deserialize(stream);
                CommandPointsAbilityData readCommandPointsAbilityData = commandPointsAbilityFactory.GetConcreteData(rawId);
                readCommandPointsAbilityData.LoadData(stream, bformatter, version);
                _commandPointsAbilities.Add(readCommandPointsAbilityData);
            }

            // Crew
            int combateEntitySize = (int)bformatter.Deserialize(stream);
            // Stored entities are matched to existing ones by RawId. An unmatched entry is read
            // into a throwaway entity so the stream still advances past its bytes. That entity is
            // created only when there is something to read.
            if (combateEntitySize > 0)
            {
                temporaryCombatEntity = new CombatEntityData();
            }

            for (int i = 0; i < combateEntitySize; i++)
            {
                string rawId = (string)bformatter.Deserialize(stream);
                CombatEntityData readCombatEntityData = CombatEntities.Find(x => x.RawId == rawId);

                if (readCombatEntityData != null)
                {
                    readCombatEntityData.LoadData(stream, bformatter, version);
                }
                else
                {
                    temporaryCombatEntity.LoadData(stream, bformatter, version);
                }
            }

            // Mates
            int mateSize = (int)bformatter.Deserialize(stream);
            if (mateSize > 0)
            {
                temporarymate = new MateData();
            }

            // Mates follow the same pattern, matched by the name of their action.
            for (int i = 0; i < mateSize; i++)
            {
                string actionName = (string)bformatter.Deserialize(stream);
                MateData readMateData = MateDatas.Find(x => x.Action.Name == actionName);
                if(readMateData != null)
                {
                    readMateData.LoadData(stream, bformatter);
                }
                else
                {
                    temporarymate.LoadData(stream, bformatter);
                }                
            }
        }

        public override string ToString()
        {
            return "ManKind";
        }
    }
}
