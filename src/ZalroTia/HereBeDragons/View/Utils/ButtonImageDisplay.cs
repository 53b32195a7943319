/*
 * Tints an Image to follow a GenericButton's state: normal when the button becomes interactable,
 * disabled when it stops being interactable, and a highlight color while the pointer is over it.
 * Initialize subscribes to the button's InteractableChanged event and attaches pointer enter and
 * exit entries to an EventTrigger on the button's object. OnDestroy removes the subscription. The
 * pointer callbacks check IsInteractable, so hovering a non-interactable button leaves or restores
 * the disabled color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZalroTia.HereBeDragons.View.Utils {

	public class ButtonImageDisplay : MonoBehaviour {

		[SerializeField]
		private GenericButton _connectedButton;
		[SerializeField]
		private Color _normalColor;
		[SerializeField]
		private Color _highlightColor;
		[SerializeField]
		private Color _dissabledColor;
		[SerializeField]
		private Image _displayImage;

		private bool _isInitialized = false;

		public void Start() {
			Initialize();
		}

		public void Initialize() {
			// The guard lets other code call Initialize before Start without subscribing twice or
			// adding duplicate trigger entries.
			if (_isInitialized) {
				return;
			}
			_isInitialized = true;

			_connectedButton.InteractableChanged += OnInteractableChanged;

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

			// Reuses an existing EventTrigger so entries already on the button stay in place, and
			// adds one only if none is present.
			EventTrigger eventTrigger = _connectedButton.gameObject.GetComponent<EventTrigger>();
			if (eventTrigger == null) {
				eventTrigger = _connectedButton.gameObject.AddComponent<EventTrigger>();
			}

			eventTrigger.triggers.Add(highlight);
			eventTrigger.triggers.Add(noHighlight);
		}

		public void OnDestroy() {
			_connectedButton.InteractableChanged -= OnInteractableChanged;
		}

		public void OnInteractableChanged(bool isEnabled) {
			if (isEnabled) {
				SetNormal();
			} else {
				SetDisabled();
			}
		}

		public void SetHighlight() {
			if (!_connectedButton.IsInteractable) {
				return;
			}
			SetColor(_highlightColor);
		}

		private void ResetHighlight() {
			if (!_connectedButton.IsInteractable) {
				SetDisabled();
				return;
			}
			SetNormal();
		}

		private void SetColor(Color color) {
			_displayImage.color = color;
		}

		public void SetNormal() {
			SetColor(_normalColor);
		}

		public void SetDisabled() {
			SetColor(_dissabledColor);
		}

		public void SetDisableColor(Color newColor) {
			_dissabledColor = newColor;
		}
	}
}
