// One sound of an entity: the names of its clip files, one of which plays at random.
using System.Collections.Generic;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data
{
    [global::System.Serializable]
    public class SoundData
    {
        public SoundType SoundType;
        /// <summary>
        /// File names without ".wav", under StreamingAssets/SoundData.
        /// </summary>
        public List<string> ClipNames = new List<string>();
        /// <summary>
        /// Filled by EntitySoundData.LoadSound as the clips arrive.
        /// </summary>
        [global::System.NonSerialized]
        public List<AudioClip> Clips = new List<AudioClip>();

        /// <summary>
        /// Null while no clip has loaded.
        /// </summary>
        public AudioClip GetRandomClip()
        {
            if (Clips.Count == 0)
            {
                return null;
            }
            return Clips[UnityEngine.Random.Range(0, Clips.Count)];
        }
    }
}
