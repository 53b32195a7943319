/*
 * Drives the button that ends the dice-assignment step, plus a counter message built from the
 * combat data's remaining free-pool assigns. A click raises OnEndAssign, but first asks for
 * confirmation through the warning popup when dice could still be assigned. Start wires the click,
 * hides everything and closes the popup. Show only reveals the button, so the message needs
 * RefreshDiceMessage.
 */
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Utils;
using System;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
	public class UI_EndAssignButton : MonoBehaviour
	{
		[Inject] private HBDLocaleManager _hbdLocaleManager;
		[Inject] private CombatFsm _combatFsm;

		[SerializeField] private GameObject _animationGraphic;
		[SerializeField] private GameObject _diceMessageContainer;
		[SerializeField] private TMPro.TMP_Text _diceMessage;
		[SerializeField] private TextButton _endButton;
		[SerializeField] private Popup _warningEndPopup;

		public Action OnEndAssign;

		/// <summary>
		/// TextMeshPro inline sprite tag, repeated once per remaining assign.
		/// </summary>
		private const string _diceSignCode= "<sprite=5>";

		private float ShakeTime = 1.0f;
		private float ShakeRange = 20.0f;

		private void Start()
		{
			_endButton.SetButtonClickListener(OnEndAssignClick);
			Hide();

			RefreshLabels();

			_warningEndPopup.Close();
		}

		private void RefreshLabels()
		{
			_endButton.SetText(_hbdLocaleManager.GetString("STR_EndAssignButton", true));
		}

		public void Show()
		{
			_endButton.Show();
		}

		public void Hide()
		{
			StopAnimation();
			_endButton.Hide();
			_diceMessageContainer.SetActive(false);
		}

		/// <summary>
		/// Tilts the graphic by -ShakeRange/2 (-10 degrees), then ping-pongs a 20 degree rotation,
		/// swinging it about 10 degrees either side. Meanwhile the scale ping-pongs between 1 and
		/// 1.2 over ShakeTime.
		/// </summary>
		public void ApplyAnimation()
		{
			_animationGraphic.transform.Rotate(new Vector3(0, 0, 0));
			_animationGraphic.transform.Rotate(new Vector3(0, 0, -ShakeRange / 2));
			LeanTween.rotateAroundLocal(_animationGraphic, Vector3.forward, ShakeRange, ShakeTime).setEase(LeanTweenType.pingPong).setLoopPingPong();
			LeanTween.scale(_animationGraphic, new Vector3(1.2f, 1.2f, 1.2f), ShakeTime).setFrom(Vector3.one).setEase(LeanTweenType.easeInOutCirc).setLoopPingPong();
		}

		/// <summary>
		/// Cancels every tween on the graphic and resets the rotation and scale that ApplyAnimation
		/// changed.
		/// </summary>
		public void StopAnimation()
		{
			LeanTween.cancel(_animationGraphic);
			_animationGraphic.transform.rotation = Quaternion.Euler(0, 0, 0);
			_animationGraphic.transform.localScale = Vector3.one;
		}

		public void OnEndAssignClick()
		{
			KindID kindID = _combatFsm.CombatData.CurrentKindID;

			CombatData combatData = _combatFsm.CombatData;
			if(combatData.FreeDicePoolAssignsCount > 0)
			{
				// The popup path is taken only when the rules still allow a free-pool assign and
				// return KindID.None for an offering.
				bool isUnassignDice = _combatFsm.CombatRules.IsAssignDiceForPoolPossible(kindID, DiceSlotType.FreeDicePool, combatData);
				bool isKindIdForAssignDiceForOffering = _combatFsm.CombatRules.KindIdForAssignDiceForOffering(kindID, combatData) == KindID.None;
				if (isUnassignDice && isKindIdForAssignDiceForOffering)
				{
					// OnEndAssign then runs only from the callback passed to the popup.
					_warningEndPopup.Open(new PopupData("", _hbdLocaleManager.GetString("STR_UnassignedDiceMessage", true), PopupType.Question), () =>
					{
						if (OnEndAssign != null)
						{
							OnEndAssign();
							return;
						}
					});

					return;
				}
			}

			if (OnEndAssign != null)
			{
				OnEndAssign();
			}
		}

		public void DisplayCustomDiceMessage(string newMessage)
		{
			_diceMessage.text = newMessage;
		}

		public void RefreshDiceMessage()
		{
			int numberOfDice = _combatFsm.CombatData.FreeDicePoolAssignsCount;

			if (numberOfDice == 0)
			{
				_diceMessageContainer.SetActive(false);
				return;
			}

			_diceMessageContainer.SetActive(true);
			// Example: 3 remaining assigns give the localized label, ": " and three sprite tags.
			_diceMessage.text = _hbdLocaleManager.GetString("STR_AssignDiceCounter", true) + ": ";
			if (numberOfDice > 0)
			{
				for (int i = 0; i < numberOfDice; i++)
				{
					_diceMessage.text += _diceSignCode;
				}
			}
		}
	}
}
