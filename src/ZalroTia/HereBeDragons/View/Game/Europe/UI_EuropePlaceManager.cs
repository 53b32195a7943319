// Shows the Europe place a scenario relocates to (palace, tavern, ...) over the board, with the
// place's looping sound, and hides it again.
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game.Europe
{
    /// <summary>
    /// Holds the place now shown; null when none is.
    /// </summary>
    public class EuropePlaceContainer
    {
        public GameObject uiEuropePlace;
    }

    public class UI_EuropePlaceManager : MonoBehaviour
    {
        [Serializable]
        public class EuropePlace
        {
            public RelocateType RelocateType;
            public GameObject Renderer;
        }

        [Inject]
        private HBDAudioManager _hbdAudioManager;

        [SerializeField]
        private List<EuropePlace> _places = new List<EuropePlace>();
        [SerializeField]
        private float _animationTime = 0.5f;

        private int _relocateSoundIndex = -1;

        public EuropePlaceContainer EuropePlaceContainer { get; } = new EuropePlaceContainer();

        /// <summary>
        /// A relocation to no place (RelocateType.None) shows nothing and completes at once. A
        /// tavern is filled with a new random set of sailors each time.
        /// </summary>
        public void Setup(RelocateData relocateData, Action onCompleted)
        {
            EuropePlace place = _places.Find(x => x.RelocateType == relocateData.RelocateType);
            if (place == null)
            {
                onCompleted?.Invoke();
                return;
            }

            EuropePlaceContainer.uiEuropePlace = place.Renderer;
            _relocateSoundIndex = _hbdAudioManager.PlaySound(relocateData.RelocateType);

            UI_TavernRenderer tavernRenderer = place.Renderer.GetComponent<UI_TavernRenderer>();
            if (tavernRenderer != null)
            {
                tavernRenderer.RandomSetupSailors();
            }

            place.Renderer.SetActive(true);
            place.Renderer.transform.localScale = Vector3.zero;
            LeanTween.scale(place.Renderer, Vector3.one, _animationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => onCompleted?.Invoke());
        }

        /// <summary>
        /// Hides the place now shown, if any, and stops its sound; the caller clears EuropePlaceContainer.
        /// </summary>
        public void Hide(Action onCompleted, bool isAnimated)
        {
            GameObject place = EuropePlaceContainer.uiEuropePlace;
            _hbdAudioManager.StopSound(_relocateSoundIndex);
            _relocateSoundIndex = -1;

            if (place == null || !isAnimated)
            {
                place?.SetActive(false);
                onCompleted?.Invoke();
                return;
            }

            LeanTween.scale(place, Vector3.zero, _animationTime).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                place.SetActive(false);
                onCompleted?.Invoke();
            });
        }
    }
}
