/*
 * Shows a localized message in a pop-up banner with a sound, keeps it up for ShowTime seconds
 * after the show animation ends, then hides it. When the hide animation finishes, the text is
 * cleared and the callback passed to Show runs. The renderer's animation events drive each step,
 * so Awake must subscribe before Show is called. Cancel only drops the callback; the banner still
 * hides.
 */
using System;
using System.Collections;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class UI_ScrollBanner : MonoBehaviour
    {
        [SerializeField]
        private UI_PopUpShowHideAnimationView _renderer;

        [SerializeField]
        private TMP_Text _text;

        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private HBDAudioManager _hbdAudioManager;

        private const float ShowTime = 1.0f;

        private Action _showCompleted;

        public void Awake()
        {
            _renderer.OnShowAnimationCompleted += OnShowAnimationCompleted;
            _renderer.OnHideAnimationCompleted += OnHideAnimationCompleted;
        }

        public void Show(string text, Action onCompleted)
        {
            // Only one callback is held; calling Show again before the banner hides replaces the
            // earlier one.
            _showCompleted = onCompleted;
            _text.text = _hbdLocaleManager.GetString(text);

            _hbdAudioManager.PlaySound(SoundAssetID.ConversationShow);
            _renderer.Show();
        }

        public void Cancel()
        {
            // Does not stop the animation or the timer, so the banner still hides but nothing is
            // notified.
            _showCompleted = null;
        }

        public void OnShowAnimationCompleted()
        {
            StartCoroutine(Showing());
        }

        private IEnumerator Showing()
        {
            yield return new WaitForSeconds(ShowTime);

            Hide();
        }

        private void Hide()
        {
            _hbdAudioManager.PlaySound(SoundAssetID.ConversationHide);
            _renderer.Hide();
        }

        private void OnHideAnimationCompleted()
        {
            _text.text = string.Empty;

            _showCompleted?.Invoke();
        }

    }
}
