/*
 * Drives a scenario conversation popup: Setup takes a GameplayPopupData and shows its Content
 * entries one at a time, each click either stopping the current text reveal or moving to the next
 * entry, and the click after the last entry hides the popup. For each entry it asks the renderer
 * to set up or re-animate a talk head, fills the message with localized, tag-rewritten text,
 * starts the reveal effect and a quill sound, and flashes a localized prompt once the reveal
 * finishes. _currentContentIndex points at the next entry to show. _isClosing blocks clicks from
 * Hide until the popup's hide completion raises OnClicked.
 */
using System;
using System.Collections;
using Data.Character;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.ScenarioConversation
{
	public class UI_GameplayConversation : MonoBehaviour
	{
		public UI_GameplayConversationRenderer Renderer = null;
		public Button Button;
		public Transform TalkHeads;
		public Image BackgroundImage = null;
		public Button ButtonBackground = null;
		public Action OnClicked;
		
		/// <summary>
		/// Talk head objects looked up by TalkHeadInstance; slots 0 to 5 must be filled for the
		/// types that map to them.
		/// </summary>
		public UI_TalkHeadSkeletonAnimation[] TalkHeadInstances = null;
		
		[Inject]
		private HBDResourceManager _hbdResourceManager = null;
		[Inject]
		private HBDLocaleManager _hbdLocaleManager = null;
		[Inject]
		private global::Data.Character.CharacterPresetFactory _characterPresetFactory;
		[Inject]
		private HBDAudioManager _hbdAudioManager = null;
		
		/// <summary>
		/// Half-period of the prompt flicker in seconds, so one off-and-on cycle takes 0.4 s.
		/// </summary>
		private float _flashingPromptTime = 0.2f;
		private GameplayPopupData _gameplayPopupData = null;
		private int _currentContentIndex = 0;
		/// <summary>
		/// Handle returned by PlaySound for the current quill sound; -1 until the first entry
		/// starts one.
		/// </summary>
		private int _quillSoundIndex = -1;
		private IEnumerator _flashPromptCoroutine = null;
		/// <summary>
		/// Set by Hide and cleared when hiding completes; OnClick ignores input while it is true.
		/// </summary>
		private bool _isClosing = false;
		private bool _isUsingBackgroundImage = false;

		/// <summary>
		/// Both buttons route to OnClick, and the popup's hide-animation event ends the closing
		/// state; OnDestroy removes these same subscriptions.
		/// </summary>
		private void Start ()
		{
			Button.onClick.AddListener(OnClick);
			ButtonBackground.onClick.AddListener(OnClick);
			Renderer.Popup.OnHideAnimationCompleted += OnPopupHideAnimationCompleted;
		}

		private void OnDestroy()
		{
			// Stops a quill sound only if one was ever started.
			if (_quillSoundIndex != -1)
			{
				_hbdAudioManager.StopSound(_quillSoundIndex);
			}
			
			Button.onClick.RemoveListener(OnClick);
			ButtonBackground.onClick.RemoveListener(OnClick);
			Renderer.Popup.OnHideAnimationCompleted -= OnPopupHideAnimationCompleted;
		}

		public virtual void Show(bool isUsingBackgroundImage = true)
		{
			_isUsingBackgroundImage = isUsingBackgroundImage;
			// The background image is turned on here only when requested; the flag also decides
			// which object NextContent selects.
			if (_isUsingBackgroundImage)
			{
				BackgroundImage.gameObject.SetActive(true);
			}
			Renderer.Show();
		}

		public virtual void Hide(bool isAnimation = true)
		{
			_isClosing = true;
			BackgroundImage.gameObject.SetActive(false);
			Renderer.Hide(isAnimation);
			// Without animation the completion handler is called here directly, so _isClosing is
			// cleared and OnClicked is raised right away.
			if (isAnimation == false)
			{
				OnPopupHideAnimationCompleted();
			}
		}

		/// <summary>
		/// Restarts from the first entry; Content must hold at least one entry, since NextContent
		/// reads index 0 at once.
		/// </summary>
		public void Setup(GameplayPopupData newGameplayPopupData)
		{
			_gameplayPopupData = newGameplayPopupData;
			_currentContentIndex = 0;
			NextContent();
		}

		private void NextContent()
		{
			// UpdateContent reads the entry at the current index before the increment, so
			// afterwards the index names the next entry. With 2 entries, Setup shows 0 and leaves
			// 1, a click shows 1 and leaves 2, and the next click finds 2 >= 2 and hides.
			UpdateContent();
			_currentContentIndex++;
			// The left and right display details are reused across entries, so an earlier handler
			// is removed before adding one, which keeps a single OnRevealedCompleted subscription.
			if (Renderer.CurrentDisplayDetails.RevealTextEffect.OnRevealedCompleted != null)
			{
				Renderer.CurrentDisplayDetails.RevealTextEffect.OnRevealedCompleted -= OnRevealedCompleted;
			}
			Renderer.CurrentDisplayDetails.RevealTextEffect.OnRevealedCompleted += OnRevealedCompleted;
			Renderer.CurrentDisplayDetails.RevealTextEffect.Execute();
			// The handle is kept so OnClick, OnRevealedCompleted and OnDestroy can stop this
			// sound.
			_quillSoundIndex = _hbdAudioManager.PlaySound(SoundAssetID.Quill, false, UnityEngine.Random.Range(0.0f, 3.0f));
			// Gives the EventSystem a selected object that matches the mode chosen in Show.
			if (_isUsingBackgroundImage)
			{
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(BackgroundImage.gameObject);
			}
			else
			{
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(Button.gameObject);
			}
		}

		/// <summary>
		/// Turns &lt;b&gt; and &lt;/b&gt; into a TextMeshPro color tag pair, then for Neptune
		/// reverses the whole string.
		/// </summary>
		private string ParseRawContent(string text, TalkHeadType talkHeadType)
		{
			text = text.Replace("<b>", "<color=#5B6A29>");
			text = text.Replace("</b>", "</color>");
			if(talkHeadType == TalkHeadType.Neptune)
				text = ReverseText(text);
			return text;
		}
		
		private string ReverseText(string text)
		{
			// Null passes through; otherwise the characters are reversed, so "abc" becomes "cba".
			if (text == null) return null;
			char[] array = text.ToCharArray();
			global::System.Array.Reverse(array);
			return new string(array);
		}
		
		private void UpdateContent()
		{
			GameplayPopupContentData currentGameplayPopupContentData = _gameplayPopupData.Content[_currentContentIndex];
			// The first entry always sets up its talk head; later entries do so only when the
			// speaker type differs from the previous entry or, for the same type, the OtherId
			// differs.
			if (_currentContentIndex == 0)
			{
				Renderer.SetupTalkHead(TalkHeadName(currentGameplayPopupContentData.TalkHeadType, currentGameplayPopupContentData.TalkHeadOtherId), TalkHeadInstance(currentGameplayPopupContentData.TalkHeadType), currentGameplayPopupContentData.TalkHeadOtherId, TalkHeads, IsDefaultTalkHeadPosition(currentGameplayPopupContentData.TalkHeadType), currentGameplayPopupContentData.PopupAlignType);
				Renderer.PlayTalkHeadAnimation(currentGameplayPopupContentData.AnimationType);
			
			}
			else
			{
				GameplayPopupContentData previousGameplayPopupContentData = _gameplayPopupData.Content[_currentContentIndex - 1];
				if (currentGameplayPopupContentData.TalkHeadType != previousGameplayPopupContentData.TalkHeadType || (currentGameplayPopupContentData.TalkHeadType == previousGameplayPopupContentData.TalkHeadType && currentGameplayPopupContentData.TalkHeadOtherId != previousGameplayPopupContentData.TalkHeadOtherId))
				{
					Renderer.SetupTalkHead(TalkHeadName(currentGameplayPopupContentData.TalkHeadType, currentGameplayPopupContentData.TalkHeadOtherId), TalkHeadInstance(currentGameplayPopupContentData.TalkHeadType), currentGameplayPopupContentData.TalkHeadOtherId, TalkHeads, IsDefaultTalkHeadPosition(currentGameplayPopupContentData.TalkHeadType), currentGameplayPopupContentData.PopupAlignType);
					Renderer.PlayTalkHeadAnimation(currentGameplayPopupContentData.AnimationType);
				}
				else
				{
					// Same speaker as before: the head stays and its animation restarts only when
					// the animation type changes, so Idle followed by Idle plays nothing new.
					if (currentGameplayPopupContentData.AnimationType != previousGameplayPopupContentData.AnimationType)
					{
						Renderer.PlayTalkHeadAnimation(currentGameplayPopupContentData.AnimationType);
					}
				}
			}
			
		
			// The Text field is a locale key; its lookup result goes through ParseRawContent
			// before display.
			Renderer.CurrentDisplayDetails.Message.text = ParseRawContent( _hbdLocaleManager.GetString(currentGameplayPopupContentData.Text, true), currentGameplayPopupContentData.TalkHeadType);
		}

		/// <summary>
		/// False only for Other; the renderer combines this with the alignment to decide whether to
		/// flip the head.
		/// </summary>
		private bool IsDefaultTalkHeadPosition(TalkHeadType talkHeadType)
		{
			return talkHeadType != TalkHeadType.Other;
		}

		private string TalkHeadName(TalkHeadType talkHeadType, string talkHeadOtherId)
		{
			string characterName = string.Empty;
			if (talkHeadType != TalkHeadType.Other)
			{
				// Named speakers use a key built from the enum name, so Alchemist gives
				// "STR_Alchemist"; Other speakers use the preset's character name as the key.
				characterName = "STR_" + talkHeadType;
			}
			else
			{
				global::Data.Character.CharacterPresetData characterPresetData = _characterPresetFactory.GetConcreteData(talkHeadOtherId);
				characterName = characterPresetData.CharacterData.Name;
			}
			return _hbdLocaleManager.GetString(characterName, true);
		}

		private void OnClick()
		{
			// While closing, clicks do nothing, so the last entry cannot trigger Hide twice.
			if (_isClosing) return;
			_hbdAudioManager.StopSound(_quillSoundIndex);
			// A click while the text is still being revealed calls Stop and returns without
			// advancing.
			if (Renderer.CurrentDisplayDetails.RevealTextEffect.IsTextRevealed == false)
			{
				Renderer.CurrentDisplayDetails.RevealTextEffect.Stop();
				return;
			}
			StopFlashingPrompt();
			// After the last entry the index equals Count, so this click hides instead of
			// advancing.
			if (_currentContentIndex >= _gameplayPopupData.Content.Count)
			{
				Hide();
				return;
			}
			NextContent();
		}
		
		/// <summary>
		/// Runs when the reveal ends: silences the quill and starts the prompt flashing.
		/// </summary>
		private void OnRevealedCompleted()
		{
			_hbdAudioManager.StopSound(_quillSoundIndex);
			StartFlashingPrompt();
		}
		
		public void StartFlashingPrompt()
		{
			Renderer.CurrentDisplayDetails.Prompt.text = _hbdLocaleManager.GetString("STR_PopupGoOn", true);
			Renderer.CurrentDisplayDetails.Prompt.enabled = true;

			// The enumerator is stored so StopFlashingPrompt can stop this exact coroutine.
			_flashPromptCoroutine = FlickingCoroutine(Renderer.CurrentDisplayDetails.Prompt);
			StartCoroutine(_flashPromptCoroutine);
		}

		/// <summary>
		/// Disables the prompt and stops the coroutine started by StartFlashingPrompt; OnClick
		/// calls it only once the text is revealed.
		/// </summary>
		public void StopFlashingPrompt()
		{
			Renderer.CurrentDisplayDetails.Prompt.text = _hbdLocaleManager.GetString("STR_PopupGoOn", true);
			Renderer.CurrentDisplayDetails.Prompt.enabled = false;
			StopCoroutine(_flashPromptCoroutine);
		}
		
		/// <summary>
		/// Never ends on its own: it toggles the prompt off, then on, every _flashingPromptTime
		/// seconds until StopCoroutine is called.
		/// </summary>
		private IEnumerator FlickingCoroutine(TMP_Text text)
		{
			for (;;)
			{
				text.enabled = false;
				yield return new WaitForSeconds(_flashingPromptTime);
				text.enabled = true;
				yield return new WaitForSeconds(_flashingPromptTime);
			}
		}
		
		/// <summary>
		/// Final step of closing, reached from the popup event or from Hide without animation: it
		/// reopens clicks and notifies OnClicked.
		/// </summary>
		private void OnPopupHideAnimationCompleted()
		{
			_isClosing = false;
			OnClicked?.Invoke();
		}

		/// <summary>
		/// Maps a speaker type to its TalkHeadInstances slot; Narrator and any type not listed
		/// return null, which the renderer handles by showing no head.
		/// </summary>
		private UI_TalkHeadSkeletonAnimation TalkHeadInstance(TalkHeadType talkHeadType)
		{
			if (talkHeadType == TalkHeadType.None)
			{
				return TalkHeadInstances[0];
			}
			if (talkHeadType == TalkHeadType.Alchemist)
			{
				return TalkHeadInstances[1];
			}
			if (talkHeadType == TalkHeadType.Inkeeper)
			{
				return TalkHeadInstances[2];
			}
			if (talkHeadType == TalkHeadType.Narrator)
			{
				return null;
			}
			if (talkHeadType == TalkHeadType.Other)
			{
				return TalkHeadInstances[3];
			}
			if (talkHeadType == TalkHeadType.Neptune)
			{
				return TalkHeadInstances[4];
			}
			if (talkHeadType == TalkHeadType.DeadParrot)
			{
				return TalkHeadInstances[5];
			}
			return null;
		}
	}
}
