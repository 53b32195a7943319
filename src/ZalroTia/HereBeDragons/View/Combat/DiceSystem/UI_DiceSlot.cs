/*
 * A single UI slot that holds at most one die, kept both as its GameObject and as its
 * UI_DiceController, with the controller's Owner pointing back at the slot. The owning
 * UI_DiceSlotsManager supplies the slot's index and pool type and decides when dice are placed or
 * cleared. Awake caches the RectTransform and Image that PlaceDice and the colour methods need.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using ZalroTia.Utils;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
	public class UI_DiceSlot : MonoBehaviour
	{
		// Injectable
		[Inject] private HBDResourceManager _hbdResourceManager;

		// Privates
		protected UI_DiceSlotsManager _owner;

		protected GameObject _dice;
		protected RectTransform _rTransform;
		protected bool _isWelcome;
		protected Image _backgroundImage;
		protected UI_DiceController _diceController;

		/// <summary>
		/// On destruction, a held die is handed back to the "GUI" pool, if that pool exists, before
		/// the references are cleared.
		/// </summary>
		private void OnDestroy()
		{
			if (_dice != null || _diceController != null)
			{
				if (PoolManager.Pools.ContainsKey("GUI"))
				{
					_dice.transform.SetParent(PoolManager.Pools["GUI"].transform);
					if (_dice != null)
					{
						PoolManager.Pools["GUI"].Despawn(_dice.transform);
					}
					else
					{
						PoolManager.Pools["GUI"].Despawn(_diceController.transform);
					}

					ClearDice();
				}
			}
		}

		public int DiceSlotIndex()
		{
			if (_owner == null)
			{
				return -1;
			}

			return _owner.SlotIndexOf(this);
		}

		public DiceSlotType DiceSlotType()
		{
			return DiceHelper.GetDicePoolType(_owner);
		}

		public UI_DiceSlotsManager Owner
		{
			get
			{
				return _owner;
			}
		}

		/// <summary>
		/// Setting it repaints the background at once.
		/// </summary>
		public bool IsWelcome
		{
			get
			{
				return _isWelcome;
			}

			set
			{
				_isWelcome = value;
				RefreshBackgroundColor();
			}
		}

		public void Awake()
		{
			_rTransform = GetComponent<RectTransform>();
			_backgroundImage = GetComponent<Image>();
		}

		public void Initialize(UI_DiceSlotsManager newDiceSlotsManagerOwner)
		{
			_owner = newDiceSlotsManagerOwner;

			RefreshBackgroundColor();
		}

		public UI_DiceController GetDiceController()
		{
			return _diceController;
		}

		public GameObject GetDie()
		{
			return _dice;
		}

		/// <summary>
		/// Clears the controller's back-reference so it no longer points at this slot.
		/// </summary>
		private void ClearDice()
		{
			_dice = null;
			if (_diceController != null)
			{
				_diceController.Owner = null;
			}
			_diceController = null;
		}

		/// <summary>
		/// A null controller empties the slot and despawns the die to the "GUI" pool only when
		/// isDestroyDice is true. Otherwise the die is parented to this slot and centred.
		/// </summary>
		public void PlaceDice(UI_DiceController uiDiceController, bool isDestroyDice = false)
		{
			if (uiDiceController == null)
			{
				if (_dice != null && isDestroyDice)
				{
					_dice.transform.SetParent(PoolManager.Pools["GUI"].transform);
					PoolManager.Pools["GUI"].Despawn(_dice.transform);
				}

				ClearDice();

				return;
			}

			_diceController = uiDiceController;
			_diceController.Owner = this;

			_dice = _diceController.gameObject;
			_dice.transform.parent = _rTransform;
			_dice.transform.localPosition = Vector3.zero;
		}

		public void RefreshBackgroundColor()
		{
			_backgroundImage.color = (IsWelcome ? _hbdResourceManager.GetColor(HBDColorID.DiceWelcome) : Color.white);
		}

		/// <summary>
		/// Lasts until the next RefreshBackgroundColor.
		/// </summary>
		public void HighlightSlot()
		{
			_backgroundImage.color = _hbdResourceManager.GetColor(HBDColorID.HighlightDiceSlot);
		}

		/// <summary>
		/// Default rule: a drop is accepted only into an empty slot.
		/// </summary>
		public virtual bool OnDiceDropOnSlot(UI_DiceController currentDice)
		{
			return GetDiceController() == null;
		}
	}
}
