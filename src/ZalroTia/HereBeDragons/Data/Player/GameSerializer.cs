/*
 * Saves and restores a game to a single file in the local data folder. Save writes the campaign
 * manager and then each kind data in list order between BeginSave and EndSave. Load must read them
 * back in that same order through the base Serializer's shared _stream and _bformatter. The
 * version string passed to the campaign and mankind loaders starts as the saved application
 * version read in Initialize, and each Save replaces it with the running version. ClearGameData
 * and IsGameDataExist find the file by its exact name.
 */
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Globals;
using ZalroTia.HereBeDragons.Logic.Menu;
using System.IO;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Player
{
    public class GameSerializer : Serializer, IInitializable
    {
        [Inject] private ZalroTia.App.ApplicationParamsData _applicationParamsData;
        [Inject] private ApplicationDataSaver _applicationDataSaver;
        public string _applicationVersion;

        /// <summary>
        /// An empty name selects game.cjc; a null name is not equal to string.Empty, so it keeps
        /// whatever the base constructor set.
        /// </summary>
        public GameSerializer(string newFileName = "")
            : base(newFileName)
        {
            if (newFileName == string.Empty)
            {
                _fileName = "game.cjc";
            }        
        }

        public void Initialize()
        {
            _applicationVersion = _applicationParamsData.SavedApplicationVersion;
        }

        /// <summary>
        /// Lists only the top level of the local data folder and deletes, with a log line, each
        /// file whose name equals _fileName exactly; if the folder is missing, nothing happens.
        /// </summary>
        public void ClearGameData()
        {
            if (Directory.Exists(ZalroTia.HereBeDragons.Globals.Paths.LocalDataPath() ))
            {
                string[] gameFilesPath = Directory.GetFiles(ZalroTia.HereBeDragons.Globals.Paths.LocalDataPath());
                for (int i = 0; i < gameFilesPath.Length; i++)
                {
                    string gameFileName = Path.GetFileName(gameFilesPath[i]);
                    if (gameFileName == _fileName)
                    {
                        File.Delete(gameFilesPath[i]);
                        UnityEngine.Debug.Log(gameFilesPath[i] + " - deleted");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same exact-name match as ClearGameData and returns true on the first hit; if
        /// the folder is missing, the result is false.
        /// </summary>
        public bool IsGameDataExist()
        {
            if (Directory.Exists(ZalroTia.HereBeDragons.Globals.Paths.LocalDataPath()))
            {
                string[] gameFilesPath = Directory.GetFiles(ZalroTia.HereBeDragons.Globals.Paths.LocalDataPath());
                for (int i = 0; i < gameFilesPath.Length; i++)
                {
                    string gameFileName = Path.GetFileName(gameFilesPath[i]);
                    if (gameFileName == _fileName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region Save
        public virtual void Save(CampaignManager campaignManager, CombatData combatData)
        {
            // Sets the running version before writing, so the campaign section is saved with it
            // and any later Load in this session passes it too.
            _applicationVersion = UnityEngine.Application.version;
            // Application data is saved before the game file is opened, so it is stored even if
            // writing the game file fails.
            _applicationDataSaver.SaveData();
            BeginSave(CurrentFilePath());
            SaveCampaignManager(campaignManager);
            SaveKindDatas(combatData);
            EndSave();
        }

        protected virtual void SaveCampaignManager(CampaignManager campaignManager)
        {
            campaignManager.SaveData(_stream, _bformatter, _applicationVersion);
        }

        protected virtual void SaveKindDatas(CombatData combatData)
        {
            for(int i = 0; i < combatData.KindDatas.Count; i++)
            {
                combatData.KindDatas[i].SaveData(_stream, _bformatter);
            }
        }
        #endregion

        #region Load
        public void Load(CampaignManager campaignManager)
        {
            BeginLoad(CurrentFilePath());
            LoadCampaignManager(campaignManager);
            EndLoad();
        }

        public void Load(CampaignManager campaignManager, CombatData combatData, CommandPointsAbilityFactory commandPointsAbilityFactory)
        {
            BeginLoad(CurrentFilePath());
            LoadCampaignManager(campaignManager);
            LoadKindDatas(combatData, commandPointsAbilityFactory);
            EndLoad();
        }

        protected virtual void LoadCampaignManager(CampaignManager campaignManager)
        {
            campaignManager.LoadData(_stream, _bformatter, _applicationVersion);
        }

        /// <summary>
        /// Reads one record per entry in combatData.KindDatas, so the list must have the same count
        /// and order as when it was saved. MankindData entries also receive the version and the
        /// ability factory, while the others use the plain overload.
        /// </summary>
        protected virtual void LoadKindDatas(CombatData combatData, CommandPointsAbilityFactory commandPointsAbilityFactory)
        {
            for (int i = 0; i < combatData.KindDatas.Count; i++)
            {
                if(combatData.KindDatas[i] as MankindData != null)
                {
                    MankindData kindData = combatData.KindDatas[i] as MankindData;
                    kindData.LoadData(_stream, _bformatter, _applicationVersion, commandPointsAbilityFactory);
                }
                else
                {
                    combatData.KindDatas[i].LoadData(_stream, _bformatter);
                }
            }
        }
        #endregion
    }    
}
