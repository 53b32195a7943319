/*
 * Shows and hides the dice panel and its command-point sub-views through UI_ShowHideAnimationView
 * animators, tracking in a flag whether the extended command-point view is open. The toggle button
 * flips that view and reports the new state through OnCommandPointViewVisibilityChanged.
 * Initialize must run first: it activates the object, wires the button, initializes the
 * command-point view, seeds the flag and starts hidden. OnDestroy removes the listener and
 * disposes the command-point view.
 */
using System;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceManagersView : MonoBehaviour
    {
        public Action<bool> OnCommandPointViewVisibilityChanged;
        
        [Inject] private UI_CommandPointsView _uiCommandPointsView;
        [Inject] private UI_DiceModificators _uiDiceModificators;
        [Inject] private UI_FreeDicePool _uiFreeDicePool;

        [SerializeField] private GenericButton _showHideFullCpViewButton;
        public UI_ShowHideAnimationView RendererAnimator;
        public UI_ShowHideAnimationView CommandPointsFullViewAnimator;
        public UI_ShowHideAnimationView ShowHideFullCpViewAnimator;
        public UI_ShowHideAnimationView DiceModificatorsViewAnimator;

        private bool _isCommandPointsFullViewVisible;

        public void ChangeCommandPointsButtonInteractivity(bool isInteractable)
        {
            _showHideFullCpViewButton.Enable(isInteractable);
        }
        
        public void Initialize()
        {
            gameObject.SetActive(true);
            
            _showHideFullCpViewButton.SetButtonClickListener(ToggleExtendedCpView);
            
            _uiCommandPointsView.Initialize();
            
            // Seeded from the animator's current state so the first toggle goes in the right
            // direction.
            _isCommandPointsFullViewVisible = CommandPointsFullViewAnimator.IsShow;
            
            ShowHideView(false);
        }

        public void OnDestroy()
        {
            _showHideFullCpViewButton.UnsetButtonClickListener(ToggleExtendedCpView);
            _uiCommandPointsView.Dispose();
        }
        
        public virtual void AddListenerOnShowAnimationCompleted(Action onShowAnimationCompleted)
        {
            RendererAnimator.OnShowAnimationCompleted += onShowAnimationCompleted;
        }
        
        public virtual void RemoveListenerOnShowAnimationCompleted(Action onShowAnimationCompleted)
        {
            RendererAnimator.OnShowAnimationCompleted -= onShowAnimationCompleted;
        }

        /// <summary>
        /// Hiding the command-point elements also collapses the extended view and clears the flag.
        /// </summary>
        public void ShowHideCommandPointElements(bool isVisible, bool isAnimated)
        {
            if (isVisible)
            {
                ShowHideFullCpViewAnimator.Show(isAnimated);
            }
            else
            {
                ShowHideFullCpViewAnimator.Hide(isAnimated);
                ShowHideCpExtendedView(false, isAnimated);
            }
        }

        public void ShowHideDiceModificators(bool isVisible, bool isAnimated)
        {
            
        }

        public void ShowHideView(bool isVisible)
        {
            if (isVisible)
            {
                RendererAnimator.Show();
                // Showing the whole panel always starts with the extended view collapsed.
                ShowHideCpExtendedView(false);
            }
            else
            {
                RendererAnimator.Hide();
            }
        }

        public void ShowHideCpExtendedView(bool isVisible, bool isAnimated = true)
        {
            if (isVisible)
            {
                CommandPointsFullViewAnimator.Show(isAnimated);
            }
            else
            {
                CommandPointsFullViewAnimator.Hide(isAnimated);
            }

            // Kept in step with explicit calls so a later toggle picks the right direction; only
            // the toggle raises the visibility event.
            _isCommandPointsFullViewVisible = isVisible;
        }

        private void ToggleExtendedCpView()
        {
            if (!_isCommandPointsFullViewVisible)
            {
                CommandPointsFullViewAnimator.Show();
            }
            else
            {
                CommandPointsFullViewAnimator.Hide();
            }

            _isCommandPointsFullViewVisible = !_isCommandPointsFullViewVisible;
            
            OnCommandPointViewVisibilityChanged?.Invoke(_isCommandPointsFullViewVisible);
        }
    }
}
