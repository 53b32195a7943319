/*
 * Base manager for an ordered set of dice slots, where a slot's position in _slots is its index
 * everywhere else. SetSlotsCount stores the wanted count, and BuildSlots grows or shrinks the list
 * to match it. New slots come from the injected factory, and the background is hidden when there
 * are none. The other members look up slots, positions and held dice by index, and pass drops and
 * clean-ups to the individual UI_DiceSlot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Zenject;

using ZalroTia.Utils;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
	public class UI_DiceSlotsManager : MonoBehaviour
	{
		public Image BackgroundImage;

		public Transform tSlotsParent;
		public int maxSlotCount = 3;

		[SerializeField]
		protected List<UI_DiceSlot> _slots = new List<UI_DiceSlot>();

		protected int _slotsCount;

		[Inject]	private UI_DiceSlotFactory _uiDiceSlotFactory;

		private IKindCombatManager _owner;

		public int SlotsCount
		{
			get
			{
				return _slotsCount;
			}
		}

		public IKindCombatManager Owner
		{
			get
			{
				return _owner;
			}

			set
			{
				_owner = value;
			}
		}

		/// <summary>
		/// Returns the first slot with no die, or -1 when all are full.
		/// </summary>
		public int GetFirstFreeSlot()
		{
			return _slots.FindIndex(x => x.GetDie() == null);
		}

		public UI_DiceSlot SlotAt(int index)
		{
			return _slots[index];
		}

		public int SlotIndexOf(UI_DiceSlot uiDiceSlot)
		{
			return _slots.IndexOf(uiDiceSlot);
		}

		public bool DoesSlotExist(UI_DiceSlot slot)
		{
			return _slots.Contains(slot);
		}

		public Vector3 SlotPosition(int currentIndex)
		{
			return _slots[currentIndex].transform.position;
		}

		public Transform SlotTransform(int currentIndex)
		{
			return _slots[currentIndex].transform;
		}

		public UI_DiceController DiceControllerAtIndex(int slotIndex)
		{
			return _slots[slotIndex].GetDiceController();
		}

		public void SetSlotsCount(int slotsCount)
		{
			_slotsCount = slotsCount;
			BuildSlots();
		}

		/// <summary>
		/// Walks the first _slotsCount slots, which after BuildSlots equals the list length.
		/// </summary>
		public virtual void CleanUpSlots(bool isDeleteDiceController = true)
		{
			for (int i = 0; i < _slotsCount; i++)
			{
				CleanUpSlot(_slots[i], isDeleteDiceController);
			}
		}

		public virtual void CleanUpSlot(UI_DiceSlot uiDiceSlot, bool isDeleteDiceController = true)
		{
			uiDiceSlot.PlaceDice(null, isDeleteDiceController);
		}

		public void DropOnSlot(int slotIndex, UI_DiceController currentDice)
		{
			_slots[slotIndex].PlaceDice(currentDice);
		}

		/// <summary>
		/// Refuses slots of another manager; otherwise defers to the slot's own rule.
		/// </summary>
		public virtual bool OnDiceDropOnSlot(UI_DiceSlot slot, UI_DiceController currentDice)
		{
			if (_slots.Contains(slot))
			{
				return slot.OnDiceDropOnSlot(currentDice);
			}

			return false;
		}

		protected virtual void AddSlot(int slotIndex)
		{
			GameObject diceSlot = CreateSlot();
			diceSlot.transform.SetParent(tSlotsParent);
			// SetParent keeps the world scale by default, so the local scale is reset to 1
			// afterwards.
			diceSlot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			UI_DiceSlot slotObject = InitializeSlot(diceSlot, slotIndex);
			_slots.Add(slotObject);
		}

		protected virtual GameObject CreateSlot()
		{
			return _uiDiceSlotFactory.Create(tSlotsParent);
		}

		protected virtual UI_DiceSlot InitializeSlot(GameObject goSlot, int slotIndex)
		{
			UI_DiceSlot uiDiceSlot = goSlot.GetComponent<UI_DiceSlot>();
			uiDiceSlot.Initialize(this);

			return uiDiceSlot;
		}

		protected virtual void RemoveSlot(int slotIndex)
		{
			ObjectUtils.SafeDestroy(_slots[slotIndex].gameObject);
			_slots.RemoveAt(slotIndex);
		}

		/// <summary>
		/// Example: with 5 slots and a count of 3, slots 0 to 2 are reactivated and slots 4 then 3
		/// are destroyed. With 2 slots and a count of 4, slots 2 and 3 are added.
		/// </summary>
		protected virtual void BuildSlots()
		{
			int currentDiceSlots = _slots.Count;
			for (int i = 0; i < _slotsCount; i++)
			{
				if (i >= currentDiceSlots)
				{
					AddSlot(i);
				}
				else
				{
					_slots[i].gameObject.SetActive(true);
				}
			}

			// Destroy extra slots
			if (_slots.Count > _slotsCount)
			{
				int currentCount = _slots.Count;
				// Removes from the end so each RemoveAt leaves the lower indexes valid.
				for (int i = currentCount - 1; i >= _slotsCount; i--)
				{
					RemoveSlot(i);
				}
			}

			if (_slotsCount == 0)
			{
				if (BackgroundImage != null)
				{
					BackgroundImage.enabled = false;
				}
			}
			else
			{
				if (BackgroundImage != null)
				{
					BackgroundImage.enabled = true;
				}
			}
		}

		/// <summary>
		/// Appends the controllers of the first SlotsCount slots without clearing the list first.
		/// </summary>
		public List<UI_DiceController> GetAllDiceControllers(List<UI_DiceController> diceControllers)
		{
			if (diceControllers == null)
			{
				diceControllers = new List<UI_DiceController>();
			}

			for (int i = 0; i < SlotsCount; i++)
			{
				UI_DiceController controller = SlotAt(i).GetDiceController();
				if (controller != null)
				{
					diceControllers.Add(controller);
				}
			}

			return diceControllers;
		}
	}
}
