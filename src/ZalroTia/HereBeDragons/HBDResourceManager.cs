/*
 * Central lookup point for the sprites, prefabs, audio clips, colours and scene names used by the
 * game's combat, map and UI code. Most lookups turn an enum value or a tile name into a fixed
 * index of an array filled in the inspector, so the order of each array must match the mapping
 * written here. Initialize, run from Start, starts coroutines that stream sound files from the
 * streaming assets folder into SoundStreamingClips and load each entity's sound entries, then sets
 * the game cursor. Until those coroutines finish, streamed-sound lookups can return null. Factory
 * methods instantiate prefabs under a parent given by the caller, at this object's position.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.EntityView;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace ZalroTia.HereBeDragons
{
    /// <summary>
    /// Unity component that Zenject can also start through IInitializable. It holds no game state,
    /// only asset tables and the index mappings into them, so callers treat it as a read-only
    /// catalogue once loading has finished.
    /// </summary>
    public class HBDResourceManager : MonoBehaviour, IInitializable
    {
        #region Zenject

        #region Serialize Fields

        /// <summary>
        /// Indexed by CombatEntityPrefab from 0 to 39, so the array needs at least 40 entries in
        /// exactly that order.
        /// </summary>
        public GameObject[] CombatEntityPrefabs = null;
        public GameObject[] TalkHeadPrefabs = null;
        public GameObject[] HBDPrefabs = null;

        /// <summary>
        /// Indexed directly by the integer value of MusicAssetID in MusicDataAsset.
        /// </summary>
        public AudioClip[] MusicClips = null;
        public AudioClip[] SoundClips = null;
        /// <summary>
        /// Replaced with a new array of SoundNames.Length slots by LoadSounds, so anything assigned
        /// in the inspector is discarded at initialization. Slot i holds the clip for SoundNames[i]
        /// once its download finishes.
        /// </summary>
        public AudioClip[] SoundStreamingClips = null;
        /// <summary>
        /// File names without extension, relative to the SoundData folder in streaming assets.
        /// Their order must follow the integer values of SoundAssetID, because lookups index
        /// SoundStreamingClips by those values.
        /// </summary>
        public string[] SoundNames = null;

        /// <summary>
        /// Per-entity sound sets searched by GetEntitySound. The first entry whose EntityType
        /// matches is the one used.
        /// </summary>
        [SerializeField()] private List<EntitySoundData> _entitySoundDatas = new List<EntitySoundData>();

        /// <summary>
        /// Searched by WaveType in GetWaveObjectListByWaveType. The first prefab of each type wins.
        /// </summary>
        public List<WaveObject> WavePrefabs = new List<WaveObject>();

        public int AcidSeaSectorsCount = 7;
        
        /// <summary>
        /// Indexed 0 to 4 by GetCommandPointsIcon.
        /// </summary>
        public Sprite[] CommandPointsIcons = null;
        public Sprite[] UISprites = null;
        /// <summary>
        /// Index 0 holds the malus sprite and index 1 the bonus sprite, as read by
        /// GetConditionSprite.
        /// </summary>
        [SerializeField()] private Sprite[] _conditionSprites = null;

        [SerializeField()] private Sprite[] _phaseIcons = null;

        public Sprite[] FloatingTextSprites = null;
        public Sprite[] CombatSourcePointers = null;
        public Sprite[] SkillActionIcons = null;

        public Sprite[] MonsterGuideSprites = null;

        /// <summary>
        /// Indexed 0 to 24 by the tile-name switch in GetMapLandTilePrefab.
        /// </summary>
        public GameObject[] MapLandTiles = null;

        /// <summary>
        /// Read at indexes 0 to 2 and 4 to 14 by GetColor. Index 3 is never returned there.
        /// </summary>
        public Color[] MeaningfullColors = null;

        #endregion

        /// <summary>
        /// Unity calls this once, before the first frame. It runs the whole loading sequence.
        /// </summary>
        public void Start()
        {
            Initialize();
        }

        #endregion
        #region Know Sound index
        
        /// <summary>
        /// Number of consecutive SoundAssetID values, starting at the named ID, that SoundDataAsset
        /// picks from at random. The same holds for the two counts below.
        /// </summary>
        private int WinCelebrateSoundCount = 4;
        private int MonsterEmergedCount = 3;
        private int CombatAmbientCount = 5;

        #endregion
        #region scene name

        public const string CombatSceneName = "scn_combat";
        public const string GameSceneName = "scn_game";
        public const string MainMenuSceneName = "scn_menu";

        /// <summary>
        /// Maps the SceneName enum to the scene names used for loading.
        /// </summary>
        public string GetSceneName(SceneName sceneName)
        {
            switch (sceneName)
            {
                case SceneName.Combat:
                    return CombatSceneName;
                case SceneName.Game:
                    return GameSceneName;
                case SceneName.MainMenu:
                    return MainMenuSceneName;
                default:
                    // Any value not listed above falls back to the combat scene instead of
                    // failing.
                    return CombatSceneName;
            }
        }

        #endregion
        #region sound

        /// <summary>
        /// Returns the streamed clip for a sound ID. For the three grouped IDs it first moves to a
        /// random variant within the group. Returns null if that slot has not finished loading or
        /// its download failed.
        /// </summary>
        public AudioClip SoundDataAsset(SoundAssetID soundAssetID)
        {
            if (soundAssetID == SoundAssetID.WinCelebrate)
            {
                // Random.Range with ints excludes the upper bound, so this adds 0 to 3. If
                // WinCelebrate had the value 10, the result would be one of 10, 11, 12 or 13.
                soundAssetID = (SoundAssetID)((int)SoundAssetID.WinCelebrate + UnityEngine.Random.Range(0, WinCelebrateSoundCount));
            }
            else if (soundAssetID == SoundAssetID.MonsterEmerged)
            {
                soundAssetID = (SoundAssetID)((int)SoundAssetID.MonsterEmerged + UnityEngine.Random.Range(0, MonsterEmergedCount));
            }
            else if (soundAssetID == SoundAssetID.CombatAmbient)
            {
                soundAssetID = (SoundAssetID)((int)SoundAssetID.CombatAmbient + UnityEngine.Random.Range(0, CombatAmbientCount));
            }
            // Uses the enum value directly as the array index, which relies on SoundNames
            // following the SoundAssetID order.
            return SoundStreamingClips[(int)soundAssetID];
        }
        
        #endregion

        #region MonsterGuide

        /// <summary>
        /// Index order for MonsterGuideSprites: Whale, Triton, Snot, Mermaid, Sarlacc, Hydra,
        /// GhostShip.
        /// </summary>
        public Sprite SpriteForMonsterGuide(CombatEntityType combatEntityType)
        {
            if (combatEntityType == CombatEntityType.Whale)
            {
                return MonsterGuideSprites[0];
            }else if (combatEntityType == CombatEntityType.Triton)
            {
                return MonsterGuideSprites[1];
            }else if (combatEntityType == CombatEntityType.Snot)
            {
                return MonsterGuideSprites[2];
            }else if (combatEntityType == CombatEntityType.Mermaid)
            {
                return MonsterGuideSprites[3];
            }else if (combatEntityType == CombatEntityType.Sarlacc)
            {
                return MonsterGuideSprites[4];
            }else if (combatEntityType == CombatEntityType.Hydra)
            {
                return MonsterGuideSprites[5];
            }else if (combatEntityType == CombatEntityType.GhostShip)
            {
                return MonsterGuideSprites[6];
            }
            // Entity types without a guide entry get no sprite, so callers must handle null.
            return null;
        }

        #endregion

        #region AudioClip

        /// <summary>
        /// Maps each relocation target to its ambient sound ID. Laboratory uses the Alchemist
        /// sound.
        /// </summary>
        public SoundAssetID GetSoundAssetIDForRelocate(RelocateType relocateType)
        {
            if (relocateType == RelocateType.Palace)
            {
                return SoundAssetID.Palace;
            }
            else if (relocateType == RelocateType.Tavern)
            {
                return SoundAssetID.Tavern;
            }
            else if (relocateType == RelocateType.Barracks)
            {
                return SoundAssetID.Barracks;
            }
            else if (relocateType == RelocateType.Laboratory)
            {
                return SoundAssetID.Alchemist;
            }
            else if (relocateType == RelocateType.Shipyard)
            {
                return SoundAssetID.Shipyard;
            }
            else if (relocateType == RelocateType.Market)
            {
                return SoundAssetID.Market;
            }
            else if (relocateType == RelocateType.Europe)
            {
                return SoundAssetID.Europe;
            }
            // Any unlisted relocation type sounds like the tavern.
            return SoundAssetID.Tavern;
        }
        
        /// <summary>
        /// Same streamed-clip array and indexing as SoundDataAsset, but without random variants. It
        /// can be null while loading is still running.
        /// </summary>
        public AudioClip GetRelocateSound(RelocateType relocateType)
        {
            return SoundStreamingClips[(int) GetSoundAssetIDForRelocate(relocateType)];
        }
        
        /// <summary>
        /// Packs both enums into one integer. An entity value of 3 and a sound value of 2 give 1000
        /// + 300 + 2 = 1302. IDs stay distinct only while sound type values are below 100.
        /// </summary>
        public int GetEntitySoundId(CombatEntityType entityType, SoundType soundType)
        {
            return 1000 + (int) entityType * 100 + (int) soundType;
        }
        
        /// <summary>
        /// Picks a random clip for an entity action. Some ship types borrow the ManKindShip sound
        /// set. If the entity has no entry for certain offensive sound types, the method falls back
        /// to its Attack sounds. It returns null when the entity or the sound has no data, or when
        /// the chosen entry yields no clip.
        /// </summary>
        public AudioClip GetEntitySound(CombatEntityType entityType, SoundType soundType)
        {
            // Pirate and Santa Maria ships have no sound set of their own here; they always use
            // the ManKindShip set.
            if (entityType == CombatEntityType.PirateShip || entityType == CombatEntityType.SantaMariaShip)
            {
                entityType = CombatEntityType.ManKindShip;
            }
            else if (entityType == CombatEntityType.GhostShip)
            {
                // The ghost ship keeps its own set for everything except Aim, None and Heal, which
                // come from the ManKindShip set.
                if (soundType == SoundType.Aim || soundType == SoundType.None || soundType == SoundType.Heal)
                {
                    entityType = CombatEntityType.ManKindShip;
                }
            }
            // Searches after the redirection above, so the borrowed entity type is the one looked
            // up.
            EntitySoundData entitySoundData = _entitySoundDatas.Find((x) => x.EntityType == entityType);
            if (entitySoundData == null)
            {
                return null;
            }
            
            // Takes the first sound entry of the requested type within the entity's set.
            SoundData actionSoundData = entitySoundData.Sounds.Find((x) => x.SoundType == soundType);
            if (actionSoundData == null)
            {
                // Only these five types fall back to Attack. A missing Heal or Aim entry, for
                // example, gives no sound at all.
                if (soundType == SoundType.Sniper || soundType == SoundType.Melee || soundType == SoundType.Charge ||
                    soundType == SoundType.Spawn || soundType == SoundType.Scare)
                {
                    soundType = SoundType.Attack;
                    actionSoundData = entitySoundData.Sounds.Find((x) => x.SoundType == soundType);
                }
            }

            // Null here means neither the requested type nor its Attack fallback exists for this
            // entity.
            if (actionSoundData == null)
            {
                return null;
            }

            // The choice among the entry's clips is made inside SoundData.
            AudioClip audioClip = actionSoundData.GetRandomClip();
            if (audioClip == null)
            {
                return null;
            }

            return audioClip;
        }

        /// <summary>
        /// Starts one coroutine per sound entry of every entity. All of them run in parallel on
        /// this component.
        /// </summary>
        private void LoadEntitySounds()
        {
            for (int i = 0; i < _entitySoundDatas.Count; i++)
            {
                for (int j = 0; j < _entitySoundDatas[i].Sounds.Count; j++)
                {
                    // The coroutines belong to this MonoBehaviour, so disabling or destroying it
                    // stops any that are still loading.
                    StartCoroutine(_entitySoundDatas[i].LoadSound(j));
                }
            }
        }

        /// <summary>
        /// Public so Zenject can call it through IInitializable; Start also calls it.
        /// </summary>
        public void Initialize()
        {
            // Must run first: it allocates SoundStreamingClips, which the download coroutines then
            // fill in.
            LoadSounds();
            LoadEntitySounds();
            // Applied last, after the loading coroutines have been started but not finished.
            SetGameCursor();
        }

        /// <summary>
        /// Builds one file path per sound name and starts all downloads at once. They can complete
        /// in any order, but each one writes only to its own index.
        /// </summary>
        private void LoadSounds()
        {
            // Sized from SoundNames, so an empty name list gives an empty array, and every sound
            // lookup by index then throws.
            SoundStreamingClips = new AudioClip[SoundNames.Length];
            for (int i = 0; i < SoundNames.Length; i++)
            {
                // Adds the .wav extension, which matches the WAV audio type requested in
                // LoadSound. A name "x" resolves to streamingAssetsPath/SoundData/x.wav.
                string ogg = "" + SoundNames[i] + ".wav";
                string path = Path.Combine(Application.streamingAssetsPath, "SoundData");
                string url = Path.Combine(path, ogg);
            
                // The loop index is passed by value, so each coroutine keeps its own slot number.
                StartCoroutine(LoadSound(i, url));
            }
        }
        
        
        /// <summary>
        /// Downloads one WAV clip and stores it at the given index of SoundStreamingClips. The
        /// using block disposes the request after the yield resumes.
        /// </summary>
        private IEnumerator LoadSound(int id, string url)
        {
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
            {
                yield return www.SendWebRequest();
                // On a network error the message is only logged. The slot keeps its null value, so
                // later lookups for that ID return null.
                if (www.isNetworkError)
                {
                    Debug.Log(www.error);
                }
                else
                {
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                    // Writes into the array that LoadSounds allocated. If LoadSounds ran again in
                    // the meantime, the write goes into the new array.
                    SoundStreamingClips[id] = clip;
                }
            }
        }

        #endregion
        #region SkillActionIcons

        /// <summary>
        /// Index order for SkillActionIcons follows the case order here, from Attack at 0 to
        /// RandomImpact at 17. Any other ID returns null.
        /// </summary>
        public Sprite GetSkillActionIcon(HBDSpriteID hbdSpriteID)
        {
            switch (hbdSpriteID)
            {
                case HBDSpriteID.Skill_Attack:
                    return SkillActionIcons[0];
                case HBDSpriteID.Skill_Heal:
                    return SkillActionIcons[1];
                case HBDSpriteID.Skill_Dice:
                    return SkillActionIcons[2];
                case HBDSpriteID.Skill_Defence:
                    return SkillActionIcons[3];
                case HBDSpriteID.Skill_Poison:
                    return SkillActionIcons[4];
                case HBDSpriteID.Skill_Salvo:
                    return SkillActionIcons[5];
                case HBDSpriteID.Skill_Spawn:
                    return SkillActionIcons[6];
                case HBDSpriteID.Skill_PinDown:
                    return SkillActionIcons[7];
                case HBDSpriteID.Offering:
                    return SkillActionIcons[8];
                case HBDSpriteID.Skill_Bleeding:
                    return SkillActionIcons[9];
                case HBDSpriteID.Skill_LifeLink:
                    return SkillActionIcons[10];
                case HBDSpriteID.Skill_Swarm:
                    return SkillActionIcons[11];
                case HBDSpriteID.Skill_Hive:
                    return SkillActionIcons[12];
                case HBDSpriteID.Skill_ParticipateByAction:
                    return SkillActionIcons[13];
                case HBDSpriteID.Skill_HealthImpact:
                    return SkillActionIcons[14];
                case HBDSpriteID.Skill_Seduce:
                    return SkillActionIcons[15];
                case HBDSpriteID.Skill_RangeAll:
                    return SkillActionIcons[16];
                case HBDSpriteID.RandomImpact:
                    return SkillActionIcons[17];
            }

            // Reached for every sprite ID that is not a skill icon, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Returns an inline sprite tag that refers to a sprite index in the text's sprite set.
        /// Attack and Heal share index 1, Poison and Bleeding share index 4, and no ID maps to 6.
        /// </summary>
        public string GetSkillDescriptionIconCode(HBDSpriteID hbdSpriteID)
        {
            switch (hbdSpriteID)
            {
                case HBDSpriteID.Skill_Salvo:
                    return "<sprite=0>";
                case HBDSpriteID.Skill_Attack:
                case HBDSpriteID.Skill_Heal:
                    return "<sprite=1>";
                case HBDSpriteID.Skill_Defence:
                    return "<sprite=2>";
                case HBDSpriteID.Time:
                    return "<sprite=3>";
                case HBDSpriteID.Skill_Poison:
                case HBDSpriteID.Skill_Bleeding:
                    return "<sprite=4>";
                case HBDSpriteID.Skill_Dice:
                    return "<sprite=5>";
                case HBDSpriteID.Skill_Seduce:
                    return "<sprite=7>";
            }

            // An empty string lets callers concatenate the result into descriptions without
            // checking for null.
            return string.Empty;
        }

        #endregion
        #region CombatSourcePointer

        /// <summary>
        /// Only the attack and heal pointers exist. Index 0 is attack and index 1 is heal.
        /// </summary>
        public Sprite GetCombatSourcePointer(HBDSpriteID hbdSpriteID)
        {
            switch (hbdSpriteID)
            {
                case HBDSpriteID.CombatPointerAttack:
                    return CombatSourcePointers[0];
                case HBDSpriteID.CombatPointerHeal:
                    return CombatSourcePointers[1];
            }

            return null;
        }

        #endregion
        #region MapTile

        /// <summary>
        /// Creates a land tile from its prefab name. Returns null without instantiating anything
        /// when the name is unknown.
        /// </summary>
        public GameObject CreateMapLandTile(string tileName, Transform parent)
        {
            GameObject currentPrefab = GetMapLandTilePrefab(tileName);
            if (currentPrefab == null)
            {
                return null;
            }

            // Spawns at this manager's world position with no rotation, under the given parent.
            // Callers move the tile afterwards if it belongs somewhere else.
            GameObject currentEntity =
                Instantiate(currentPrefab, transform.position, Quaternion.identity, parent);
      
            return currentEntity;
        }

        /// <summary>
        /// Exact, case-sensitive name match. The index order of MapLandTiles is not the numeric
        /// order of the names, so new tiles must be added with both the case and the array slot.
        /// </summary>
        private GameObject GetMapLandTilePrefab(string tileName)
        {
            switch (tileName)
            {
                case "Tile_land":
                    return MapLandTiles[0];
                case "Tile_land_curve_A_02":
                    return MapLandTiles[1];
                case "Tile_land_curve_A_06":
                    return MapLandTiles[2];
                case "Tile_land_curve_B_02":
                    return MapLandTiles[3];
                case "Tile_land_straight_04":
                    return MapLandTiles[4];
                case "Tile_land_straight_05":
                    return MapLandTiles[5];
                case "Tile_land_straight_08":
                    return MapLandTiles[6];
                case "Tile_land_curve_A_07":
                    return MapLandTiles[7];
                case "Tile_land_straight_06":
                    return MapLandTiles[8];
                case "Tile_land_curve_B_09":
                    return MapLandTiles[9];
                case "Tile_land_curve_A_08":
                    return MapLandTiles[10];
                case "Tile_land_straight_09":
                    return MapLandTiles[11];
                case "Tile_land_curve_B_07":
                    return MapLandTiles[12];
                case "Tile_land_curve_A_01":
                    return MapLandTiles[13];
                case "Tile_land_curve_B_05":
                    return MapLandTiles[14];
                case "Tile_land_curve_B_04":
                    return MapLandTiles[15];
                case "Tile_land_straight_07":
                    return MapLandTiles[16];
                case "Tile_land_curve_B_01":
                    return MapLandTiles[17];
                case "Tile_land_curve_A_04":
                    return MapLandTiles[18];
                case "Tile_land_curve_B_03":
                    return MapLandTiles[19];
                case "Tile_land_curve_B_08":
                    return MapLandTiles[20];
                case "Tile_land_straight_10":
                    return MapLandTiles[21];
                case "Tile_land_curve_A_09":
                    return MapLandTiles[22];
                case "Tile_land_straight_03":
                    return MapLandTiles[23];
                case "Tile_land_curve_A_03":
                    return MapLandTiles[24];
            }

            // Unknown tile names map to no prefab.
            return null;
        }

        #endregion

        #region CombatEntity

        /// <summary>
        /// Picks the prefab variant for the type and subtype, spawns it at this object's position
        /// under the parent, then applies per-type setup such as the Mermaid skin.
        /// </summary>
        public UI_CombatEntity CreateCombatEntity(CombatEntityType combatEntityType, CombatEntitySubType combatEntitySubType, Transform parent)
        {
            // The subtype matters only for Snot, Whale, Shark, Sarlacc and, later, the Mermaid
            // skin.
            GameObject currentPrefab = CombatEntityPrefab(combatEntityType, combatEntitySubType);
            
            GameObject currentEntity =
                Instantiate(currentPrefab, transform.position, Quaternion.identity, parent);
            UI_CombatEntity entity = currentEntity.GetComponent<UI_CombatEntity>();
            // Runs after instantiation because it changes the spawned instance, not the shared
            // prefab.
            SpecifyCombatEntity(combatEntityType, combatEntitySubType, currentEntity, entity);
           
            return entity;
        }

        /// <summary>
        /// Only the Mermaid gets extra setup. It selects a Spine skin from the subtype on the
        /// skeleton attached to the spawned entity.
        /// </summary>
        private void SpecifyCombatEntity(CombatEntityType combatEntityType, CombatEntitySubType combatEntitySubType, GameObject combatEntityInstance,
            UI_CombatEntity uiCombatEntity)
        {
            if (combatEntityType == CombatEntityType.Mermaid)
            {
                ISkeletonAnimation skeletonAnimation = uiCombatEntity.GetComponent<ISkeletonAnimation>();
                if (combatEntitySubType == CombatEntitySubType.Basic)
                {
                    skeletonAnimation.Skeleton.SetSkin(MermaidBasicSkinName);
                }
                else
                {
                    // Every subtype other than Basic, None included, gets the weak skin.
                    skeletonAnimation.Skeleton.SetSkin(MermaidWeakSkinName);
                }
            }
        }

        /// <summary>
        /// Skin names that must exist in the Mermaid's Spine skeleton data.
        /// </summary>
        private string MermaidBasicSkinName = "basic";
        private string MermaidWeakSkinName = "weak";

        /// <summary>
        /// Clones the stunned-effect object referenced by an existing entity and returns its
        /// UI_CombatEntity component.
        /// </summary>
        public UI_CombatEntity CreateCombatEntityStunnedEffect(UI_CombatEntity regularCombatEntity, Transform parent)
        {
            GameObject currentEntity =
                Instantiate(regularCombatEntity.StunnedEffect.gameObject, transform.position, Quaternion.identity, parent);
            UI_CombatEntity entity = currentEntity.GetComponent<UI_CombatEntity>();
            // Left inactive, so the caller must activate it when the stun should show.
            currentEntity.SetActive(false);
           
            return entity;
        }

        /// <summary>
        /// Returns the single trailer wave prefab, or a list holding null if none is registered.
        /// </summary>
        public List<WaveObject> GetTrailerWaveObjectDefaultList()
        {
            return GetWaveObjectListByWaveType(new List<WaveType>() { WaveType.TrailerWave });
        }
        
        public List<WaveObject> GetWaveObjectDefaultList()
        {
            return GetWaveObjectListByWaveType(new List<WaveType>() { WaveType.Wave });
        }
        
        /// <summary>
        /// Acid sea sectors use four bubble waves plus an explosive stain. Every other kind subtype
        /// uses the plain wave.
        /// </summary>
        public List<WaveObject> GetWaveObjectListByKindName(KindSubType kindSubType)
        {
            if (kindSubType == KindSubType.AcidSea)
            {
                return GetWaveObjectListByWaveType(new List<WaveType>() { WaveType.Bubble1, WaveType.Bubble2, WaveType.Bubble3, WaveType.Bubble4, WaveType.ExplosiveStain});
            }
            else
            {
                return GetWaveObjectListByWaveType(new List<WaveType>() { WaveType.Wave });
            }
        }

        /// <summary>
        /// Returns one entry per requested type, in request order, so the result always has as many
        /// items as the input. A type with no prefab gives a null entry, duplicate requests give
        /// duplicate entries, and an empty request gives an empty list.
        /// </summary>
        public List<WaveObject> GetWaveObjectListByWaveType(List<WaveType> waveTypes)
        {
            List<WaveObject> waveList = new List<WaveObject>();
            for (int i = 0; i < waveTypes.Count; i++)
            {
                waveList.Add(WavePrefabs.Find(x => x.WaveType == waveTypes[i]));
            }

            return waveList;
        }

        #endregion
        #region Instantiating
        
        #region CombatEntity
       
        /// <summary>
        /// Maps a combat entity type, plus subtype for some types, to an index of
        /// CombatEntityPrefabs. Subtype variants use the higher indexes 34 to 38, and HydraMighty
        /// uses 39. Returns null for unmapped combinations.
        /// </summary>
        protected GameObject CombatEntityPrefab(CombatEntityType combatEntityType, CombatEntitySubType combatEntitySubType = CombatEntitySubType.None)
        { 
            if (combatEntityType == CombatEntityType.ManKindShip)
            {
                return CombatEntityPrefabs[0];
            }
            else if (combatEntityType == CombatEntityType.Triton)
            {
                return CombatEntityPrefabs[1];
            }
            else if (combatEntityType == CombatEntityType.Dagon)
            {
                return CombatEntityPrefabs[2];
            }
            else if (combatEntityType == CombatEntityType.Snot)
            {
                // Snot only knows None (3) and Basic (37). Any other subtype falls through to the
                // null at the end.
                if (combatEntitySubType == CombatEntitySubType.None)
                {
                    return CombatEntityPrefabs[3];
                }
                else if (combatEntitySubType == CombatEntitySubType.Basic)
                {
                    return CombatEntityPrefabs[37];
                }
            }
            else if (combatEntityType == CombatEntityType.Neptune)
            {
                return CombatEntityPrefabs[4];
            }
            else if (combatEntityType == CombatEntityType.Mermaid)
            {
                return CombatEntityPrefabs[5];
            }
            else if (combatEntityType == CombatEntityType.MermaidBoss)
            {
                return CombatEntityPrefabs[6];
            }
            else if (combatEntityType == CombatEntityType.SnotBoss)
            {
                return CombatEntityPrefabs[7];
            }
            else if (combatEntityType == CombatEntityType.Maelstorm)
            {
                return CombatEntityPrefabs[8];
            }
            else if (combatEntityType == CombatEntityType.FogAtSea)
            {
                return CombatEntityPrefabs[9];
            }
            else if (combatEntityType == CombatEntityType.MermaidNest)
            {
                return CombatEntityPrefabs[10];
            }
            else if (combatEntityType == CombatEntityType.Vulcano)
            {
                return CombatEntityPrefabs[11];
            }
            else if (combatEntityType == CombatEntityType.Fisherman)
            {
                return CombatEntityPrefabs[12];
            }
            else if (combatEntityType == CombatEntityType.Cherub)
            {
                return CombatEntityPrefabs[13];
            }
            else if (combatEntityType == CombatEntityType.GhostShip)
            {
                return CombatEntityPrefabs[14];
            }
            else if (combatEntityType == CombatEntityType.PirateShip)
            {
                return CombatEntityPrefabs[15];
            }
            else if (combatEntityType == CombatEntityType.SantaMariaShip)
            {
                return CombatEntityPrefabs[16];
            }
            else if (combatEntityType == CombatEntityType.Fortress)
            {
                return CombatEntityPrefabs[17];
            }
            else if (combatEntityType == CombatEntityType.Whale)
            {
                // Whale maps Basic to 34 and Master to 35. Every other subtype, None included,
                // gets the default prefab at 18.
                if (combatEntitySubType == CombatEntitySubType.Basic)
                {
                    return CombatEntityPrefabs[34];
                }
                else if (combatEntitySubType == CombatEntitySubType.Master)
                {
                    return CombatEntityPrefabs[35];
                }
                return CombatEntityPrefabs[18];
            }
            else if (combatEntityType == CombatEntityType.Pigface)
            {
                return CombatEntityPrefabs[19];
            }
            else if (combatEntityType == CombatEntityType.Shark)
            {
                // Shark only knows None (20) and Basic (36). Other subtypes end in null.
                if (combatEntitySubType == CombatEntitySubType.None)
                {
                    return CombatEntityPrefabs[20];
                }
                else if (combatEntitySubType == CombatEntitySubType.Basic)
                {
                    return CombatEntityPrefabs[36];
                }
            }
            else if (combatEntityType == CombatEntityType.Raft)
            {
                return CombatEntityPrefabs[21];
            }
            else if (combatEntityType == CombatEntityType.Island)
            {
                return CombatEntityPrefabs[22];
            }
            else if (combatEntityType == CombatEntityType.EuropeSign)
            {
                return CombatEntityPrefabs[23];
            }
            else if (combatEntityType == CombatEntityType.Hydra)
            {
                return CombatEntityPrefabs[24];
            }
            else if (combatEntityType == CombatEntityType.Titanboa)
            {
                return CombatEntityPrefabs[25];
            }
            else if (combatEntityType == CombatEntityType.DagonMinion)
            {
                return CombatEntityPrefabs[26];
            }
            else if (combatEntityType == CombatEntityType.Kraken)
            {
                return CombatEntityPrefabs[27];
            }
            else if (combatEntityType == CombatEntityType.Sarlacc)
            {
                // Sarlacc only knows None (28) and Basic (38). Other subtypes end in null.
                if (combatEntitySubType == CombatEntitySubType.None)
                {
                    return CombatEntityPrefabs[28];
                }
                else if (combatEntitySubType == CombatEntitySubType.Basic)
                {
                    return CombatEntityPrefabs[38];
                }
            }
            else if (combatEntityType == CombatEntityType.InvisibleMonster)
            {
                return CombatEntityPrefabs[29];
            }
            else if (combatEntityType == CombatEntityType.Boat)
            {
                return CombatEntityPrefabs[30];
            }
            else if (combatEntityType == CombatEntityType.Leviathan)
            {
                return CombatEntityPrefabs[31];
            }
            else if (combatEntityType == CombatEntityType.AlchemistBoat)
            {
                return CombatEntityPrefabs[32];
            }
            else if (combatEntityType == CombatEntityType.NativeIsland)
            {
                return CombatEntityPrefabs[33];
            }
            else if (combatEntityType == CombatEntityType.HydraMighty)
            {
                return CombatEntityPrefabs[39];
            }
            // Reached for unmapped types and for the subtype gaps noted above. CreateCombatEntity
            // passes this result straight to Instantiate.
            return null;
        }

        #endregion
        
        #region TalkHead

        /// <summary>
        /// Index order for TalkHeadPrefabs: Captain, Alchemist, Inkeeper. Other types return null.
        /// </summary>
        public GameObject TalkHeadPrefab(TalkHeadType talkHeadType)
        { 
            if (talkHeadType == TalkHeadType.Captain)
            {
                return TalkHeadPrefabs[0];
            }
            else if (talkHeadType == TalkHeadType.Alchemist)
            {
                return TalkHeadPrefabs[1];
            }else if (talkHeadType == TalkHeadType.Inkeeper)
            {
                return TalkHeadPrefabs[2];
            }

            return null;
        }

        #endregion

        #region HBDPrefab

        /// <summary>
        /// Index order for HBDPrefabs: MonsterGuideElement, Border, EuropeMap. Other types return
        /// null.
        /// </summary>
        public GameObject HBDPrefab(HBDPrefabType hbdPrefabType)
        {
            switch (hbdPrefabType)
            {
                case HBDPrefabType.MonsterGuideElement:
                    return HBDPrefabs[0];
                case HBDPrefabType.Border:
                    return HBDPrefabs[1];
                case HBDPrefabType.EuropeMap:
                    return HBDPrefabs[2];
            }

            return null;
        }
        
        #endregion

        #endregion
        #region CommandPoints

        /// <summary>
        /// Index order for CommandPointsIcons: HP, Activate, Reroll, Increase, Decrease. Other IDs
        /// return null.
        /// </summary>
        public Sprite GetCommandPointsIcon(HBDSpriteID hbdSpriteID)
        {
            switch (hbdSpriteID)
            {
                case HBDSpriteID.CP_HP:
                    return CommandPointsIcons[0];
                case HBDSpriteID.CP_Activate:
                    return CommandPointsIcons[1];
                case HBDSpriteID.CP_Reroll:
                    return CommandPointsIcons[2];
                case HBDSpriteID.CP_Increase:
                    return CommandPointsIcons[3];
                case HBDSpriteID.CP_Decrease:
                    return CommandPointsIcons[4];
            }

            return null;
        }

        #endregion

        #region Phase

        /// <summary>
        /// Phase icons follow the phase order. Upkeep and ExecuteAction share an icon, and phases
        /// not listed return null.
        /// </summary>
        public Sprite GetPhaseIcon(CombatPhaseType combatPhaseType)
        {
            switch (combatPhaseType)
            {
                case CombatPhaseType.RollingDice:
                    return _phaseIcons[0];
                case CombatPhaseType.AssignDice:
                    return _phaseIcons[1];
                case CombatPhaseType.Salvo:
                    return _phaseIcons[2];
                case CombatPhaseType.Upkeep:
                case CombatPhaseType.ExecuteAction:
                    return _phaseIcons[3];
                case CombatPhaseType.ApplySkillEffects:
                    return _phaseIcons[4];
            }

            return null;
        }

        #endregion

        #region UI Sprites

        /// <summary>
        /// Indexes start at 1, and 0 and 2 are skipped, so UISprites must keep placeholders in
        /// those slots for the later indexes to line up.
        /// </summary>
        public Sprite UISprite(HBDSpriteID hbdSpriteID)
        {
            switch (hbdSpriteID)
            {
                case HBDSpriteID.AnyDice:
                    return UISprites[1];
                case HBDSpriteID.AnyDiceActivatorRequirement:
                    return UISprites[3];
                case HBDSpriteID.DestinationUnvisited:
                    return UISprites[4];
                case HBDSpriteID.DestinationVisited:
                    return UISprites[5];
                case HBDSpriteID.ActionSolidBackground:
                    return UISprites[6];
                case HBDSpriteID.ActionLinedBackground:
                    return UISprites[7];
                case HBDSpriteID.ActionStandardFrame:
                    return UISprites[8];
                case HBDSpriteID.ActionSeduceFrame:
                    return UISprites[9];
                case HBDSpriteID.StatsModifierBackground:
                    return UISprites[10];
                case HBDSpriteID.StatsValueBackground:
                    return UISprites[11];
                    
                case HBDSpriteID.MankindIcon:
                    return UISprites[12];
                case HBDSpriteID.MonsterKindIcon:
                    return UISprites[13];
                case HBDSpriteID.MermaidNestIcon:
                    return UISprites[14];
                case HBDSpriteID.NeptuneIcon:
                    return UISprites[15];
                case HBDSpriteID.AcidSeaIcon:
                    return UISprites[16];
                case HBDSpriteID.FogAtSea:
                    return UISprites[17];
                case HBDSpriteID.Volcano:
                    return UISprites[18];
            }

            return null;
        }

        #endregion

        #region Coindition
        
        /// <summary>
        /// Only Malus and Bonus have sprites; any other condition type returns null.
        /// </summary>
        public Sprite GetConditionSprite(ConditionType conditionType)
        {
            if (conditionType == ConditionType.Malus)
            {
                return _conditionSprites[0];
            }
            else if (conditionType == ConditionType.Bonus)
            {
                return _conditionSprites[1];
            }

            return null;
        }

        #endregion

        #region Color

        /// <summary>
        /// Several IDs share a palette entry, for example Max, DiceWelcome, ActionExecute and
        /// ActionPrepareToExecute all use index 0. Unmapped IDs return white rather than null,
        /// because Color is a value type.
        /// </summary>
        public Color GetColor(HBDColorID colorID)
        {
            if (colorID == HBDColorID.Max || colorID == HBDColorID.DiceWelcome || colorID == HBDColorID.ActionExecute || colorID == HBDColorID.ActionPrepareToExecute)
            {
                return MeaningfullColors[0];
            }
            else if (colorID == HBDColorID.Min || colorID == HBDColorID.HighlightDiceSlot)
            {
                return MeaningfullColors[1];
            }
            else if (colorID == HBDColorID.Half)
            {
                return MeaningfullColors[2];
            }
            else if (colorID == HBDColorID.ActionDisabled)
            {
                return MeaningfullColors[4];
            }
            else if (colorID == HBDColorID.Font)
            {
                return MeaningfullColors[5];
            }
            else if (colorID == HBDColorID.ConditionFullfiled)
            {
                return MeaningfullColors[6];
            }
            else if (colorID == HBDColorID.BonusColor)
            {
                return MeaningfullColors[7];
            }
            else if (colorID == HBDColorID.Ignored)
            {
                return MeaningfullColors[8];
            }else if (colorID == HBDColorID.Decrease || colorID == HBDColorID.StatsModifier || colorID == HBDColorID.CurrentPhase)
            {
                return MeaningfullColors[9];
            }else if (colorID == HBDColorID.SkillIcon)
            {
                return MeaningfullColors[10];
            }else if (colorID == HBDColorID.ActionDisabledBackground)
            {
                return MeaningfullColors[11];
            }else if (colorID == HBDColorID.ActionPrepareToExecuteBackground)
            {
                return MeaningfullColors[12];
            }else if (colorID == HBDColorID.StatsInactive)
            {
                return MeaningfullColors[13];
            }else if (colorID == HBDColorID.CurrentScenario)
            {
                return MeaningfullColors[14];
            }
            // The white default makes an unmapped ID show as plain untinted colour instead of
            // failing.
            return Color.white;
        }
        
        #endregion
        #region FloatingText
        
        /// <summary>
        /// FloatingTextSprites is laid out in pairs: the fill sprite at even index 2k and its
        /// outline at 2k+1. Defence, for example, uses 2 for the fill and 3 for the outline.
        /// </summary>
        public Sprite GetFloatingTextSprite(HBDFloatingTextID floatingTextID)
        {
            switch (floatingTextID)
            {
                case HBDFloatingTextID.Attack:
                    return FloatingTextSprites[0];
                case HBDFloatingTextID.Defence:
                    return FloatingTextSprites[2];
                case HBDFloatingTextID.HP:
                    return FloatingTextSprites[4];
                case HBDFloatingTextID.CP:
                    return FloatingTextSprites[6];
            }

            return null;
        }
        
        /// <summary>
        /// Same ordering as GetFloatingTextSprite, offset by one to the outline of each pair.
        /// </summary>
        public Sprite GetFloatingTextOutline(HBDFloatingTextID floatingTextID)
        {
            switch (floatingTextID)
            {
                case HBDFloatingTextID.Attack:
                    return FloatingTextSprites[1];
                case HBDFloatingTextID.Defence:
                    return FloatingTextSprites[3];
                case HBDFloatingTextID.HP:
                    return FloatingTextSprites[5];
                case HBDFloatingTextID.CP:
                    return FloatingTextSprites[7];
            }            
            return null;
        }
        
        #endregion
        #region AudioClip

        /// <summary>
        /// The enum value is the array index, so MusicClips must stay in MusicAssetID order. Music
        /// is not streamed and is ready as soon as the component exists.
        /// </summary>
        public AudioClip MusicDataAsset(MusicAssetID musicAssetId)
        {
            return MusicClips[(int) musicAssetId];
        }

        #endregion
        #region DebugMode
        
        /// <summary>
        /// Texture applied as the system cursor by SetGameCursor.
        /// </summary>
        public Texture2D CursorTexture;
        /// <summary>
        /// Called at the end of Initialize. It can be called again after CursorTexture changes to
        /// apply the new texture.
        /// </summary>
        public void SetGameCursor()
        {
            Cursor.SetCursor(CursorTexture, _cursorOffset, _cursorMode);
        }
        
        /// <summary>
        /// A zero offset puts the click point at the texture's top-left corner. Auto mode lets
        /// Unity use a hardware cursor where the platform supports one.
        /// </summary>
        private Vector2 _cursorOffset = Vector2.zero;
        private CursorMode _cursorMode = CursorMode.Auto;
        #endregion
    }
}
