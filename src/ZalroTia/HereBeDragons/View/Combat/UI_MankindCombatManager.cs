/*
 * Builds and tracks one command-points slot view per combat entity on the mankind side, keyed by
 * entity ID. RefreshView runs the base refresh and then walks every combat entity. Each entity
 * gets a slot from the injected factory the first time it is seen, its board view is moved into
 * that slot, and the slot is refreshed from the entity data. The ID-to-slot dictionary is the
 * shared state. The visibility methods show and highlight or hide slots through it, and a reverse
 * lookup maps a slot back to its entity ID.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.View.Animation;
using Spine.Unity;
using ZalroTia.HereBeDragons.Data.Combat;
using UnityEngine;
using Zenject;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Utils;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_MankindCombatManager : UI_KindCombatManager
	{
		public float MateGUIOffset = -10f;
		public float CombatEntityContainerOffset = 5f;

		[Inject]
		private UI_MateCombatFactory _uiMateCombatFactory;

		[Inject]
		private UI_CombatEntityCommandPointsSlotFactory _uiCombatEntityCommandPointsSlotFactory;

		private Dictionary<string, UI_CombatEntityCommandPointsSlot> _combatEntityIdToEntityCommandPointsSlotView = new Dictionary<string, UI_CombatEntityCommandPointsSlot>();

		/// <summary>
		/// The as cast yields null when the kind data is not MankindData, rather than throwing.
		/// </summary>
		public MankindData MankindData => _kindData as MankindData;

		public override void RefreshView(KindData kindData)
		{
			base.RefreshView(kindData);
			RefreshEntityCommandPointsSlots();
		}

		/// <summary>
		/// Integer division groups origin rows in threes: a rowIndex of 7 gives 2, and rowIndex 0,
		/// 1 and 2 all give 0.
		/// </summary>
		int GetEntityIndexBasedOnRow(CombatEntityData newCombatEntityData)
		{
			int columnIndex = -1;
			int rowIndex;
			_combatFsm.CombatData.CombatBoardData.GetCombatEntityOrigin(newCombatEntityData, out columnIndex, out rowIndex);
			int row = rowIndex / 3;
			return row;
		}

		/// <summary>
		/// Gathers every entity's origin row, sorts by row and returns the given entity's position
		/// in that order, or -1 if it is not in the kind's list. With rows 4, 1 and 2, the entity
		/// at row 4 returns 2. Dictionary.Add throws if the list holds the same entity twice.
		/// </summary>
		int GetEntityIndexBasedOnRowAndEntityCount(CombatEntityData newCombatEntityData)
		{
			int columnIndex = -1;
			int rowIndex;
			Dictionary<CombatEntityData, int> rows = new Dictionary<CombatEntityData, int>();
			for (int i = 0; i < _kindData.CombatEntities.Count; i++)
			{
				CombatEntityData combatEntityData = _kindData.CombatEntities[i];
				_combatFsm.CombatData.CombatBoardData.GetCombatEntityOrigin(combatEntityData, out columnIndex, out rowIndex);
				rows.Add(combatEntityData, rowIndex);
			}

			var items = from entry in rows orderby entry.Value select entry;

			int index = 0;
			foreach (KeyValuePair<CombatEntityData, int> pair in items)
			{
				if (pair.Key == newCombatEntityData)
				{
					return index;
				}

				index++;
			}

			return -1;
		}

		public string GetEntityIdByCombatEntityCommandPointsSlot(
			UI_CombatEntityCommandPointsSlot combatEntityCommandPointsSlot)
		{
			// The reverse lookup scans the values, and a slot that was never registered yields an
			// empty string instead of an exception.
			if (_combatEntityIdToEntityCommandPointsSlotView.ContainsValue(combatEntityCommandPointsSlot))
			{
				return _combatEntityIdToEntityCommandPointsSlotView
					.First(x => x.Value == combatEntityCommandPointsSlot).Key;
			}

			return string.Empty;
		}

		public void SetEntityCommandPointSlotsTargetsVisibility(bool isShow)
		{
			foreach (var pair in _combatEntityIdToEntityCommandPointsSlotView)
			{
				pair.Value.ChangeVisibility(isShow);
				// Showing also highlights the slot, while hiding puts back its normal background
				// color.
				if (isShow)
				{
					pair.Value.HighlightSlot();
				}
				else
				{
					pair.Value.RefreshBackgroundColor();
				}
			}
		}

		public void SetEntityCommandPointsSlotsTargetsVisibilityByEntityDatas(
			List<CombatEntityData> targets, bool isShow)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				// The indexer throws for a target that has no slot yet, so its slot must first be
				// made by RefreshEntityCommandPointsSlotView.
				_combatEntityIdToEntityCommandPointsSlotView[targets[i].ID].ChangeVisibility(isShow);
				_combatEntityIdToEntityCommandPointsSlotView[targets[i].ID].HighlightSlot();
			}
		}

		public void RefreshEntityCommandPointsSlots()
		{
			for (int i = 0; i < _kindData.CombatEntities.Count; i++)
			{
				CombatEntityData combatEntityData = _kindData.CombatEntities[i];
				RefreshEntityCommandPointsSlotView(combatEntityData);
			}
		}

		public void RefreshEntityCommandPointsSlotView(CombatEntityData combatEntityData)
		{
			UI_CombatEntityCommandPointsSlot combatEntityCommandPointsSlot = null;
			// A slot is created the first time an ID is seen and is reused on each later refresh.
			if (!_combatEntityIdToEntityCommandPointsSlotView.ContainsKey(combatEntityData.ID))
			{
				combatEntityCommandPointsSlot = CreateCommandPointsSlot(combatEntityData);
			}
			else
			{
				combatEntityCommandPointsSlot = _combatEntityIdToEntityCommandPointsSlotView[combatEntityData.ID];
			}

			combatEntityCommandPointsSlot.RefreshView(combatEntityData);
		}

		protected UI_CombatEntityCommandPointsSlot CreateCommandPointsSlot(CombatEntityData combatEntityData)
		{
			GameObject obj = _uiCombatEntityCommandPointsSlotFactory.Create(CombatEntitiesParent.transform);
			UI_CombatEntityCommandPointsSlot slot = obj.GetComponent<UI_CombatEntityCommandPointsSlot>();
			_combatEntityIdToEntityCommandPointsSlotView[combatEntityData.ID] = slot;

			// The board view must already hold a view for this ID, and that entity view is then
			// reparented under the new slot.
			var entityView = _uiCombatBoardView.CombatEntityView(combatEntityData.ID);
			entityView.RepositionToRoot(slot);

			return slot;
		}

		public void ChangeStateOnBooty()
		{
		}
	}
}
