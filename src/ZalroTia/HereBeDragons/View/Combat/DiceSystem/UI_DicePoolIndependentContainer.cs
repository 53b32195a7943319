/*
 * A dice pool with its own show/hide animation and a slots panel sized to fit its grid. Initialize
 * fetches the UI_ShowHideAnimationView from Renderer before the base setup. Show, Hide and the
 * listener methods all forward to that view, so they need Initialize, run from Start, to have
 * happened.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using ZalroTia.HereBeDragons.View.Animation;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
	public class UI_DicePoolIndependentContainer : UI_DicePool
	{
		[Header("LAYOUT")]
		public float SlotsPanelWidthIncrease = 20.0f;
		public float SlotsPanelHeightIncrease = 15.0f;

		public GameObject Renderer;
		protected UI_ShowHideAnimationView _uiShowHideAnimationView;

		public override void Initialize()
		{
			_uiShowHideAnimationView = Renderer.GetComponent<UI_ShowHideAnimationView>();

			base.Initialize();
		}

		public virtual void Show()
		{
			_uiShowHideAnimationView.Show(true);
		}

		public virtual void Hide()
		{
			_uiShowHideAnimationView.Hide(true);
		}

		public void AddListenerOnShowAnimationCompleted(Action onShowAnimationCompleted)
		{
			_uiShowHideAnimationView.OnShowAnimationCompleted += onShowAnimationCompleted;
		}

		public void RemoveListenerOnShowAnimationCompleted(Action onShowAnimationCompleted)
		{
			_uiShowHideAnimationView.OnShowAnimationCompleted -= onShowAnimationCompleted;
		}

		public void AddListenerOnHideAnimationCompleted(Action onHideAnimationCompleted)
		{
			_uiShowHideAnimationView.OnHideAnimationCompleted += onHideAnimationCompleted;
		}

		public void RemoveListenerOnHideAnimationCompleted(Action onHideAnimationCompleted)
		{
			_uiShowHideAnimationView.OnHideAnimationCompleted -= onHideAnimationCompleted;
		}

		protected override void BuildSlots()
		{
			GridLayoutGroup gridLayout = tSlotsParent.GetComponent<GridLayoutGroup>();
			RectTransform rectSlotsParent = tSlotsParent.GetComponent<RectTransform>();

			// constraintCount is taken as the row count, so columns = ceil(slots / rows). Example:
			// 5 slots, constraintCount 2, 100x100 cells, spacing 10 and no padding give 3 columns
			// and 2 rows. That makes the width 20 + 300 + 20 = 340 and the height 15 + 200 + 10 =
			// 225.
			int gridWidth = (int)Mathf.Ceil(_slotsCount / (float)gridLayout.constraintCount);
			int gridHeight = gridLayout.constraintCount;

			float width = SlotsPanelWidthIncrease + ((gridWidth * gridLayout.cellSize.x) + gridLayout.padding.horizontal + ((gridWidth - 1) * gridLayout.spacing.x));
			float height = SlotsPanelHeightIncrease + ((gridHeight * gridLayout.cellSize.y) + gridLayout.padding.vertical + ((gridHeight - 1) * gridLayout.spacing.y));

			rectSlotsParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
			rectSlotsParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

			// The panel is resized before slots are added or removed.
			base.BuildSlots();
		}
	}
}
