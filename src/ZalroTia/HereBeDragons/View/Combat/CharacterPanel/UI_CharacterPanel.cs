/*
 * Drives the captain's portrait panel during combat. RefreshView loads a captain's appearance,
 * starts the idle talk-head animation and caches the captain's phrase keys. ShowBallonText then
 * shows the balloon with the given text, followed by a comma and a randomly chosen localized
 * phrase, styled by the combat manager for that captain. When more than one phrase exists, the
 * same phrase never appears twice in a row. RefreshView must run before ShowBallonText so the
 * captain and phrases are set.
 */
using Data.Player;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.Utils;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.Locale;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace ZalroTia.HereBeDragons.View.Combat.CharacterPanel {
    public class UI_CharacterPanel : MonoBehaviour {
        #region Variables

        public UI_MateSkeletonAnimation UIMateSkeletonAnimation;
        public UI_BalloonText UIBalloonText;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private UI_CombatManager _uiCombatManager;
        public UI_BaseModifierPanel EffectIcon;

        /// <summary>
        /// Static scratch list shared by every panel instance; ApplyPhrase rebuilds it on each use.
        /// </summary>
        private static List<string> _helperPhrasesList = new List<string>();
        private global::Data.Player.CaptainData _captainData;
        private const string PhraseSeparator = ",";
        private List<string> _phrases = new List<string>();
        /// <summary>
        /// -1 means no phrase has been shown since the last RefreshView.
        /// </summary>
        private int _lastPhraseIndex = -1;

        #endregion Variables

        #region Methods

        public void Initialize() {
            gameObject.SetActive(true);
            HideBallonText();
        }

        public void RefreshView(CaptainData newCaptainData) {
            UIMateSkeletonAnimation.RefreshView(newCaptainData.CharacterAppearance, newCaptainData.Character, newCaptainData.CharacterPresetType);
            UIMateSkeletonAnimation.TalkHeadHbdAnimation.PlayAnimation(AnimationType.Idle,
                UIMateSkeletonAnimation.SkeletonAnimation);
            _phrases.Clear();
            _lastPhraseIndex = -1;
            if (newCaptainData.Phrases != null) {
                _phrases.AddRange(newCaptainData.Phrases);
            }

            _captainData = newCaptainData;
        }

        public void ShowBallonText(string text) {
            UIBalloonText.Show();

            text = ApplyPhrase(text);
            text = _uiCombatManager.ApplyTalkStyle(text, _captainData);
            UIBalloonText.SetText(text);
        }

        public void AppendBallonText(string text) {
            UIBalloonText.AppendText(text);
        }

        public void HideBallonText() {
            UIBalloonText.SetText(string.Empty);
            UIBalloonText.Hide();
        }

        #endregion Methods

        #region Utils Methods

        /// <summary>
        /// With no phrases the result is just text plus a period; otherwise it is "text, phrase.".
        /// For example, with phrases [a, b, c] and last index 1, the helper list is [a, c]; picking
        /// 1 gives c, and _lastPhraseIndex becomes 2.
        /// </summary>
        private string ApplyPhrase(string text) {
            if(_phrases.Count == 0) {
                return text + ".";
            }
            var phraseIndex = 0;
            var phrases = _phrases;
            if (_phrases.Count > 1) {
                if (_lastPhraseIndex == -1) {
                    phraseIndex = Random.Range(0, _phrases.Count);
                    _lastPhraseIndex = phraseIndex;
                }
                else {
                    phrases = _helperPhrasesList;
                    _helperPhrasesList.Clear();
                    _helperPhrasesList.AddRange(_phrases);
                    _helperPhrasesList.RemoveAt(_lastPhraseIndex);
                    phraseIndex = Random.Range(0, _helperPhrasesList.Count);
                    // IndexOf finds the first match, so a duplicated key maps back to its first
                    // position.
                    _lastPhraseIndex = _phrases.IndexOf(_helperPhrasesList[phraseIndex]);
                }
            }
            text = text + PhraseSeparator + " " + _hbdLocaleManager.GetString(phrases[phraseIndex]) +
                   ".";
            return text;
        }

        #endregion Utils Methods
    }
}
