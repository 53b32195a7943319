/*
 * Holds one campaign's id, name, map name, board type, world-board coordinates and ordered
 * scenario list, plus CurrentScenario, the index of the scenario being played. The booty getters
 * add up stat bonuses chosen in the scenarios before the current one.
 * FixScenarioChosenBootyPrizesByDefaultValues fills in default choices where none were made. Only
 * CurrentScenario and the scenarios' own data are saved and loaded; the id, names, board type and
 * coordinates come from construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Google2u;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Game;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class CampaignData: IDataSerializable
    {
        
        private string _id;
        private string _name;
        private string _mapName;
        /// <summary>
        /// 0-based index into _scenarioDatas. A value equal to the scenario count means every
        /// scenario is done (see IsCompleted).
        /// </summary>
        private int _currentScenario;
        private GameBoardType _gameBoardType;

        private int _x;
        private int _y;

        /// <summary>
        /// The constructor replaces this list with the caller's list itself, so changes made
        /// through ScenarioDatas affect that same list.
        /// </summary>
        private List<ScenarioData> _scenarioDatas = new List<ScenarioData>();


        public CampaignData(string newId, string newName, List<ScenarioData> newScenarioDatas, GameBoardType newGameBoardType, int newX, int newY, string newMapName)
        {
            _id = newId;
            _name = newName;
            _mapName = newMapName;
            _scenarioDatas = newScenarioDatas;
            _gameBoardType = newGameBoardType;
            _x = newX;
            _y = newY;
        }

        public int X
        {
            get { return _x; }
        }

        public int Y
        {
            get { return _y; }
        }

        public List<ScenarioData> ScenarioDatas
        {
            get { return _scenarioDatas; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int CurrentScenario
        {
            get { return _currentScenario; }
            set { _currentScenario = value; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string MapName
        {
            get { return _mapName; }
        }

        public GameBoardType GameBoardType
        {
            get { return _gameBoardType; }
        }

        /// <summary>
        /// True only once CurrentScenario has moved past the last scenario. For example, with 3
        /// scenarios it is true when CurrentScenario is 3.
        /// </summary>
        public bool IsCompleted()
        {
            return CurrentScenario == _scenarioDatas.Count;
        }

        /// <summary>
        /// Sums attack StatsBootyPrize values chosen for this entity and kind in scenarios
        /// 0..CurrentScenario-1. Find takes only the first matching choice in each scenario.
        /// Example: CurrentScenario 2, with +1 attack chosen in scenario 0 and +2 defence in
        /// scenario 1, returns 1.
        /// </summary>
        public int GetBootyAttackForCurrentScenario(int entityIndex, KindID kindId)
        {
            int value = 0;
            for (int i = 0; i < CurrentScenario; i++)
            {
                var foundBootyForMonster = _scenarioDatas[i].ChosenBootyPrizeList.Find(x => x.KindId == kindId && x.EntityIndex == entityIndex);
                if (foundBootyForMonster != null && foundBootyForMonster.BootyPrize is StatsBootyPrize)
                {
                    StatsBootyPrize statsBootyPrize = foundBootyForMonster.BootyPrize as StatsBootyPrize;
                    if (statsBootyPrize.IsAttack)
                    {
                        value += statsBootyPrize.PrizeValue;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Mirrors the attack sum, but counts StatsBootyPrize entries whose IsAttack is false. With
        /// the same example as above it returns 2.
        /// </summary>
        public int GetBootyDefenceForCurrentScenario(int entityIndex, KindID kindId)
        {
            int value = 0;
            for (int i = 0; i < CurrentScenario; i++)
            {
                var foundBootyForMonster = _scenarioDatas[i].ChosenBootyPrizeList.Find(x => x.KindId == kindId && x.EntityIndex == entityIndex);
                if (foundBootyForMonster != null && foundBootyForMonster.BootyPrize is StatsBootyPrize)
                {
                    StatsBootyPrize statsBootyPrize = foundBootyForMonster.BootyPrize as StatsBootyPrize;
                    if (!statsBootyPrize.IsAttack)
                    {
                        value += statsBootyPrize.PrizeValue;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Sums HPBootyPrize values chosen for this entity and kind in the scenarios before
        /// CurrentScenario, taking one matching choice per scenario.
        /// </summary>
        public int GetBootyHealthForCurrentScenario(int entityIndex, KindID kindId)
        {
            int value = 0;
            for (int i = 0; i < CurrentScenario; i++)
            {
                var foundBootyForMonster = _scenarioDatas[i].ChosenBootyPrizeList.Find(x => x.KindId == kindId && x.EntityIndex == entityIndex);
                if (foundBootyForMonster != null && foundBootyForMonster.BootyPrize is HPBootyPrize)
                {
                    value += foundBootyForMonster.BootyPrize.PrizeValue;
                }
            }
            return value;
        }

        /// <summary>
        /// For each of the first scenarioCount scenarios that offers booty but has no chosen prize
        /// yet, adds one choice per offered booty. Each choice gets KindID.First, its position as
        /// EntityIndex and that booty's first base prize. Example: a scenario with 2 offered
        /// booties gets entries with EntityIndex 0 and 1. Returns true if any entry was added.
        /// scenarioCount must not exceed the scenario list size.
        /// </summary>
        public bool FixScenarioChosenBootyPrizesByDefaultValues(CombatDataFactory combatDataFactory, int scenarioCount)
        {
            bool resetNecessary = false;
            for (int scenarioIndex = 0; scenarioIndex < scenarioCount; scenarioIndex++)
            {
                var bootyPrizes = _scenarioDatas[scenarioIndex].BootyPrizeList;
                if (bootyPrizes.Count > 0 && _scenarioDatas[scenarioIndex].ChosenBootyPrizeList.Count == 0)
                {
                    for (int entityIndex = 0; entityIndex < bootyPrizes.Count; entityIndex++)
                    {
                        EntityBootyPrize entityBootyPrize = new EntityBootyPrize();
                        entityBootyPrize.KindId = KindID.First;
                        entityBootyPrize.EntityIndex = entityIndex;
                        // Requires each offered booty to have at least one base prize; an empty
                        // BaseBootyPrizes list throws here.
                        entityBootyPrize.BootyPrize = bootyPrizes[entityIndex].BaseBootyPrizes[0];
                        _scenarioDatas[scenarioIndex].ChosenBootyPrizeList.Add(entityBootyPrize);
                        resetNecessary = true;
                    }
                }
            }
            return resetNecessary;
        }

        /// <summary>
        /// Writes CurrentScenario, then the scenario count, then each scenario in list order. The
        /// version-aware LoadData reads them back in the same order.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _currentScenario);

            bformatter.Serialize(stream, _scenarioDatas.Count);
            for (int index = 0; index < _scenarioDatas.Count; index++)
            {
                _scenarioDatas[index].SaveData(stream, bformatter);
            }
        }

        /// <summary>
        /// Satisfies IDataSerializable but reads nothing; loading goes through the overload that
        /// takes a version.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter, string version)
        {
            // A loaded index at or past the end is clamped to the last scenario. For example, with
            // 4 scenarios a saved 4 loads as 3, so a completed campaign reloads as not completed.
            _currentScenario = (int)bformatter.Deserialize(stream);
            if (_currentScenario >= ScenarioDatas.Count)
            {
                _currentScenario = ScenarioDatas.Count - 1;
            }
            // "HBD_v_001" streams hold only the index, so nothing more is read for them.
            if (version == "HBD_v_001")
            {
                return;
            }
            // Loads as many scenarios as the stream recorded into the existing list, so the saved
            // count must not exceed the list size.
            int scenariosCount = (int)bformatter.Deserialize(stream);
            for (int index = 0; index < scenariosCount; index++)
            {
                _scenarioDatas[index].LoadData(stream, bformatter);
            }
        }
    }
}
