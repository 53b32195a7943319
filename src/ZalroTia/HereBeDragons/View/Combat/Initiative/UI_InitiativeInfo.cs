/*
 * Builds the initiative announcement panel. RefreshView reads the combat's KindOrder to fill each
 * side's dice total, and it uses the first kind in that order to pick the side icon and the sound.
 * Show refreshes the panel and starts four ping-pong tweens that lift and enlarge the background
 * and its first child. It reveals the renderer at once and reveals the two side objects only when
 * the icon tween completes. Hide turns the renderer and both sides off again, so IsShown reports
 * the renderer's active state.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.Initiative
{
    public class UI_InitiativeInfo : MonoBehaviour
	{
        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        private GameObject _backgroundContainer;
        [SerializeField]
        private GameObject _monsterSide;
        [SerializeField]
        private GameObject _mankindSide;
        [SerializeField]
        private Image   _sideIcon;
        [SerializeField]
        private TMP_Text _initiativeLabel;
        [SerializeField]
        private TMP_Text _monsterDiceAssigned;
        [SerializeField]
        private TMP_Text _mankindDiceAssigned;

        /// <summary>
        /// World-space upward distance the background and icon travel during the show tween before
        /// ping-ponging back.
        /// </summary>
        private const float _showAnimationPosOffset = 0.7f;
        [Inject] private CombatFsm                 _combatFsm;
		[Inject] private HBDAudioManager 		   _hbdAudioManager;
		[Inject] private HBDLocaleManager          _hbdLocaleManager;
		[Inject] private HBDResourceManager        _hbdResourceManager;

        private float _showAnimationTime = 2f;

        
		public bool IsShown => _renderer.activeSelf;
        
        /// <summary>
        /// The text is refreshed before the tweens start, so the panel never animates stale values.
        /// </summary>
        public void Show()
        {
            RefreshView();
            LeanTween.move(_backgroundContainer, new Vector3(_backgroundContainer.transform.position.x, _backgroundContainer.transform.position.y + _showAnimationPosOffset, _backgroundContainer.transform.position.y), _showAnimationTime).
                setEase(LeanTweenType.easeInOutCirc).
                setLoopPingPong(1);

            LeanTween.scale(_backgroundContainer, new Vector3(1.5f, 1.5f, 1.5f), _showAnimationTime).
                setEase(LeanTweenType.easeInOutCirc).
                setLoopPingPong(1);

            // The first child of the background container is the icon. The panel's hierarchy must
            // keep it at index 0.
            GameObject iconObject = _backgroundContainer.transform.GetChild(0).gameObject;
            LeanTween.move(iconObject, new Vector3(iconObject.transform.position.x, iconObject.transform.position.y + _showAnimationPosOffset, iconObject.transform.position.y), _showAnimationTime).
                setEase(LeanTweenType.easeInOutCirc).
                setLoopPingPong(1);

            // Only this tween carries the completion handler, and all four share
            // _showAnimationTime, so the sides appear once the whole pulse has played out and
            // back.
            LeanTween.scale(iconObject, new Vector3(1.1f, 1.1f, 1.1f), _showAnimationTime).
                setEase(LeanTweenType.easeInOutCirc).
                setLoopPingPong(1).
                setOnComplete(OnShowAnimationCompleted);

            _renderer.SetActive(true);
        }

        private void OnShowAnimationCompleted()
        {
            // The side panels stay hidden until the pulse ends, and Hide switches them off again
            // for the next Show.
            _mankindSide.SetActive(true);
            _monsterSide.SetActive(true);
        }

        public void Hide()
        {
            _renderer.SetActive(false);
            _mankindSide.SetActive(false);
            _monsterSide.SetActive(false);
        }

        /// <summary>
        /// Every kind in KindOrder writes its own dice total. The icon and sound come only from
        /// index 0, the side that acts first.
        /// </summary>
        private void RefreshView()
        {
            _initiativeLabel.text = _hbdLocaleManager.GetString("STR_Initiative", true);

            Sprite sprite = null;
            // If the first kind is neither mankind nor monster kind, the icon becomes null and the
            // generic button sound plays.
            SoundAssetID  soundAssetID = SoundAssetID.GenericButton;
            for (int i = 0; i < _combatFsm.CombatData.KindOrder.Count; i++)
            {
                KindID   kindID   = _combatFsm.CombatData.KindOrder[i];
                KindData kindData = _combatFsm.CombatData.KindDataForID(kindID);
                if (kindData is MankindData)
                {
                    sprite = _hbdResourceManager.UISprite(HBDSpriteID.MankindIcon);
                    soundAssetID = SoundAssetID.InitiativeInfo;
                    _mankindDiceAssigned.text = _combatFsm.CombatData.
                        DiceSumInCurrentRoundForKindId(kindID).ToString(); 
                }
                else if (kindData is MonsterKindData)
                {
                    sprite = _hbdResourceManager.UISprite(HBDSpriteID.MonsterKindIcon);
                    soundAssetID = SoundAssetID.InitiativeInfoMonster;
                    _monsterDiceAssigned.text = _combatFsm.CombatData.
                        DiceSumInCurrentRoundForKindId(kindID).ToString();
                }

                // The sound plays here inside the loop, so exactly one sound plays per refresh,
                // and only when KindOrder is not empty.
                if (i == 0)
                {
                    _sideIcon.sprite = sprite;
                    _hbdAudioManager.PlaySound(soundAssetID, false, 0f);
                }
            }
        }
    }
}
