// Stand-in for the Unity engine (UnityEngine.EventSystems): the pointer/drag handler interfaces the project
// implements, the event data passed to them, EventSystem.current and EventTrigger. There is no input module:
// tests call the handlers themselves.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public GameObject pointerDrag { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
	}

	public class EventSystem : UIBehaviour
	{
		// The enabled EventSystem; a scene made by the host has none, so one is made on first use, as the Unity
		// editor puts one in every scene with UI.
		public static EventSystem current
		{
			get
			{
				foreach (GameObject go in EngineLoop.GameObjects)
				{
					EventSystem eventSystem = go.GetComponent<EventSystem>();
					if (eventSystem != null && eventSystem.isActiveAndEnabled)
					{
						return eventSystem;
					}
				}
				return new GameObject("EventSystem").AddComponent<EventSystem>();
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}
	}

	public enum EventTriggerType
	{
		PointerEnter = 0,
		PointerExit = 1
	}

	// Calls the callbacks of its entries for the pointer events it receives.
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerEnter;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] private List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get { return m_Delegates ?? (m_Delegates = new List<Entry>()); }
			set { m_Delegates = value; }
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerEnter, eventData);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerExit, eventData);
		}

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}
	}
}
