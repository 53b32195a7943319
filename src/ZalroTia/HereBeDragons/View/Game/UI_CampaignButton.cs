/*
 * Shows one campaign button with its number, position, captain portraits and a colour state, plus
 * a pulsing scale animation for the current campaign. RefreshView stores the campaign id, and a
 * click plays a sound and passes that id to OnCampaignChosen. The click listener is attached in
 * Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Animation;
using Data.Player;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class UI_CampaignButtonFactory : GameObjectFactory { }

    public class UI_CampaignButton : MonoBehaviour
    {
        [Inject]
        private HBDResourceManager _hbdResourceManager;
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        
        [SerializeField] 
        protected GenericButton _button;
        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        private TextMeshProUGUI _campaignNumber;
        [SerializeField]
        private List<UI_MateSkeletonAnimation> _captainSkeletonAnimations;
        [SerializeField]
        private Image _buttonImage;
        
        /// <summary>
        /// Receives the id stored by the last RefreshView. Before any refresh, the id passed is
        /// null.
        /// </summary>
        public Action<string> OnCampaignChosen;

        private string _campaignId;
        /// <summary>
        /// Duration in seconds of one half of the ping-pong scale loop.
        /// </summary>
        private float _flashingTime = 0.6f;

        public void SetNormalState()
        {
	        float hColor;
	        float sColor; 
	        float vColor;
	        
	        // The second colour is the font colour brightened by adding 0.2 to its HSV value. For
	        // example, a value of 0.5 becomes 0.7.
	        Color.RGBToHSV(_hbdResourceManager.GetColor(HBDColorID.Font), out hColor, out sColor, out vColor);
	        vColor += 0.2f;
	        Color colorHide = Color.HSVToRGB(hColor, sColor, vColor);
	        
	        _button.SetColor(_hbdResourceManager.GetColor(HBDColorID.Font), colorHide);
	        AnimateCurrentButton(false);
        }
        
        public void SetCurrentState()
        {
	        float hColor;
	        float sColor; 
	        float vColor;
	        
	        // Same colour derivation as SetNormalState, but based on the current-scenario colour,
	        // and the pulse is turned on.
	        Color.RGBToHSV(_hbdResourceManager.GetColor(HBDColorID.CurrentScenario), out hColor, out sColor, out vColor);
	        vColor += 0.2f;
	        Color colorHide = Color.HSVToRGB(hColor, sColor, vColor);
	        
	        _button.SetColor(_hbdResourceManager.GetColor(HBDColorID.CurrentScenario), colorHide);
	        AnimateCurrentButton(true);
        }
        
        public void AnimateCurrentButton(bool isAnimated)
        {
	        if(isAnimated)
	        {
		        // The scale loops between its current size and 1.4 with quadratic easing, each
		        // half taking _flashingTime.
		        LeanTween.scale(this._button.gameObject, new Vector3(1.4f, 1.4f, 1.4f), _flashingTime).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();            
	        }
	        else
	        {
		        // Stopping cancels every tween on the button object and resets its scale to one,
		        // so a stopped pulse never leaves it enlarged.
		        LeanTween.cancel(this._button.gameObject);
		        this._button.transform.localScale = Vector3.one;
	        }
	        
        }
        
        private void Awake()
        {
            _button.SetButtonClickListener(OnClick);
        }

        private void OnDestroy()
        {
            _button.UnsetButtonClickListener(OnClick);
        }

        public void ChangeButtonInteraction(bool isInteractive)
        {
            _button.Enable(isInteractive);    
        }
        
        public void RefreshView(string campaignId, int campaignNumber, Vector3 position, List<CaptainData> captainData)
        {
            _campaignId = campaignId;
            _campaignNumber.text = campaignNumber.ToString();
            transform.localPosition = position;
            
            // Captains fill the skeleton slots in order. The early return drops any captains
            // beyond the slot count, and that loses nothing, because the hiding loop below runs
            // only when slots outnumber captains.
            for (int i = 0; i < captainData.Count; i++)
            {
                if (i >= _captainSkeletonAnimations.Count)
                {
                    return;
                }
                
                _captainSkeletonAnimations[i].gameObject.SetActive(true);
                _captainSkeletonAnimations[i].RefreshView(
					captainData[i].CharacterAppearance,
					captainData[i].Character,
					captainData[i].CharacterPresetType);
                _captainSkeletonAnimations[i].TalkHeadHbdAnimation.PlayAnimation(AnimationType.Idle, _captainSkeletonAnimations[i].SkeletonAnimation, null, 0);
            }

            // Example: with 3 slots and 2 captains, slots 0 and 1 show captains and slot 2 is
            // hidden.
            if (_captainSkeletonAnimations.Count > captainData.Count)
            {
                for (int i = captainData.Count; i < _captainSkeletonAnimations.Count; i++)
                {
                    _captainSkeletonAnimations[i].gameObject.SetActive(false);
                }
            }
        }

        public void Show()
        {
            // Only the _renderer child is toggled, so this component and its click listener stay
            // active.
            _renderer.SetActive(true);
        }

        public void Hide()
        {
            _renderer.SetActive(false);
        }

        public void OnClick()
        {
            _hbdAudioManager.PlaySound(SoundAssetID.GenericButton);
            if (OnCampaignChosen != null)
            {
                OnCampaignChosen(_campaignId);
            }
        }
    }
}
