/*
 * Simple booty window. Start wires the end button and hides the window, and RefreshView fills a
 * lazily grown pool of prize rows from one booty prize list. The end button raises
 * OnEndStateChosen. Show and Hide toggle the Renderer object and do nothing when it is already in
 * the requested state.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Booty;
using ZalroTia.HereBeDragons.Data.Kind.CP;
using ZalroTia.HereBeDragons.Locale;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_BootyStateWindow : MonoBehaviour
    {
        [Inject] private UI_BootyPrizeFactory _uiBootyPrizeFactory = default;
        
        [Inject] private HBDLocaleManager _hbdLocaleManager = default;

        public GameObject Renderer;

        public Button EndStateButton;

        public Action OnEndStateChosen = default;

        public Transform BootyPrizeParent;

        public Text AvailableCPText;

        private List<UI_BootyPrize> _uiBootyPrizes = new List<UI_BootyPrize>();

        public void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Dispose removes this same listener.
            EndStateButton.onClick.AddListener(OnEndButtonClicked);
            Hide();
        }

        public void Dispose()
        {
            EndStateButton.onClick.RemoveListener(OnEndButtonClicked);
        }

        public void RefreshView(BootyPrizeList bootyPrizeList, CommandPointsData commandPointsData)
        {
            // Rows are created only when the pool is shorter than the list and are reused on later
            // calls; existing rows past the list's count are left untouched.
            for (var i = 0; i < bootyPrizeList.BaseBootyPrizes.Count; i++)
            {
                if (i >= _uiBootyPrizes.Count)
                {
                    // New rows are parented under BootyPrizeParent and must carry a UI_BootyPrize
                    // component.
                    GameObject instance = _uiBootyPrizeFactory.Create(BootyPrizeParent);
                    UI_BootyPrize bootyPrizeScript = instance.GetComponent<UI_BootyPrize>();
                    _uiBootyPrizes.Add(bootyPrizeScript);
                }

                _uiBootyPrizes[i].RefreshView(bootyPrizeList.BaseBootyPrizes[i]);
            }
        }
        
        public void Show()
        {
            if (Renderer.activeSelf)
            {
                return;
            }

            Renderer.SetActive(true);
        }

        public void Hide()
        {
            if (!Renderer.activeSelf)
            {
                return;
            }
            
            Renderer.SetActive(false);
        }

        private void OnEndButtonClicked()
        {
            if (OnEndStateChosen != null)
            {
                OnEndStateChosen.Invoke();
            }
        }
    }
}
