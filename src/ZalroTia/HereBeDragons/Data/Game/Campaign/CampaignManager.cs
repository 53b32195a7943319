/*
 * Tracks story progress across every campaign loaded from CampaignFactory: the current campaign
 * id, each campaign's CurrentScenario, and _scenarioProgressId, the furthest scenario reached.
 * CampaignBegin, ScenarioBegin and ScenarioCompleted move the current campaign's index and then
 * call ValidateScenarioProgress, which only ever moves the progress marker forward. Initialize
 * must run before any lookup, because it fills the campaign and monster-guide lists in factory
 * order. That order defines campaign numbers, next and previous campaigns, and what counts as
 * earlier progress. Saving and loading go through the version-aware overloads, which also convert
 * older save formats.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using Evsalor.Serialize;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Game;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign
{
    public class CampaignManager: IDataSerializable, IInitializable
    {
        #region Private members

        /// <summary>
        /// Number of campaigns stored in "HBD_v_001" saves, which record no count. Loading such a
        /// save needs at least this many campaigns in AllCampaigns.
        /// </summary>
        private const int CampaignCountFirstVersion = 13;
        /// <summary>
        /// In "HBD_v_001" saves, a current campaign id equal to this value is replaced by
        /// NewCampaignNameInFirstVersion on load.
        /// </summary>
        private const string LastCampaignNameInFirstVersion = "ID_Campaign6";
        private const string NewCampaignNameInFirstVersion = "ID_BeforeCampaign6";
        /// <summary>
        /// Used by the "0.4"/"0.41" conversion: a save whose current scenario has this id is moved
        /// on to the next campaign.
        /// </summary>
        private const string LastScenarioNameInCampaign6 = "ID_Campaign6c";
        
        private string _currentCampaignId;
        /// <summary>
        /// Id of the furthest scenario reached in any campaign. BeginGame sets it to empty, and
        /// CampaignProgressId finds the campaign that contains it.
        /// </summary>
        private string _scenarioProgressId;
        private bool _isStoryCompleted;

        private List<CampaignData> _allCampaigns = new List<CampaignData>();
        private List<ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData> _monsterGuideData = new List<ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData>();

        #endregion

        #region Injections

        [Inject] CampaignFactory _campaignFactory;
        [Inject] ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideDataFactory _monsterGuideDataFactory;

        #endregion

        #region Construct
        public CampaignManager()
        {
            
        }

        #endregion
        
        public string ScenarioProgressId
        {
            get { return _scenarioProgressId; }
        }

        public List<ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData> MonsterGuideData
        {
            get { return _monsterGuideData; }
        }
        
        /// <summary>
        /// Scans campaigns in list order and returns the id of the first one whose scenarios
        /// include the progress id. Returns null when none does, for example right after BeginGame.
        /// </summary>
        public string CampaignProgressId
        {
            get
            {
                for (int index = 0; index < _allCampaigns.Count; index++)
                {
                    int foundIndex = _allCampaigns[index].ScenarioDatas.FindIndex(x => x.Id == _scenarioProgressId);
                    if (foundIndex >= 0)
                    {
                        return _allCampaigns[index].Id;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True from campaign number 3 onward, or in campaign 2 once its CurrentScenario is 3.
        /// Example: campaign 2 at scenario 2 gives false. Needs a current campaign, since
        /// GetCurrentCampaignData returning null makes the CurrentScenario read throw.
        /// </summary>
        public bool AreAutoOptionsAllowed
        {
            get
            {
                int campaignNumber = GetCurrentCampaignNumber();
                int scenarioOfCurrentCampaign = GetCurrentCampaignData().CurrentScenario;

                return campaignNumber > 2 || (campaignNumber == 2 && scenarioOfCurrentCampaign == 3);
            }
        }

        public List<CampaignData> AllCampaigns
        {
            get { return _allCampaigns; }
        }

        public bool IsStoryCompleted
        {
            get { return _isStoryCompleted; }
            set { _isStoryCompleted = value; }
        }

        /// <summary>
        /// Adds campaigns and monster-guide entries in the order the factories list their ids,
        /// skipping ids that yield null. The lists are not cleared first.
        /// </summary>
        public void Initialize()
        {
            List<string> campaignIds = _campaignFactory.AllConcreteIdList();
            foreach (string campaignId in campaignIds)
            {
                CampaignData campaignData = _campaignFactory.GetConcreteData(campaignId);
                if (campaignData != null)
                {
                    AllCampaigns.Add(campaignData);
                }
            }
            List<string> monsterGuideIds = _monsterGuideDataFactory.AllConcreteIdList();
            foreach (string monsterGuideId in monsterGuideIds)
            {
                ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData monsterGuideData = _monsterGuideDataFactory.GetConcreteData(monsterGuideId);
                if (monsterGuideData != null)
                {
                    _monsterGuideData.Add(monsterGuideData);
                }
            }
        }

        /// <summary>
        /// Clears only the progress marker; the current campaign and each campaign's
        /// CurrentScenario keep their values.
        /// </summary>
        public void BeginGame()
        {
            _scenarioProgressId = string.Empty;
        }

        #region Save / Load Data

        /// <summary>
        /// Empty interface member; state is written by the overload that takes a version.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            
        }

        /// <summary>
        /// Empty interface member; state is read by the overload that takes a version.
        /// </summary>
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            
        }

        /// <summary>
        /// Write order: current campaign id, campaign count, each campaign (its CurrentScenario and
        /// scenarios), progress id, story-completed flag. The version-aware LoadData must mirror
        /// this order.
        /// </summary>
        public void SaveData(Stream stream, BinaryFormatter bformatter, string version)
        {
            bformatter.Serialize(stream, _currentCampaignId);
            bformatter.Serialize(stream, AllCampaigns.Count);
            for (int index = 0; index < AllCampaigns.Count; index++)
            {
                AllCampaigns[index].SaveData(stream, bformatter);
            }

            bformatter.Serialize(stream, _scenarioProgressId);
            bformatter.Serialize(stream, _isStoryCompleted);
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter, string version)
        {
            _currentCampaignId = (string)bformatter.Deserialize(stream);
            // "HBD_v_001" saves have no campaign count, so exactly CampaignCountFirstVersion
            // campaigns are read, each holding only its index. The progress id is then taken from
            // the current campaign's current scenario, which must not be null at this point.
            if (version == "HBD_v_001")
            {
                for (int index = 0; index < CampaignCountFirstVersion; index++)
                {
                    AllCampaigns[index].LoadData(stream, bformatter, version);
                }
                _scenarioProgressId = GetCurrentScenarioData().Id;
                if (_currentCampaignId == LastCampaignNameInFirstVersion)
                {
                    _currentCampaignId = NewCampaignNameInFirstVersion;
                }
            }
            else
            {
                int campaignCount = (int)bformatter.Deserialize(stream);
                for (int index = 0; index < campaignCount; index++)
                {
                    AllCampaigns[index].LoadData(stream, bformatter, version);
                }
                _scenarioProgressId = (string)bformatter.Deserialize(stream);
                // The story-completed flag is read only for version "0.5"; for other versions the
                // stream position stops after the progress id and the flag keeps its value.
                if (version == "0.5")
                {
                    _isStoryCompleted = (bool)bformatter.Deserialize(stream);
                }
            }

            // Converts "0.4"/"0.41" saves. If the current scenario is a StoryEnd or the story is
            // flagged complete, the flag is cleared and the current campaign moves back two
            // places. Each SwitchCurrentCampaign also sets progress to that campaign's last
            // scenario, so a save at campaign index 5 ends at index 3 with progress on index 3's
            // last scenario. Otherwise, a save sitting on LastScenarioNameInCampaign6 moves
            // forward one campaign.
            if (version == "0.4" || version == "0.41")
            {
                var currentScenario = GetCurrentScenarioData();
                if((currentScenario != null && currentScenario.ScenarioType == ScenarioType.StoryEnd) || _isStoryCompleted)
                {
                    _isStoryCompleted = false;
                    var nextCampaign = GetPreviousCampaign();
                    SwitchCurrentCampaign(nextCampaign.Id);
                    nextCampaign = GetPreviousCampaign();
                    SwitchCurrentCampaign(nextCampaign.Id);

                }else if(currentScenario != null && currentScenario.Id == LastScenarioNameInCampaign6)
                {
                    var nextCampaign = GetNextCampaign();
                    SwitchCurrentCampaign(nextCampaign.Id);
                }
            }
        }

        /// <summary>
        /// Fills default booty choices for every scenario up to and including the progress
        /// scenario: earlier campaigns fix all their scenarios, and the progress campaign fixes its
        /// first scenarioProgressIndex scenarios. Example: progress at scenario 2 of campaign index
        /// 1 fixes all of campaign 0 and scenarios 0..2 of campaign 1. Returns true if any campaign
        /// added entries. Requires CampaignProgressId to be non-null.
        /// </summary>
        public bool FixScenarioChosenBootyPrizesByDefaultValues(CombatDataFactory combatDataFactory)
        {
            string campaignProgressId = CampaignProgressId;
            var currentCampaignData = AllCampaigns.Find(x => x.Id == campaignProgressId);
            int currentCampaignIndex = AllCampaigns.FindIndex(x => x.Id == campaignProgressId);
            // The +1 turns the progress scenario's index into a count, so that scenario itself is
            // included.
            int scenarioProgressIndex = currentCampaignData.ScenarioDatas.FindIndex(x => x.Id == _scenarioProgressId) + 1;


            bool resetNecessary = false;

            for (int campaignIndex = 0; campaignIndex < currentCampaignIndex + 1; campaignIndex++) // + 1 for fix in current campaign
            {
                int scenarioCount = scenarioProgressIndex;
                if (campaignIndex < currentCampaignIndex)
                {
                    scenarioCount = AllCampaigns[campaignIndex].ScenarioDatas.Count;
                }
                resetNecessary |= AllCampaigns[campaignIndex].FixScenarioChosenBootyPrizesByDefaultValues(combatDataFactory, scenarioCount);
            }
            return resetNecessary;
        }


        #endregion

        /// <summary>
        /// Finds the progress marker's campaign and scenario indices. When the marker is empty or
        /// unknown, both stay -1, so any selection counts as ahead of it.
        /// </summary>
        private void ValidateScenarioProgress(string campaignId)
        {
            int currentCampaignIndex = -1;
            int currentProgressIndex = -1;
            int selectedCampaignIndex = _allCampaigns.FindIndex(x => x.Id == campaignId);
            int selectedScenarioIndex = _allCampaigns[selectedCampaignIndex].CurrentScenario;

            for (int campaignIndex = 0; campaignIndex < _allCampaigns.Count; campaignIndex++)
            {
                currentProgressIndex = _allCampaigns[campaignIndex].ScenarioDatas.FindIndex(x => x.Id == _scenarioProgressId);
                if (currentProgressIndex >= 0)
                {
                    currentCampaignIndex = campaignIndex;
                    break;
                }
            }


            // Moves the marker only when the selected campaign's CurrentScenario is beyond it. If
            // that index equals the scenario count (the campaign is finished), the marker moves to
            // the next campaign's first scenario, or stays put when there is no next campaign.
            // Example: completing the last of 3 scenarios in campaign 1 sets CurrentScenario to 3,
            // so the marker moves to campaign 2's first scenario.
            if (selectedCampaignIndex > currentCampaignIndex || (selectedCampaignIndex == currentCampaignIndex && selectedScenarioIndex > currentProgressIndex))
            {
                if(selectedScenarioIndex >= _allCampaigns[selectedCampaignIndex].ScenarioDatas.Count)
                {
                    if(selectedCampaignIndex + 1 < _allCampaigns.Count)
                    {
                        _scenarioProgressId = _allCampaigns[selectedCampaignIndex + 1].ScenarioDatas[0].Id;
                    }
                }
                else
                {
                    _scenarioProgressId = _allCampaigns[selectedCampaignIndex].ScenarioDatas[selectedScenarioIndex].Id;
                }
            }
        }

        /// <summary>
        /// Sets the marker directly to the new campaign's last scenario, without the forward-only
        /// check in ValidateScenarioProgress, so it can also move progress backwards. A campaign
        /// with no scenarios leaves the marker unchanged.
        /// </summary>
        public void SwitchCurrentCampaign(string campaignId)
        {
            _currentCampaignId = campaignId;
            CampaignData currentCampaignData = GetCurrentCampaignData();
            if(currentCampaignData.ScenarioDatas.Count > 0)
            {
                _scenarioProgressId = currentCampaignData.ScenarioDatas[currentCampaignData.ScenarioDatas.Count - 1].Id;
            }
        }

        /// <summary>
        /// Resets the campaign to scenario 0 before validating, so entering a campaign beyond
        /// current progress puts the marker on its first scenario.
        /// </summary>
        public void CampaignBegin(string campaignId)
        {
            _currentCampaignId = campaignId;
            CampaignData currentCampaignData = GetCampaignData(_currentCampaignId);
            currentCampaignData.CurrentScenario = 0;

            ValidateScenarioProgress(_currentCampaignId);
        }

        /// <summary>
        /// scenarioId must belong to the current campaign; otherwise FindIndex gives -1 and the
        /// indexer on the next line throws. The scenario's runtime state is reset before progress
        /// is checked.
        /// </summary>
        public void ScenarioBegin(string scenarioId)
        {
            CampaignData currentCampaignData = GetCampaignData(_currentCampaignId);
            currentCampaignData.CurrentScenario = currentCampaignData.ScenarioDatas.FindIndex(x => x.Id == scenarioId);
            currentCampaignData.ScenarioDatas[currentCampaignData.CurrentScenario].Reset();

            ValidateScenarioProgress(_currentCampaignId);
        }

        /// <summary>
        /// Resets the scenario at the current index without changing the index or the progress
        /// marker.
        /// </summary>
        public void ScenarioBegin()
        {
            CampaignData currentCampaignData = GetCampaignData(_currentCampaignId);
            currentCampaignData.ScenarioDatas[currentCampaignData.CurrentScenario].Reset();
        }

        /// <summary>
        /// The index can reach the scenario count. IsCompleted then returns true,
        /// GetCurrentScenarioData returns null, and validation can move progress to the next
        /// campaign.
        /// </summary>
        public void ScenarioCompleted()
        {
            CampaignData currentCampaignData = GetCampaignData(_currentCampaignId);
            currentCampaignData.CurrentScenario++;

            ValidateScenarioProgress(_currentCampaignId);
        }

        public CampaignData GetCampaignData(string campaignId)
        {
            return AllCampaigns.Find(x => x.Id == campaignId);
        }

        public CampaignData GetCurrentCampaignData()
        {
            return AllCampaigns.Find(x => x.Id == _currentCampaignId);
        }

        public bool IsSetCurrentScenarioConfig(ScenarioConfig singleScenarioConfig)
        {
            ScenarioData scenarioData = GetCurrentScenarioData();
            if (scenarioData == null)
            {
                return false;
            }
            return scenarioData.IsSetConfig(singleScenarioConfig);
        }

        public List<int> GetSpecialDiceConfigValues(CombatData combatData, ICombatRules combatRules)
        {
            ScenarioData scenarioData = GetCurrentScenarioData();
            if (scenarioData == null)
            {
                return null;
            }
            DiceConfig diceConfig = scenarioData.DiceConfig.Find(x => x.IsFulfil(combatData, combatRules));
            if (diceConfig == null)
            {
                return null;
            }
            return diceConfig.DiceValues;
        }

        /// <summary>
        /// Returns null when there is no current campaign, when the index is -1, or when it equals
        /// the scenario count (the campaign is finished).
        /// </summary>
        public ScenarioData GetCurrentScenarioData()
        {
            CampaignData campaignData = GetCurrentCampaignData();
            if (campaignData == null)
            {
                return null;
            }
            if(campaignData.CurrentScenario == -1 || campaignData.CurrentScenario == campaignData.ScenarioDatas.Count)
            {
                return null;
            }
            return campaignData.ScenarioDatas[campaignData.CurrentScenario];
        }

        /// <summary>
        /// 1-based position of the current campaign in list order; 0 when no campaign matches the
        /// current id.
        /// </summary>
        public int GetCurrentCampaignNumber()
        {
            return AllCampaigns.FindIndex(x => x.Id == _currentCampaignId) + 1;
        }

        /// <summary>
        /// 1-based position by reference equality; 0 when the campaign is not in the list.
        /// </summary>
        public int GetCampaignNumber(CampaignData campaignData)
        {
            return AllCampaigns.IndexOf(campaignData) + 1;
        }

        /// <summary>
        /// Numbers only campaigns that contain at least one Combat scenario and returns the given
        /// campaign's 1-based position among them. Example: for [story, combat, story, combat], the
        /// fourth campaign gives 2. Returns -1 if the campaign has no combat scenario or is not in
        /// the list.
        /// </summary>
        public int GetMainCampaignNumberToDisplay(CampaignData campaignData)
        {
            int mainCampaignNumber = 0;
            for (int i = 0; i < AllCampaigns.Count; i++)
            {
                CampaignData currentAllCampaignsItem = AllCampaigns[i];
                if (!IsCampaignWithCombat(currentAllCampaignsItem))
                {
                    continue;
                }
                mainCampaignNumber++;
                if (currentAllCampaignsItem == campaignData)
                {
                    return mainCampaignNumber;
                }
            }
            return -1;
        }

        private bool IsCampaignWithCombat(CampaignData campaignData)
        {
            for (int i = 0; i < campaignData.ScenarioDatas.Count; i++)
            {
                ScenarioData scenarioDataItem = campaignData.ScenarioDatas[i];
                if (scenarioDataItem.ScenarioType == ScenarioType.Combat)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Next campaign in list order, or null after the last one. With no current campaign,
        /// IndexOf gives -1, so this returns the first campaign.
        /// </summary>
        public CampaignData GetNextCampaign()
        {
            int currentCampaignIndex = AllCampaigns.IndexOf(GetCurrentCampaignData()) + 1;
            if (currentCampaignIndex < AllCampaigns.Count)
            {
                return AllCampaigns[currentCampaignIndex];
            }
            return null;
        }

        /// <summary>
        /// Previous campaign in list order, or null at the first one or when there is no current
        /// campaign.
        /// </summary>
        public CampaignData GetPreviousCampaign()
        {
            int currentCampaignIndex = AllCampaigns.IndexOf(GetCurrentCampaignData()) - 1;
            if (currentCampaignIndex >= 0)
            {
                return AllCampaigns[currentCampaignIndex];
            }
            return null;
        }

        /// <summary>
        /// 0-based index; requires a current campaign to exist.
        /// </summary>
        public int GetCurrentScenarioNumber()
        {
            CampaignData campaignData = GetCurrentCampaignData();
            return campaignData.CurrentScenario;
        }

        /// <summary>
        /// Combat-time lookup over the main flow. Returns null when the scenario has no main flow
        /// entries, and requires a current scenario.
        /// </summary>
        public ScenarioFlowData GetCurrentScenarioFlow(CombatData combatData, ICombatRules combatRules)
        {
            ScenarioData scenarioData = GetCurrentScenarioData();

            if(scenarioData.MainFlow == null || scenarioData.MainFlow.Count == 0)
            {
                return null;
            }
            return scenarioData.GetCurrentScenarioFlow(combatData, combatRules);
        }

        /// <summary>
        /// Pre-combat lookup over the prolog flow. Returns null when the scenario has no prolog
        /// entries, and requires a current scenario.
        /// </summary>
        public ScenarioFlowData GetCurrentScenarioFlow(GameData gameData)
        {
            ScenarioData scenarioData = GetCurrentScenarioData();

            if(scenarioData.PrologFlow == null || scenarioData.PrologFlow.Count == 0)
            {
                return null;
            }
            return scenarioData.GetCurrentScenarioFlow(gameData);
        }

        /// <summary>
        /// Returns monster-guide entries whose scenario is at or before the progress marker: every
        /// entry in an earlier campaign, and entries in the progress campaign whose scenario index
        /// is not past the marker's. An entry whose scenario belongs to no campaign gets index -1
        /// and is included. Requires the progress marker to be set.
        /// </summary>
        public List<ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData> GetMonsterGuideAlreadyRevealed()
        {
            string campaignProgressId = CampaignProgressId;
            int currentCampaignIndex = _allCampaigns.FindIndex(x => x.Id == campaignProgressId);
            var scenarioIndex = _allCampaigns[currentCampaignIndex].ScenarioDatas.FindIndex(x => x.Id == _scenarioProgressId);

            List<ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData> monsterGuideDataAlreadyRevealed = new List<ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow.MonsterGuideData>();
            for (int indexMonsterGuideData = 0; indexMonsterGuideData < _monsterGuideData.Count; indexMonsterGuideData++)
            {
                string monsterGuideScenarioId = _monsterGuideData[indexMonsterGuideData].ScenarioId;
                int campaignIndex = GetCampaignIndexByScenarioId(monsterGuideScenarioId);
                if(campaignIndex > currentCampaignIndex)
                {
                    continue;
                }

                if(campaignIndex == currentCampaignIndex)
                {
                    var tempScenarioIndex = _allCampaigns[campaignIndex].ScenarioDatas.FindIndex(x => x.Id == monsterGuideScenarioId);
                    if(tempScenarioIndex > scenarioIndex)
                    {
                        continue;
                    }
                }
                monsterGuideDataAlreadyRevealed.Add(_monsterGuideData[indexMonsterGuideData]);
            }
            return monsterGuideDataAlreadyRevealed;
        }

        private string GetCampaignIdByScenarioId(string scenarioId)
        {
            for (int index = 0; index < _allCampaigns.Count; index++)
            {
                int foundIndex = _allCampaigns[index].ScenarioDatas.FindIndex(x => x.Id == scenarioId);
                if (foundIndex >= 0)
                {
                    return _allCampaigns[index].Id;
                }
            }
            return null;
        }

        /// <summary>
        /// Index of the first campaign containing the scenario id, or -1 when none does.
        /// </summary>
        private int GetCampaignIndexByScenarioId(string scenarioId)
        {
            for (int index = 0; index < _allCampaigns.Count; index++)
            {
                int foundIndex = _allCampaigns[index].ScenarioDatas.FindIndex(x => x.Id == scenarioId);
                if (foundIndex >= 0)
                {
                    return index;
                }
            }
            return -1;
        }
    }
}
