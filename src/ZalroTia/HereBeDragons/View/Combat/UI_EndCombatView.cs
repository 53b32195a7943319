/*
 * Shows the end-of-combat panel for a win or a loss and handles its single exit button. Show
 * stores the outcome and focuses the exit button. It then builds the panel at once, or after
 * _showDelayed seconds through a coroutine. ShowCore plays the matching sound, activates the
 * renderer and calls RefreshView. RefreshView fills the localized texts, switches between the win
 * and loss image sets, and draws the captain of the MankindData in the combat. Hide both
 * deactivates the panel and unpauses the combat FSM. The exit button hides the panel after a win,
 * or restarts combat after a loss.
 */
using System.Collections;
using Data.Player;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Main.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_EndCombatView : MonoBehaviour
    {
        [Inject] private CombatFsm _combatFsm;
        [Inject] private HBDLocaleManager _hbdLocaleManager;
        [Inject] private HBDAudioManager _hbdAudioManager;
        [Inject] private CombatController _combatController;

        [SerializeField] private float _showDelayed;
        [SerializeField] private GameObject _renderer;
        [SerializeField] private UI_MateSkeletonAnimation _uiMateSkeletonAnimation;
        [SerializeField] private TextMeshProUGUI _message;
        [SerializeField] private TextMeshProUGUI _exitViewText;
        [SerializeField] private GenericButton _exitViewButton;
        [SerializeField] private GameObject[] _winImahes;
        [SerializeField] private GameObject[] _looseImahes;
        /// <summary>
        /// Outcome from the latest Show call, read by OnButtonExitPressed to choose between hiding
        /// and restarting. It stays false until Show has been called.
        /// </summary>
        private bool _isWin;

        public void Start()
        {
            _exitViewButton.SetButtonClickListener(OnButtonExitPressed);

            // Because Hide also calls _combatFsm.Unpause, starting this view unpauses the combat
            // FSM as well.
            Hide();

            _renderer.transform.localScale = new Vector3(1,1,1);
        }

        public void Show(bool isWin)
        {
            _isWin = isWin;
            // Focus moves to the exit button right away, even when the panel itself appears only
            // after the delay.
            EventSystem.current.SetSelectedGameObject(_exitViewButton.gameObject);

            // Mathf.Approximately treats a delay at or near zero as none, so no coroutine is
            // started and the panel appears in this same call.
            if (Mathf.Approximately(_showDelayed, 0))
            {
                ShowCore(isWin);
                return;
            }

            StartCoroutine(ShowDelayed(isWin));
        }

        private IEnumerator ShowDelayed(bool isWin)
        {
            yield return new WaitForSeconds(_showDelayed);

            ShowCore(isWin);
        }

        private void ShowCore(bool isWin)
        {
            _hbdAudioManager.PlaySound(isWin ? SoundAssetID.CombatEndWin : SoundAssetID.CombatEndLose);

            _renderer.SetActive(true);

            RefreshView(isWin);
        }

        private void RefreshView(bool isWin)
        {
            _message.text = isWin ? _hbdLocaleManager.GetString("STR_Victory") : _hbdLocaleManager.GetString("STR_Defeat");
            _exitViewText.text = isWin ? _hbdLocaleManager.GetString("STR_Sail") : _hbdLocaleManager.GetString("STR_Restart");

            for (int i = 0; i < _winImahes.Length; i++)
            {
                _winImahes[i].SetActive(isWin);
            }

            for (int i = 0; i < _looseImahes.Length; i++)
            {
                _looseImahes[i].SetActive(!isWin);
            }

            // Only MankindData entries set the face. If there are several, each call overwrites
            // the last, so the final one in KindDatas is what stays on screen.
            for (int i = 0; i < _combatFsm.CombatData.KindDatas.Count; ++i)
            {
                KindData lKindData = _combatFsm.CombatData.KindDatas[i];
                if (lKindData is MankindData)
                {
                    MankindData lBehaviourKindData = lKindData as MankindData;
                    RefreshFace(lBehaviourKindData.CaptainData);
                }
            }
        }

        private void RefreshFace(CaptainData captainData)
        {
            _uiMateSkeletonAnimation.RefreshView(captainData.CharacterAppearance, captainData.Character, captainData.CharacterPresetType);
            _uiMateSkeletonAnimation.TalkHeadHbdAnimation.PlayAnimation(Data.Animation.AnimationType.Idle, _uiMateSkeletonAnimation.SkeletonAnimation);
        }

        public void Hide()
        {
            _renderer.SetActive(false);
            _combatFsm.Unpause();
        }

        private void OnButtonExitPressed()
        {
            if (_isWin)
            {
                Hide();
                return;
            }

            // On a loss the panel is not hidden here, and the FSM is not unpaused; the
            // controller's Restart takes over.
            _combatController.Restart();
        }
    }
}
