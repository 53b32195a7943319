/*
 * Keeps application parameters, including the interface language, in one binary file under Unity's
 * persistent data path. When Zenject calls Initialize, LoadData reads that file into the injected
 * ApplicationParamsData and then raises OnLoad. If the file is missing, LoadData first creates it
 * with a language chosen from the system language. SaveData writes the same file back, and
 * ClearLocalData deletes the files in that folder.
 */
using ZalroTia.App;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Logic.Menu
{
    public class ApplicationDataSaver : IInitializable
    {
        public delegate void LoadEvent();
        public LoadEvent OnLoad;

        [Inject] private ApplicationParamsData _applicationParamsData;

        private const string APPLICATION_PARAMS_FILE_NAME = "ApplicationParamsFile";

        public void Initialize()
        {
            LoadData();
        }

        public void ClearLocalData()
        {
            // Only files directly inside the persistent data folder are deleted.
            // Directory.GetFiles without a search option does not go into subfolders, and the
            // folder itself is kept.
            if (Directory.Exists(Application.persistentDataPath))
            {
                string[] allFilesPath = Directory.GetFiles(Application.persistentDataPath);
                for (int i = 0; i < allFilesPath.Length; i++)
                {
                    File.Delete(allFilesPath[i]);
                    Debug.Log(allFilesPath[i] + " - deleted");
                }
            }
        }

        public void SaveData()
        {
            BinaryFormatter bformatter = new BinaryFormatter();
            FileStream stream = File.Create(Application.persistentDataPath + "/" + APPLICATION_PARAMS_FILE_NAME + ".dat");
            _applicationParamsData.SaveData(stream, bformatter);
            stream.Close();
        }

        public void LoadData()
        {
            string path = Application.persistentDataPath + "/" + APPLICATION_PARAMS_FILE_NAME + ".dat";
            // On first run there is no file, so defaults are written before the read below: Polish
            // systems get pl_PL and every other system language gets en_US.
            if(!File.Exists(path))
            {
                if(Application.systemLanguage == SystemLanguage.Polish)
                {
                    _applicationParamsData.Language = Evsalor.Locale.LanguageCode.pl_PL;
                }
                else
                {
                    _applicationParamsData.Language = Evsalor.Locale.LanguageCode.en_US;
                }
                // SaveData creates the file at this same path, so the File.Open below finds a file
                // whether or not one existed before.
                SaveData();
            }
            
            BinaryFormatter bformatter = new BinaryFormatter();
            FileStream stream = File.Open(path, FileMode.Open);
            _applicationParamsData.LoadData(stream, bformatter);
            stream.Close();

            // Listeners on OnLoad are called after every load, including the first one started by
            // Initialize.
            if (OnLoad != null) OnLoad();
        }
    }
}
