/*
 * Extends AudioManager with overloads that take game identifiers. Each looks up the AudioClip in
 * the injected HBDResourceManager and forwards it to a base method together with an int sound id.
 * Sound-asset overloads use the enum's numeric value as that id. Entity and relocate overloads
 * return -1 without playing when no clip is found, and relocate sounds play looped.
 */
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using UnityEngine;

namespace ZalroTia.HereBeDragons.System.Audio
{
    public class HBDAudioManager : AudioManager
    {
        [Zenject.Inject] private HBDResourceManager _hbdResourceManager;
        
        public int PlaySound(SoundAssetID soundAssetID, bool loop = false, float startPoint = 0)
        {
            AudioClip audioClip = _hbdResourceManager.SoundDataAsset(soundAssetID);
            // The enum value doubles as the id, so SoundAssetID value 7 is passed as id 7.
            return PlaySound((int)soundAssetID, audioClip, loop, startPoint);
        }
        
        public void PlaySound(SoundAssetID soundAssetID, int soundAudioIndex, bool loop = false, float startPoint = 0)
        {
            AudioClip audioClip = _hbdResourceManager.SoundDataAsset(soundAssetID);
            // The caller chooses the audio index, and nothing is returned.
            PlaySound((int)soundAssetID, audioClip, soundAudioIndex, loop, startPoint);
        }
        
        public int PlaySound(CombatEntityType entityType, Data.SoundType soundType)
        {
            AudioClip audioClip = _hbdResourceManager.GetEntitySound(entityType, soundType);

            // Unity's bool conversion treats a null or destroyed clip as false.
            if (audioClip)
            {
                // Entity sounds take their id from the resource manager rather than from an enum
                // cast.
                return PlaySound(_hbdResourceManager.GetEntitySoundId(entityType, soundType), 
                    audioClip, 
                    false, 
                    0);                
            }
            return -1;
        }
        
        public int PlaySound(RelocateType relocateType)
        {
            AudioClip audioClip = _hbdResourceManager.GetRelocateSound(relocateType);

            if (audioClip)
            {
                // The id is the SoundAssetID the resource manager maps to this relocate type.
                SoundAssetID soundAssetID = _hbdResourceManager.GetSoundAssetIDForRelocate(relocateType);
                return PlaySound((int)soundAssetID,
                    audioClip,
                    true,
                    0);                
            }

            return -1; 
        }

        public void PlayMusic(MusicAssetID musicAssetID)
        {
            AudioClip audioClip = _hbdResourceManager.MusicDataAsset(musicAssetID);
            
            // The music change runs as a coroutine on this component, so the component's object
            // must be active.
            StartCoroutine(ChangeMusicSmooth(audioClip));
        }
        
        public int PlayAmbient(SoundAssetID soundAssetID, float startPoint = 0)
        {
            AudioClip audioClip = _hbdResourceManager.SoundDataAsset(soundAssetID);
            
            return PlayAmbient(audioClip, startPoint);
        }
    }
}
