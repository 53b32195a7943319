/*
 * Recolors a Text or TextMeshProUGUI on this object to follow a GenericButton: normal or disabled
 * when its InteractableChanged event fires, and highlight while the pointer is over it if it is
 * interactable. Initialize looks up the text components once, subscribes to the event and adds
 * pointer enter and exit entries to the button's EventTrigger. OnDestroy unsubscribes. Coloring
 * before Initialize does nothing, since SetColor uses the components Initialize caches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace ZalroTia.HereBeDragons.View.Utils {

	public class ButtonTextDisplay : MonoBehaviour {

		public Color NormalColor;
		public Color HighlightColor;
		public Color DissabledColor;

		public GenericButton ConnectedButton;

		private Text _text;
		private TextMeshProUGUI _textTMP;
		private bool _isInitialized = false;

		public void Start() {
			Initialize();
		}

		public void Initialize() {
			if (_isInitialized) {
				return;
			}
			_isInitialized = true;
			_text = base.GetComponent<Text>();
			_textTMP = base.GetComponent<TextMeshProUGUI>();

			ConnectedButton.InteractableChanged += OnInteractableChanged;

			SetButtonTriggerEvents();

		}
		// Sets the hover triggers for this button
		private void SetButtonTriggerEvents() {
			EventTrigger.Entry highlight = new EventTrigger.Entry();
			highlight.eventID = EventTriggerType.PointerEnter;
			highlight.callback.AddListener((eventData) => { SetHighlight(); });

			EventTrigger.Entry noHighlight = new EventTrigger.Entry();
			noHighlight.eventID = EventTriggerType.PointerExit;
			noHighlight.callback.AddListener((eventData) => { ResetHighlight(); });

			EventTrigger eventTrigger = ConnectedButton.gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null) {
				eventTrigger = ConnectedButton.gameObject.AddComponent<EventTrigger>();
			}

			eventTrigger.triggers.Add(highlight);
			eventTrigger.triggers.Add(noHighlight);
		}

		public void OnDestroy() {
			ConnectedButton.InteractableChanged -= OnInteractableChanged;
		}

		public void OnInteractableChanged(bool isEnabled) {
			if (isEnabled) {
				SetNormal();
			} else {
				SetDisabled();
			}
		}

		public void SetHighlight() {
			if (!ConnectedButton.IsInteractable) {
				return;
			}
			SetColor(HighlightColor);
		}

		private void ResetHighlight() {
			// On pointer exit, a non-interactable button gets the disabled color instead of
			// normal.
			if (!ConnectedButton.IsInteractable) {
				SetDisabled();
				return;
			}
			SetNormal();
		}

		private void SetColor(Color color) {
			// Legacy Text wins when both components exist; with neither, the call does nothing.
			if (_text != null) {
				_text.color = color;
			} else if (_textTMP != null) {
				_textTMP.color = color;
			}
		}
		public void SetNormal() {
			SetColor(NormalColor);
		}

		public void SetDisabled() {
			SetColor(DissabledColor);
		}

		/// <summary>
		/// Only stores the color; the text keeps its current color until SetDisabled runs again.
		/// </summary>
		public void SetDisableColor(Color newColor) {
			DissabledColor = newColor;
		}
	}
}
