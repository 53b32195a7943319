/*
 * Holds one campaign scenario as built by ScenarioFactory: its fixed setup (kinds, environments,
 * board positions, map, booty, dice, coordinates, clouds) plus a cursor that steps through a list
 * of scenario flow entries. A caller picks the list with SetFlow, reads the current entry with one
 * of the GetCurrentScenarioFlow overloads, and advances with NextScenarioFlow. On the first read
 * after a reset, the entries are copied into a private working list; the combat overloads copy
 * only entries whose IsFulfil passes. Running past the end clears that list and returns null, so
 * the next read builds it again. Only the chosen booty prizes are written and read by SaveData and
 * LoadData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Data.Player;
using Google2u;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Data.Map;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.View.Map;
using ZalroTia.Import;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class ScenarioData : IDataSerializable
    {
        /// <summary>
        /// Working copy of the entries being stepped through, built lazily from _flow; for the
        /// combat overloads it holds only entries whose condition held when it was built.
        /// </summary>
        private readonly List<ScenarioFlowData> _processingFlow = new List<ScenarioFlowData>();
        private string _id;
        private ScenarioType _scenarioType;
        private string _name;
        private string _description;
        private List<ScenarioConfig> _scenarioConfig;
        private List<DiceConfig> _diceConfig;
        private Dictionary<string, List<string>> _kindsAndCombatEntities;
        private List<string> _environments;
        private List<EntityBoardPositionData> _entityBoardPositions;
        private List<ScenarioFlowData> _mainFlow;
        private List<ScenarioFlowData> _prologFlow;
        private List<ScenarioFlowData> _flow;
        /// <summary>
        /// Position in _processingFlow; -1 means the working list has not been built yet and the
        /// next GetCurrentScenarioFlow call must build it.
        /// </summary>
        private int _processingFlowIndex;
        private readonly List<BootyPrizeList> _bootyPrizeList = new List<BootyPrizeList>();
        private readonly List<EntityBootyPrize> _chosenBootyPrizeList = new List<EntityBootyPrize>();

        private List<MapLandData> _map;
        private CaptainData _captainData;
        
        private int _x;
        private int _y;
        private CloudsData _cloudsData;

        public ScenarioData(string newId, ScenarioType newScenarioType, string newName, string newDescription, 
            List<ScenarioConfig> newScenarioConfig, Dictionary<string, List<string>> newKindsAndcombatEntities, 
            List<string> newEnvironments, List<ScenarioFlowData> newMainFlow, 
            List<EntityBoardPositionData> newEntityBoardPositions, List<MapLandData> newMap,
            CaptainData newCaptainData, List<BootyPrizeList> newBootyPrizeList,
            int newX, int newY, List<ScenarioFlowData> newPrologFlow, List<DiceConfig> newDiceConfig, CloudsData newCloudsData = null)
        {
            _id = newId;
            _scenarioType = newScenarioType;
            _name = newName;
            _description = newDescription;
            _scenarioConfig = newScenarioConfig;
            _kindsAndCombatEntities = newKindsAndcombatEntities;
            _environments = newEnvironments;
            _mainFlow = newMainFlow;
            _entityBoardPositions = newEntityBoardPositions;
            _captainData = newCaptainData;
            _map = newMap;
            _bootyPrizeList = newBootyPrizeList;
            _x = newX;
            _y = newY;
            _prologFlow = newPrologFlow;
            _diceConfig = newDiceConfig;
            _cloudsData = newCloudsData;
        }

        public ScenarioType ScenarioType => _scenarioType;

        public List<DiceConfig> DiceConfig => _diceConfig;

        public List<BootyPrizeList> BootyPrizeList => _bootyPrizeList;

        public List<EntityBootyPrize> ChosenBootyPrizeList => _chosenBootyPrizeList;

        public string Id => _id;

        public Dictionary<string, List<string>> KindsAndCombatEntities => _kindsAndCombatEntities;

        public List<string> Environments => _environments;

        public string Name => _name;

        public List<ScenarioFlowData> MainFlow => _mainFlow;

        public List<ScenarioFlowData> PrologFlow => _prologFlow;

        public List<EntityBoardPositionData> EntityBoardPositions => _entityBoardPositions;

        public CaptainData CaptainData => _captainData;

        public List<MapLandData> Map => _map;

        public string Description => _description;
        public int X => _x;
        public int Y => _y;
        public CloudsData CloudsData => _cloudsData;

        /// <summary>
        /// Replaces the active flow list, for example with MainFlow or PrologFlow, and restarts the
        /// cursor so no entries from the old list remain.
        /// </summary>
        public void SetFlow(List<ScenarioFlowData> currentFlow)
        {
            _flow = currentFlow;
            Reset();
        }

        /// <summary>
        /// Puts the cursor back to the unbuilt state and calls Reset on each entry of the active
        /// list; with no list set, only the cursor and working list are cleared.
        /// </summary>
        public void Reset()
        {
            // The -1 sentinel makes the next GetCurrentScenarioFlow rebuild _processingFlow from
            // _flow.
            _processingFlowIndex = -1;
            _processingFlow.Clear();
            if (_flow == null)
            {
                return;
            }
            for (int i = 0; i < _flow.Count; i++)
            {
                _flow[i].Reset();
            }
        }

        /// <summary>
        /// Returns the entry at the cursor without checking any conditions, copying every entry of
        /// _flow on the first call after a reset; a null _flow gives an empty working list and so a
        /// null result.
        /// </summary>
        public ScenarioFlowData GetCurrentScenarioFlow(GameData gameData)
        {
            // The working list is built once per pass, so later changes to _flow do not show up
            // until the pass ends or Reset is called.
            if (_processingFlowIndex == -1)
            {
                if (_flow != null)
                {
                    for (int i = 0; i < _flow.Count; i++)
                    {
                        ScenarioFlowData data = _flow[i];
                        _processingFlow.Add(data);
                    }
                }
                _processingFlowIndex = 0;
            }

            // NextScenarioFlow only increments the index, so this bounds check is where the end of
            // the pass is detected.
            if (_processingFlowIndex < _processingFlow.Count)
            {
                return _processingFlow[_processingFlowIndex];
            }

            // Past the end, the pass finishes: the list is emptied and the sentinel restored, so
            // the following call starts a fresh pass over _flow.
            _processingFlow.Clear();
            _processingFlowIndex = -1;
            return null;
        }
        
        
        /// <summary>
        /// Same stepping as the GameData overload, but only entries whose IsFulfil returns true for
        /// this combat state are kept. For example, with three entries of which the first and third
        /// pass: the first call returns the first entry, after NextScenarioFlow it returns the
        /// third, and after another NextScenarioFlow it returns null and resets the cursor.
        /// </summary>
        public ScenarioFlowData GetCurrentScenarioFlow(CombatData combatData, ICombatRules combatRules)
        {
            if (_processingFlowIndex == -1)
            {
                if (_flow != null)
                {
                    for (int i = 0; i < _flow.Count; i++)
                    {
                        ScenarioFlowData data = _flow[i];
                        // Conditions are checked only while the working list is built; an entry
                        // kept here is still returned later even if its condition no longer holds.
                        if (!data.IsFulfil(combatData, combatRules))
                        {
                            continue;
                        }

                        _processingFlow.Add(data);
                    }
                }
                _processingFlowIndex = 0;
            }

            if (_processingFlowIndex < _processingFlow.Count)
            {
                return _processingFlow[_processingFlowIndex];
            }

            _processingFlow.Clear();
            _processingFlowIndex = -1;
            return null;
        }
        
        /// <summary>
        /// Follows exactly the same steps as the combat overload of GetCurrentScenarioFlow and
        /// shares the same cursor and working list with it.
        /// </summary>
        public ScenarioFlowData GetCurrentScenarioFlowCore(CombatData combatData, ICombatRules combatRules)
        {
            if (_processingFlowIndex == -1)
            {
                if (_flow != null)
                {
                    for (int i = 0; i < _flow.Count; i++)
                    {
                        ScenarioFlowData data = _flow[i];
                        if (!data.IsFulfil(combatData, combatRules))
                        {
                            continue;
                        }

                        _processingFlow.Add(data);
                    }
                }
                _processingFlowIndex = 0;
            }

            if (_processingFlowIndex < _processingFlow.Count)
            {
                return _processingFlow[_processingFlowIndex];
            }

            _processingFlow.Clear();
            _processingFlowIndex = -1;
            return null;
        }
        
        /// <summary>
        /// Only moves the cursor forward; whether that leads to an entry or to the end is decided
        /// on the next GetCurrentScenarioFlow call.
        /// </summary>
        public void NextScenarioFlow()
        {
            _processingFlowIndex++;
        }

        /// <summary>
        /// A scenario built with no config entries has a null list, so every query then returns
        /// false.
        /// </summary>
        public bool IsSetConfig(ScenarioConfig singleScenarioConfig)
        {
            if (_scenarioConfig == null)
            {
                return false;
            }
            return _scenarioConfig.Contains(singleScenarioConfig);
        }

        /// <summary>
        /// Writes the number of chosen booty prizes and then each prize in order; LoadData expects
        /// exactly this layout.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _chosenBootyPrizeList.Count);
            for (int i = 0; i < _chosenBootyPrizeList.Count; i++)
            {
                _chosenBootyPrizeList[i].SaveData(stream, bformatter);
            }
        }
        
        /// <summary>
        /// Reads the count written by SaveData, then that many prizes, each in a new
        /// EntityBootyPrize.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            int size = (int)bformatter.Deserialize(stream);
            // Clearing first makes loading replace any earlier choices instead of adding to them.
            _chosenBootyPrizeList.Clear();
            for (int i = 0; i < size; i++)
            {
                EntityBootyPrize tmpEntityBootyPrize = new EntityBootyPrize();
                tmpEntityBootyPrize.LoadData(stream, bformatter);
                _chosenBootyPrizeList.Add(tmpEntityBootyPrize);
            }
        }
    }
}
