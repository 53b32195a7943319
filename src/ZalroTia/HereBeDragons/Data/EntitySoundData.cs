// The sounds of one combat entity type, set in the resource manager's inspector.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using ZalroTia.HereBeDragons.Data.CombatEntity;

namespace ZalroTia.HereBeDragons.Data
{
    [global::System.Serializable]
    public class EntitySoundData
    {
        public CombatEntityType EntityType;
        public List<SoundData> Sounds = new List<SoundData>();

        /// <summary>
        /// Loads the clips of Sounds[index] from StreamingAssets/SoundData/<name>.wav, as a coroutine.
        /// A clip that fails to load is logged and left out.
        /// </summary>
        public IEnumerator LoadSound(int index)
        {
            SoundData soundData = Sounds[index];
            foreach (string clipName in soundData.ClipNames)
            {
                string url = Path.Combine(Application.streamingAssetsPath, "SoundData", clipName + ".wav");
                using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
                {
                    yield return www.SendWebRequest();
                    if (www.isNetworkError)
                    {
                        Debug.Log(www.error);
                    }
                    else
                    {
                        soundData.Clips.Add(DownloadHandlerAudioClip.GetContent(www));
                    }
                }
            }
        }
    }
}
