/*
 * Keeps the combat world map's WorldMapData in a binary save file and seeds that file from the
 * map's XML resource on first use. Load takes the name from shared exploration data or the active
 * scene. Load(string) and Save take it from their argument or from the data, and fall back to that
 * same source when it is empty. The base class then reads the existing file, or the XML is loaded,
 * saved to binary and passed to OnDataLoaded listeners.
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
    public class CombatWorldMapSaveLoad : SaveLoad
    {
        [HideInInspector]
        public string FileName;
        /// <summary>
        /// Holds the current data: SaveData serializes it, while LoadData and the seeding path
        /// replace it.
        /// </summary>
        private WorldMapData _data;

        /// <summary>
        /// Recomputed from FileName on each call; "Isle" gives Isle-CombaWorldMap.cjc.
        /// </summary>
        public override string CurrentFilePath()
        {
            DefaultFileName = FileName + "-CombaWorldMap.cjc";
            return base.CurrentFilePath();
        }

        /// <summary>
        /// An explicit non-empty name wins. A null or empty one falls back to the shared world
        /// name, or to the active scene name if none is shared.
        /// </summary>
        private void SetFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) == false)
            {
                FileName = fileName;
            }
            else
            {
                SetFileName();
            }
        }

        private void SetFileName()
        {
            FileName = string.IsNullOrEmpty(CombatExplorationSharedData.CombatWorldName) ? UnityEngine.SceneManagement.SceneManager.GetActiveScene().name : CombatExplorationSharedData.CombatWorldName;
        }

        /// <summary>
        /// Stores the chosen name back in data.WorldCombatName. When isInitial is true, the data is
        /// also exported as XML under that name before the binary save.
        /// </summary>
        public void Save(WorldMapData data, bool isInitial = false)
        {
            SetFileName(data.WorldCombatName);
            data.WorldCombatName = FileName;
            _data = data;

            if (isInitial == true)
            {
                CombatWorldMapInitSaveLoad initSaveLoad = new CombatWorldMapInitSaveLoad();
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
            // No binary file yet: seed the data from XML and save it, so the next load reads the
            // binary file.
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
            SetFileName(fileName);
            ResolveLoading();
        }

        /// <summary>
        /// Save can rename FileName to the XML's Name attribute, or to the shared or scene name
        /// when that attribute is empty. On this path the event fires before Load returns, so
        /// handlers must be attached beforehand.
        /// </summary>
        private void IniatializeDataInLoacalStorage()
        {
            CombatWorldMapInitSaveLoad combatWorldMapSaveLoad = new CombatWorldMapInitSaveLoad();
            WorldMapData data = new WorldMapData();
            combatWorldMapSaveLoad.LoadInitData(FileName, ref data);
            Save(data);
            _data = data;
            SendLoadEvent();
        }

        public delegate void DataLoadedEvent(WorldMapData data);

        public event DataLoadedEvent OnDataLoaded;

        protected override void SaveData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, _data);
        }

        protected override void LoadData(global::System.IO.Stream stream, global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
        {
            // The cast throws if the file holds an object of another type.
            _data = (WorldMapData)bformatter.Deserialize(stream);
            SendLoadEvent();
        }

        private void SendLoadEvent()
        {
            if (_data != null)
            {
                Debug.Log("Loading combat map data from local storage was ended with success");
            }
            else
            {
                Debug.Log("Loading combat map data from local storage was ended with failure");
            }

            // Listeners receive _data even when it is null; with no listener attached, only a log
            // line is written.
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
