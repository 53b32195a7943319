/*
 * Keeps one combat board's CombatMapData in a binary save file named after the board. When that
 * file does not exist yet, it seeds the file from the board's XML resource. Load takes the name
 * from shared exploration data or the active scene, and Load(string) takes it from its argument.
 * Both then either read the binary file through the base class or build the data from XML, save it
 * and hand it to OnDataLoaded listeners.
 */
using System;
using System.Xml.Serialization;
using Assets._Game.Scripts.Data.Config;
using ZalroTia.Components.Serialization;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.World
{
    [Serializable]
    public class CombatMapSaveLoad : SaveLoad
    {
        [HideInInspector]
        public string FileName;
        /// <summary>
        /// Holds the last data saved or loaded; SaveData serializes it and SendLoadEvent passes it
        /// to listeners.
        /// </summary>
        private CombatMapData _data;

        /// <summary>
        /// Resets DefaultFileName on every call, so the base path always follows the current
        /// FileName; FileName "Arena" gives Arena-CombatMap.cjc.
        /// </summary>
        public override string CurrentFilePath()
        {
            DefaultFileName = FileName + "-CombatMap.cjc";
            return base.CurrentFilePath();
        }

        /// <summary>
        /// A null or empty name leaves the previous FileName in place.
        /// </summary>
        private void SetFileeName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) == false)
            {
                FileName = fileName;
            }
        }

        private void SetFileName()
        {
            // Falls back to the active scene's name when no board name has been shared.
            FileName = string.IsNullOrEmpty(CombatExplorationSharedData.CombatBoardName) ? UnityEngine.SceneManagement.SceneManager.GetActiveScene().name : CombatExplorationSharedData.CombatBoardName;
        }

        /// <summary>
        /// Writes the chosen file name back into data.CombatBoardName, so the stored name and the
        /// file name agree. When isInitial is true, the data is also exported as XML under that
        /// name before the binary save.
        /// </summary>
        public void Save(CombatMapData data, bool isInitial = false)
        {
            SetFileeName(data.CombatBoardName);
            data.CombatBoardName = FileName;
            _data = data;

            if (isInitial == true)
            {
                CombatMapInitSaveLoad initSaveLoad = new CombatMapInitSaveLoad();
                initSaveLoad.SaveInitData(FileName, _data);
            }
            base.Save();
        }

        public override void Load()
        {
            SetFileName();
            ResolveLoading();
        }

        private void ResolveLoading()
        {
            // A missing binary file is the first-run case: the data comes from the XML resource
            // and is then saved, so later loads take the binary branch.
            if (global::System.IO.File.Exists(CurrentFilePath()) == false)
            {
                IniatializeDataInLoacalStorage();
            }
            else
            {
                base.Load();
            }
        }

        public void Load(string fileName)
        {
            SetFileeName(fileName);
            ResolveLoading();
        }

        /// <summary>
        /// Save may replace FileName with the XML's Name attribute when that attribute is
        /// non-empty, so the binary file is named after the XML content. On this path OnDataLoaded
        /// fires before Load returns, so handlers must be attached first.
        /// </summary>
        private void IniatializeDataInLoacalStorage()
        {
            CombatMapInitSaveLoad combatMapSaveLoad = new CombatMapInitSaveLoad();
            CombatMapData data = new CombatMapData();
            combatMapSaveLoad.LoadInitData(FileName, ref data);
            Save(data);
            _data = data;
            SendLoadEvent();
        }

        public delegate void DataLoadedEvent(CombatMapData data);

        public event DataLoadedEvent OnDataLoaded;

        protected override void SaveData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _data);
        }

        protected override void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
        {
            // The cast throws if the stream holds an object of another type.
            _data = (CombatMapData)bformatter.Deserialize(stream);
            SendLoadEvent();
        }

        private void SendLoadEvent()
        {
            // _data can be null here, and listeners still receive it.
            if (_data != null)
            {
                Debug.Log("Loading combat map data from local storage was ended with success");
            }
            else
            {
                Debug.Log("Loading combat map data from local storage was ended with failure");
            }

            if (OnDataLoaded != null)
            {
                OnDataLoaded(_data);
            }
            else
            {
                Debug.Log("No combat map data receiver!");
            }
        }
    }
}
