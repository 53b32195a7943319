/*
 * Dev tool that fills a character's data and appearance, draws them on the
 * UI_MateSkeletonAnimation on the same object, and keeps DataResult as appearance data, a
 * semicolon, then character data. Randomize, Generate and ApplyData, exposed as inspector buttons,
 * each end in GenerateCore, which redraws the view and rewrites DataResult; ApplyData reads that
 * same string back in. A coroutine can call Randomize over and over.
 */
using System.Collections;
using BitStrap;
using Evsalor.Utils;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.View.Character;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.DevMode {
    public class TalkHeadTester : MonoBehaviour {
        #region Fields
        private const string DataParameterSeparator = ";";

        public bool IsRandomGender = true;
        public bool IsRandomProfession = true;
        public CharacterAppearanceData CharacterAppearanceData;
        public CharacterData CharacterData;
        public CharacterPresetType CharacterPresetType;
        public string DataResult;

        private UI_MateSkeletonAnimation _uiMateSkeletonAnimation;
        private IEnumerator _randomizeLoop;
        private const float RandomizeSingleLoop = 0.15f;
        #endregion

        #region MonoBehaviour
        private void Awake() {
            // Cached here so the Randomize in Start, and every later GenerateCore, can redraw;
            // Unity runs Awake before Start on the same object.
            _uiMateSkeletonAnimation = this.GetComponent<UI_MateSkeletonAnimation>();
        }

        private void Start() {
            Randomize();
        }
        #endregion

        #region Public methods
        [ButtonAttribute]
        public void Randomize() {
            if (IsRandomGender) {
                CharacterData.RandomizeGender();
            }
            if (IsRandomProfession) {
                CharacterData.RandomizeProfession();
            }
            // IsMale is synced from the possibly changed gender before the appearance is
            // randomized, and the same step runs in ApplyData before appearance data is applied.
            CharacterAppearanceData.IsMale = CharacterData.Gender == GenderType.Male;
            CharacterAppearanceData.RandomizeAppearance(true);

            GenerateCore();
        }

        [ButtonAttribute]
        public void Generate() {
            GenerateCore();
        }

        [ButtonAttribute]
        public void ApplyData() {

            string appearanceDataString = string.Empty;
            // Splits DataResult at the separator: the first part goes to appearanceDataString and
            // the rest replaces DataResult, which holds only character data until GenerateCore
            // rebuilds the full string.
            DataResult.ParseParameter(DataParameterSeparator, out appearanceDataString, out DataResult);

            CharacterData.SetData(DataResult);
            CharacterAppearanceData.IsMale = CharacterData.Gender == GenderType.Male;
            CharacterAppearanceData.ApplyData(appearanceDataString);

            GenerateCore();
        }

        private void GenerateCore() {
            _uiMateSkeletonAnimation.RefreshView(CharacterAppearanceData, CharacterData, CharacterPresetType);
            DataResult = CharacterAppearanceData.GetData() + DataParameterSeparator + CharacterData.GetData();
        }

        public void StartRandomizeLoop() {
            _randomizeLoop = RandomizeLoop();
            StartCoroutine(_randomizeLoop);
        }

        public void StopRandomizeLoop() {
            StopCoroutine(_randomizeLoop);
        }

        private IEnumerator RandomizeLoop() {
            while (true) {
                Randomize();
                // Runs Randomize every 0.15 seconds and never ends by itself; it stops when
                // StopRandomizeLoop stops the enumerator that StartRandomizeLoop stored.
                yield return new WaitForSeconds(RandomizeSingleLoop);
            }
        }
        #endregion
    }
}
