/*
 * Presents the conversation popup for UI_GameplayConversation: it plays show and hide sounds
 * around the popup animation. For each speaker it picks the left or right details panel by
 * alignment and moves the given talk head into the popup at that panel's anchor. It then sets the
 * head's flip and scale and plays its animations. One talk head is held at a time, and
 * SetupTalkHead sends the previous one back to the caller's parent, hidden, before taking the new
 * one. CurrentDisplayDetails starts as the left panel and follows the latest alignment.
 */
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat;
using UnityEngine;
using Zenject;
using Com.LuisPedroFonseca.ProCamera2D;

namespace ZalroTia.HereBeDragons.View.ScenarioConversation
{
	public class UI_GameplayConversationRenderer : MonoBehaviour 
	{
		public UI_PopUpShowHideAnimationView Popup;
		public UI_GameplayConversationDisplayDetails LeftDisplayDetails;
		public UI_GameplayConversationDisplayDetails RightDisplayDetails;

		public UI_GameplayConversationDisplayDetails CurrentDisplayDetails => _currentDisplayDetails;

		[Inject]
		private HBDAudioManager _hbdAudioManager = null;
		[Inject]
		private global::Data.Character.CharacterPresetFactory _characterPresetFactory;

		private UI_TalkHeadSkeletonAnimation _talkHead = null;
		private UI_GameplayConversationDisplayDetails _currentDisplayDetails = null;
		
		private void Start()
		{
			_currentDisplayDetails = LeftDisplayDetails;
		}

		private void OnDestroy()
		{
			_talkHead = null;
		}

		public virtual void Show()
		{
			_hbdAudioManager.PlaySound(SoundAssetID.ConversationShow);
			Popup.Show();
		}

		public virtual void Hide(bool isAnimation = true)
		{
			_hbdAudioManager.PlaySound(SoundAssetID.ConversationHide);
			Popup.Hide(isAnimation);
		}

		public void SetupTalkHead(string caption, UI_TalkHeadSkeletonAnimation talkHeadSkeleton, string talkHeadOtherId, Transform mainParent, bool isDefaultPosition, GameplayPopupAlignType gameplayPopupAlign)
		{
			_currentDisplayDetails = EnableDisplayDetails (gameplayPopupAlign);
			_currentDisplayDetails.Caption.text = caption;
			// The previous head is returned to mainParent and hidden before any new one is taken.
			if (_talkHead != null)
			{
				_talkHead.transform.SetParent(mainParent);
				_talkHead.gameObject.SetActive(false);
			}
			// A null head, as for the Narrator, leaves the panel with only its caption.
			if (talkHeadSkeleton == null)
			{
				return;
			}
			_talkHead = talkHeadSkeleton;
			_talkHead.transform.SetParent(Popup.transform);
			_talkHead.gameObject.SetActive(true);
			// Mate heads are generic and take their appearance from the preset of talkHeadOtherId.
			if (talkHeadSkeleton is UI_MateSkeletonAnimation)
			{
				global::Data.Character.CharacterPresetData characterPresetData =
					_characterPresetFactory.GetConcreteData(talkHeadOtherId);
				UI_MateSkeletonAnimation tmpTalkHead = talkHeadSkeleton as UI_MateSkeletonAnimation;
				tmpTalkHead.RefreshView(characterPresetData.AppearanceData,
					characterPresetData.CharacterData, characterPresetData.CharacterPresetType);
			}

			if (talkHeadSkeleton.SkeletonAnimation != null)
			{
				// Flip depends on alignment and default position: a default head is unflipped on
				// the left and flipped on the right, and an Other head is the reverse.
				if (gameplayPopupAlign == GameplayPopupAlignType.Right)
				{
					_talkHead.SkeletonAnimation.Skeleton.flipX = isDefaultPosition;
				}
				else
				{
					_talkHead.SkeletonAnimation.Skeleton.flipX = !isDefaultPosition;
				}
			}

			// Heads without a SkeletonAnimation get a fixed scale of 100; skeleton heads copy the
			// anchor's local scale.
			if (talkHeadSkeleton.SkeletonAnimation == null)
			{
				_talkHead.transform.localScale =
					new Vector3(100f,
						100f,
						100f);
			}
			else
			{
				_talkHead.transform.localScale =
					new Vector3(_currentDisplayDetails.TalkHeadPosition.transform.localScale.x,
						_currentDisplayDetails.TalkHeadPosition.transform.localScale.y,
						_currentDisplayDetails.TalkHeadPosition.transform.localScale.z);
			}

			// The world position is copied from the panel's anchor.
			_talkHead.transform.position =
				new Vector3(_currentDisplayDetails.TalkHeadPosition.position.x,
					_currentDisplayDetails.TalkHeadPosition.position.y,
					_currentDisplayDetails.TalkHeadPosition.position.z);

			ZalroTia.HereBeDragons.View.Combat.UI_TalkHeadRoot talkHeadRoot =  _talkHead.gameObject.GetComponent<ZalroTia.HereBeDragons.View.Combat.UI_TalkHeadRoot>();
			// UI_TalkHeadRoot shifts the head by its root offset times the head's scale, with y
			// subtracted: root (2, 3, 0) at scale 10 moves it by (+20, -30, 0).
			if (talkHeadRoot != null)
			{
				RectTransform rootRt = _talkHead.GetComponent<RectTransform>();
				rootRt.localPosition = new Vector3(rootRt.localPosition.x + talkHeadRoot.RootPosition.localPosition.x * _talkHead.transform.localScale.x, rootRt.localPosition.y - talkHeadRoot.RootPosition.localPosition.y * _talkHead.transform.localScale.y, rootRt.localPosition.z + talkHeadRoot.RootPosition.localPosition.z * _talkHead.transform.localScale.z);
			}
		}
		
		/// <summary>
		/// Does nothing when no head is set or the head has no animation component.
		/// </summary>
		public void PlayTalkHeadAnimation(AnimationType animationType)
		{
			if (_talkHead == null)
			{
				return;
			}
			if (_talkHead.TalkHeadHbdAnimation != null)
			{
				_talkHead.TalkHeadHbdAnimation.PlayAnimation(animationType, _talkHead.SkeletonAnimation);

			}
		}
		
		/// <summary>
		/// Only the panel matching the alignment stays active. Any alignment other than Left
		/// returns the right panel, even one that activates neither panel.
		/// </summary>
		private UI_GameplayConversationDisplayDetails EnableDisplayDetails(GameplayPopupAlignType gameplayPopupAlign)
		{
			bool isLeft = gameplayPopupAlign == GameplayPopupAlignType.Left;
			bool isRight = gameplayPopupAlign == GameplayPopupAlignType.Right;

			RightDisplayDetails.gameObject.SetActive(isRight);
			LeftDisplayDetails.gameObject.SetActive(isLeft);
			return isLeft ? LeftDisplayDetails : RightDisplayDetails;
		}
	}
}
