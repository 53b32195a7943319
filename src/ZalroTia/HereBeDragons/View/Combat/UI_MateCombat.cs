/*
 * Shows one mate's combat action. The base refresh draws the action for the entity, then the mate
 * tied to that action is looked up in the mankind data and its Spine skeleton is redrawn with the
 * Normal preset. Initialize must run before RefreshView, because _mankindData stays null until it
 * does. The class also hands out dice slots by activity and dice index for the dice system.
 */
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Animation;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Animation;
using ZalroTia.HereBeDragons.View.Character;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Utils;
using Spine.Unity;
using UnityEngine;
using ZalroTia.HereBeDragons.View.Combat.UI;
using Event = Spine.Event;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_MateCombat : UI_CombatActionContainer
	{
		public Transform ActionTransformPosition;

		public Transform MatePanel;

		[SerializeField] private UI_MateSkeletonAnimation UIMateSkeletonAnimation;

		private MankindData _mankindData;

		public Transform UiCombatActionViewTransform => UICombatActionView.transform;

		public void Initialize(MankindData newManKindData)
		{
			_mankindData = newManKindData;
		}

		public override void RefreshView(CombatEntityData combatEntityData, CombatActionData combatActionData)
		{
			base.RefreshView(combatEntityData, combatActionData);
			// The base refresh runs first, and then the mate looked up for this action decides the
			// appearance and character the skeleton is drawn with.
			var mateData = _mankindData.MateForAction(combatActionData);
			UIMateSkeletonAnimation.RefreshView(mateData.CharacterAppearance, mateData.Character, CharacterPresetType.Normal);
		}

		public UI_DiceActivationSlotsManager GetDiceActivationSlotManager()
		{
			return UICombatActionView.DiceActivationSlotsManager;
		}

		/// <summary>
		/// Activity 0 always reads the first slot manager. Other activities work only when
		/// ActivityIndex is 1 and the view is a UI_CombatAction2ActivitiesView; in every other case
		/// the method returns null.
		/// </summary>
		public UI_DiceSlot GetDiceSlotForActionCoordinate(
			ActionDiceCoordinateDetails actionCoordinateDetails)
		{
			var activityIndex = actionCoordinateDetails.ActivityIndex;
			if (activityIndex == 0)
			{
				var actionView = UICombatActionView;
				return actionView.DiceActivationSlotsManager.SlotAt(actionCoordinateDetails.DiceIndex);
			}

			if (activityIndex == 1)
			{
				var actionView = UICombatActionView as UI_CombatAction2ActivitiesView;
				return actionView.DiceActivationSlotsManager2.SlotAt(actionCoordinateDetails.DiceIndex);
			}

			return null;
		}
	}
}
