/*
 * Shows a combat dice pool as a row of UI slots and keeps two dictionaries in step: one from a
 * die's index in the HBDDiceData pool list to the slot holding it, and its reverse. RefreshView
 * reconciles the slots with that data list by creating, removing or revaluing dice. SortDice then
 * reorders the slots and animates the moved dice into their new places, raising
 * OnPreparingDiceCompleted once every move has landed. Drags reported by the injected movement
 * detector become assign begin or continue events, and callers finish or cancel an assignment
 * through AssignCompleted or AssignCancel. Initialize, run from Start, creates the dictionaries,
 * so no lookup works before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using PathologicalGames;

using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Logic.Combat;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
	public class UI_DicePool : UI_DiceSlotsManager
	{
		// Injectables
		[Inject] private UI_DiceMovementDetector _uiDiceMovementDetector;
		[Inject] protected DiceRollingManager _diceRollingManager;
		[Inject] protected UI_CombatManager _uiCombatManager;
		[Inject] protected CombatFsm _combatFsm;
		[Inject] private HBDAudioManager _hbdAudioManager;

		[Header("ANIMATIONS")]
		public float BackDiceTime = 0.1f;
		public LeanTweenType BackDiceTweenType = LeanTweenType.easeOutElastic;

		public Action<UI_DiceController> OnAssignDiceCompleted;
		public Action<int, DiceSlotType> OnAssignDiceBegin;
		public Action<int, DiceSlotType> OnAssignDiceContinue;
		public Action OnPreparingDiceCompleted;
		public Action<int, DiceSlotType> OnAssignDiceBreak;
		public DiceSlotType DiceSlotType;
		/// <summary>
		/// Pool index to slot index, the inverse of _slotIndexToDiceIndex; indexer lookups throw
		/// KeyNotFoundException for unmapped keys.
		/// </summary>
		protected Dictionary<int, int> _diceIndexToSlotIndex;
		protected Dictionary<int, int> _slotIndexToDiceIndex;
		/// <summary>
		/// Target slot of each die sent to MoveDieToParentSlot, read back by OnAnimateAssigning
		/// when that move ends.
		/// </summary>
		private Dictionary<UI_DiceController, int> _assigningDiceControllerToSlotIndex;

		/// <summary>
		/// Scratch lists shared by all instances and refilled on each use to avoid allocating.
		/// </summary>
		private static List<UI_DiceController> s_diceControllerHelperList = new List<UI_DiceController>();
		private static List<UI_DiceSlot> s_diceSlotHelperList = new List<UI_DiceSlot>();

		/// <summary>
		/// OnPreparingDiceCompleted fires when this reaches _assignAnimationsCount.
		/// </summary>
		private int _assignAnimationsCompleted;
		private int _assignAnimationsCount;
		private UI_DiceController _draggingDiceController;

		protected void FixCenterPositionOfDiceControllers()
		{
			for (int i = 0; i < _slots.Count; i++)
			{
				UI_DiceController controller = _slots[i].GetDiceController();
				if (controller != null)
				{
					// Return dice controllers to the slot center
					controller.transform.localPosition = Vector3.zero;
				}
			}
		}

		/// <summary>
		/// Only reaches dice recorded in the last animated batch; FreezeAllDiceControllers covers
		/// every held die.
		/// </summary>
		public void ForceEnableDraggingAllDice(bool isDraggingEnable)
		{
			foreach (KeyValuePair<UI_DiceController, int> KeyValue in _assigningDiceControllerToSlotIndex)
			{
				KeyValue.Key.EnableDragging(isDraggingEnable);
			}
		}

		private void Start()
		{
			Initialize();
		}

		public void OnDestroy()
		{
			Dispose();
		}

		/// <summary>
		/// Overrides must call base, or the dictionaries stay null and drags go unheard.
		/// </summary>
		public virtual void Initialize()
		{
			_uiDiceMovementDetector.OnDiceControllerDrag += OnDiceDrag;

			_diceIndexToSlotIndex = new Dictionary<int, int>();
			_slotIndexToDiceIndex = new Dictionary<int, int>();
			_assigningDiceControllerToSlotIndex = new Dictionary<UI_DiceController, int>();
		}

		public virtual void Dispose()
		{
			_uiDiceMovementDetector.OnDiceControllerDrag -= OnDiceDrag;
		}

		/// <summary>
		/// Throws for an unmapped pool index; GetSlotForDiceIndex returns null instead.
		/// </summary>
		public int GetSlotIndexForDiceIndex(int diceIndex)
		{
			return _diceIndexToSlotIndex[diceIndex];
		}

		public UI_DiceSlot GetSlotForDiceIndex(int diceIndex)
		{
			if (!_diceIndexToSlotIndex.ContainsKey(diceIndex))
			{
				return null;
			}

			int slotIndex = _diceIndexToSlotIndex[diceIndex];
			UI_DiceSlot slot = SlotAt(slotIndex);

			return slot;
		}

		public int GetDiceIndexForSlotIndex(int slotIndex)
		{
			return _slotIndexToDiceIndex[slotIndex];
		}

		/// <summary>
		/// Returns -1 for a slot outside this pool, but throws for a slot here with no mapped die.
		/// </summary>
		public int GetDiceIndexForDiceSlot(UI_DiceSlot uiDiceSlot)
		{
			int slotIndex = _slots.IndexOf(uiDiceSlot);
			if (slotIndex == -1)
			{
				return -1;
			}

			return _slotIndexToDiceIndex[slotIndex];
		}

		public int GetSlotIndexForDiceController(UI_DiceController uiDiceController)
		{
			return _slots.FindIndex(x => x.GetDiceController() == uiDiceController);
		}

		public int GetDiceIndexForDiceController(UI_DiceController uiDiceController)
		{
			int slotIndex = GetSlotIndexForDiceController(uiDiceController);
			if (slotIndex == -1)
			{
				return -1;
			}

			return _slotIndexToDiceIndex[slotIndex];
		}

		public UI_DiceController GetDiceControllerForDiceIndex(int diceIndex)
		{
			UI_DiceSlot slot = GetSlotForDiceIndex(diceIndex);
			if (slot == null)
			{
				return null;
			}

			return slot.GetDiceController();
		}

		/// <summary>
		/// Clears and refills the given list, or a new one, with the controllers of the given slots
		/// in their order, skipping empty slots.
		/// </summary>
		protected List<UI_DiceController> GetAllDiceControllers(List<UI_DiceSlot> diceSlots, List<UI_DiceController> diceControllers = null)
		{
			if (diceControllers == null)
			{
				diceControllers = new List<UI_DiceController>();
			}

			diceControllers.Clear();
			for (int i = 0; i < diceSlots.Count; i++)
			{
				UI_DiceController controller = diceSlots[i].GetDiceController();
				if (controller != null)
				{
					diceControllers.Add(controller);
				}
			}

			return diceControllers;
		}

		/// <summary>
		/// Drops both mappings for the die and empties its slot without despawning it, so the
		/// controller survives for the OnAssignDiceCompleted handler. A controller in no slot gives
		/// slot index -1, and the dictionary lookup throws.
		/// </summary>
		public void AssignCompleted(UI_DiceController diceController)
		{
			int slotIndex = GetSlotIndexForDiceController(diceController);
			int diceIndex = _slotIndexToDiceIndex[slotIndex];
			_diceIndexToSlotIndex.Remove(diceIndex);
			_slotIndexToDiceIndex.Remove(slotIndex);

			RemoveDice(diceController, false);

			if (OnAssignDiceCompleted != null)
			{
				OnAssignDiceCompleted(diceController);
			}
		}

		public void AssignCancel(UI_DiceController uiDiceController)
		{
			int slotIndex = GetSlotIndexForDiceController(uiDiceController);
			AnimateBacking(uiDiceController.gameObject, SlotPosition(slotIndex), uiDiceController);
		}

		/// <summary>
		/// Ignores dice not held here; raises Continue while _draggingDiceController is set,
		/// otherwise Begin.
		/// </summary>
		private void OnDiceDrag(UI_DiceController diceController)
		{
			int diceIndex = GetDiceIndexForDiceController(diceController);
			if (diceIndex == -1)
			{
				return;
			}

			if (_draggingDiceController != null)
			{
				if (OnAssignDiceContinue != null)
				{
					OnAssignDiceContinue(diceIndex, DiceSlotType);
				}
			}
			else
			{
				if (OnAssignDiceBegin != null)
				{
					OnAssignDiceBegin(diceIndex, DiceSlotType);
				}
			}
		}

		/// <summary>
		/// Move callback: parents the die into its recorded slot and raises
		/// OnPreparingDiceCompleted on the last outstanding move.
		/// </summary>
		private void OnAnimateAssigning(UI_DiceController uiDiceController)
		{
			_hbdAudioManager.PlaySound(SoundAssetID.AssignDice, false, 0.0f);

			_assignAnimationsCompleted++;

			int slotIndex = _assigningDiceControllerToSlotIndex[uiDiceController];
			DropOnSlot(slotIndex, uiDiceController);

			if (OnPreparingDiceCompleted != null && _assignAnimationsCompleted == _assignAnimationsCount)
			{
				OnPreparingDiceCompleted();
			}
		}

		private void AnimateBacking(GameObject dice, Vector3 destination, UI_DiceController diceController)
		{
			diceController.EnableDragging(false);
			LeanTween.move(dice, destination, BackDiceTime).setEase(BackDiceTweenType).setOnComplete(OnAnimateBacking, diceController);
		}

		/// <summary>
		/// Re-enables dragging and clears the drag state before OnAssignDiceBreak, whose index is
		/// -1 if the die is no longer in a slot.
		/// </summary>
		private void OnAnimateBacking(object onCompleteParam)
		{
			_hbdAudioManager.PlaySound(SoundAssetID.AssignDice, false, 0.0f);

			UI_DiceController diceController = (UI_DiceController)onCompleteParam;
			diceController.EnableDragging(true);

			_draggingDiceController = null;

			int diceIndex = GetDiceIndexForDiceController(diceController);

			if (OnAssignDiceBreak != null)
			{
				OnAssignDiceBreak(diceIndex, DiceSlotType);
			}
		}

		/// <summary>
		/// Mappings are kept. A controller in no slot makes SlotAt(-1) throw.
		/// </summary>
		public void RemoveDice(UI_DiceController uiDiceController, bool isDeleteDiceController = true)
		{
			int slotIndex = GetSlotIndexForDiceController(uiDiceController);

			CleanUpSlot(SlotAt(slotIndex), isDeleteDiceController);

			_draggingDiceController = null;
		}

		public void Clear()
		{
			CleanUpSlots();

			_diceIndexToSlotIndex.Clear();
			_slotIndexToDiceIndex.Clear();
			_assigningDiceControllerToSlotIndex.Clear();
		}

		/// <summary>
		/// Reconciles slots with the data by pool index: a null entry removes its die, a new entry
		/// gets a die in the first free slot, and a changed value is rewritten. A new die needs a
		/// free slot, since index -1 makes SlotPosition throw.
		/// </summary>
		public void RefreshView(List<HBDDiceData> dicePool)
		{
			UI_DiceController currentUIDice = null;
			HBDDiceData currentDiceData = null;
			for (int i = 0; i < dicePool.Count; i++)
			{
				currentDiceData = dicePool[i];
				currentUIDice = GetDiceControllerForDiceIndex(i);

				if (currentDiceData == null && currentUIDice != null)
				{
					RemoveDice(currentUIDice, true);
				}
				else if (currentDiceData != null && currentUIDice == null)
				{
					// Initialize the slot
					int slotIndex = GetFirstFreeSlot();

					currentUIDice = _diceRollingManager.CreateDie(SlotPosition(slotIndex), currentDiceData.Value, true, true, true, _combatFsm.CombatData.DiceValueSpecialActionEffect);
					// Placed without animation, so no move callback counts toward completion.
					AddDiceAtDiceIndex(currentUIDice, i, false);

					SlotAt(slotIndex).PlaceDice(currentUIDice);
				}

				// Refresh the value
				if (currentDiceData != null && currentDiceData.Value != currentUIDice.DiceValue)
				{
					currentUIDice.SetValue(currentDiceData.Value);
				}
			}

			RefreshAllDiceSlots();

			SortDice();
		}

		/// <summary>
		/// Sorts a copy of the slots, then walks the sorted order so that position dstSlotIdx
		/// receives the die of the slot sorted there. Example: slot 0 holds pool die 0 and slot 1
		/// holds pool die 1, sorted as [slot 1, slot 0]. Die 1 is remapped to slot 0 and die 0 to
		/// slot 1, and both slots are emptied. Both controllers tween across, so the count is 2 and
		/// OnPreparingDiceCompleted fires when the second callback lands.
		/// </summary>
		private void SortDice()
		{
			s_diceSlotHelperList.Clear();
			s_diceSlotHelperList.AddRange(_slots);

			DiceHelper.SortDiceSlots(s_diceSlotHelperList);

			s_diceControllerHelperList = GetAllDiceControllers(s_diceSlotHelperList, s_diceControllerHelperList);

			if (s_diceControllerHelperList.Count < 2)
			{
				if (OnPreparingDiceCompleted != null)
				{
					OnPreparingDiceCompleted();
				}

				return;
			}

			// The loop overwrites the live map, so source lookups read this snapshot.
			Dictionary<int, int> copySlotToDiceIndex = new Dictionary<int, int>(_slotIndexToDiceIndex);

			_assignAnimationsCompleted = 0;
			_assignAnimationsCount = s_diceControllerHelperList.Count;
			for (int dstSlotIdx = 0; dstSlotIdx < s_diceSlotHelperList.Count; dstSlotIdx++)
			{
				UI_DiceSlot currentDiceSlot = s_diceSlotHelperList[dstSlotIdx];

				int srcSlotIdx = SlotIndexOf(currentDiceSlot);
				// Already in place: no move, counted as finished.
				if (srcSlotIdx == dstSlotIdx)
				{
					if (s_diceControllerHelperList.Count > 0)
					{
						s_diceControllerHelperList.RemoveAt(0);
						_assignAnimationsCompleted++;
					}
				}
				else
				{
					if (copySlotToDiceIndex.ContainsKey(srcSlotIdx))
					{
						int diceIndex = copySlotToDiceIndex[srcSlotIdx];

						_diceIndexToSlotIndex[diceIndex] = dstSlotIdx;
						_slotIndexToDiceIndex[dstSlotIdx] = diceIndex;
					}
					else
					{
						// An empty slot moves here, so no die stays mapped to it.
						_slotIndexToDiceIndex.Remove(dstSlotIdx);
					}

					// SlotAt(srcSlotIdx) is this same slot; it is emptied without despawning so
					// its die can move.
					if (currentDiceSlot.GetDiceController() != null)
					{
						CleanUpSlot(SlotAt(srcSlotIdx), false);

					}

					if (s_diceControllerHelperList.Count > 0)
					{
						// The head of the list is the next die in sorted order; it tweens to this
						// destination.
						UI_DiceController currentDiceController = s_diceControllerHelperList[0];

						_assigningDiceControllerToSlotIndex[currentDiceController] = dstSlotIdx;

						currentDiceController.MoveDieToParentSlot(SlotTransform(dstSlotIdx), OnAnimateAssigning);

						s_diceControllerHelperList.RemoveAt(0);
					}
				}
			}

			// Fires here when no move was started, since no callback will.
			if (OnPreparingDiceCompleted != null && _assignAnimationsCompleted == _assignAnimationsCount)
			{
				OnPreparingDiceCompleted();
			}
		}

		// CAUTION: Erases all previous assignments
		public void AssignDice(List<HBDDiceData> dicePool, List<UI_DiceController> diceControllers)
		{
			if (diceControllers == null)
			{
				return;
			}

			// Die k goes to pool index k and slot k, each animated, and completion waits for all
			// of them.
			_assignAnimationsCompleted = 0;
			_assignAnimationsCount = diceControllers.Count;

			_assigningDiceControllerToSlotIndex.Clear();

			for (int dstSlotIdx = 0; dstSlotIdx < diceControllers.Count; dstSlotIdx++)
			{
				AddDiceAtDiceIndexCore(diceControllers[dstSlotIdx], dstSlotIdx, dstSlotIdx);
			}
		}

		/// <summary>
		/// Reuses the slot already mapped to this pool index or claims the first free one;
		/// completion waits for this single move.
		/// </summary>
		public void AddDiceAtDiceIndex(UI_DiceController diceController, int diceIndex, bool isAnimate = true)
		{
			_assignAnimationsCompleted = 0;
			_assignAnimationsCount = 1;

			_assigningDiceControllerToSlotIndex.Clear();

			if (!_diceIndexToSlotIndex.ContainsKey(diceIndex))
			{
				int freeSlotIndex = GetFirstFreeSlot();
				_diceIndexToSlotIndex[diceIndex] = freeSlotIndex;
				_slotIndexToDiceIndex[freeSlotIndex] = diceIndex;
			}

			AddDiceAtDiceIndexCore(diceController, diceIndex, _diceIndexToSlotIndex[diceIndex], isAnimate);
		}

		/// <summary>
		/// Animated dice finish in OnAnimateAssigning; the immediate path places the die with
		/// dragging on and counts nothing.
		/// </summary>
		private void AddDiceAtDiceIndexCore(UI_DiceController diceController, int diceIndex, int slotIndex, bool isAnimate = true)
		{
			_slotIndexToDiceIndex[slotIndex] = diceIndex;
			_diceIndexToSlotIndex[diceIndex] = slotIndex;

			if (isAnimate)
			{
				_assigningDiceControllerToSlotIndex[diceController] = slotIndex;
				diceController.MoveDieToParentSlot(SlotTransform(slotIndex), OnAnimateAssigning);
			}
			else
			{
				diceController.EnableDragging(true);
				DropOnSlot(slotIndex, diceController);
			}
		}

		private void RefreshAllDiceSlots()
		{
			for (int i = 0; i < _slots.Count; i++)
			{
				_slots[i].RefreshBackgroundColor();
			}
		}

		public void FreezeAllDiceControllers(bool isFreeze)
		{
			s_diceControllerHelperList = GetAllDiceControllers(_slots, s_diceControllerHelperList);
			foreach (UI_DiceController diceController in s_diceControllerHelperList)
			{
				diceController.EnableDragging(!isFreeze);
			}
		}

		/// <summary>
		/// Removing a slot shifts the indexes of later slots, so both mappings are cleared.
		/// </summary>
		protected override void RemoveSlot(int slotIndex)
		{
			base.RemoveSlot(slotIndex);

			_diceIndexToSlotIndex.Clear();
			_slotIndexToDiceIndex.Clear();
		}
	}
}
