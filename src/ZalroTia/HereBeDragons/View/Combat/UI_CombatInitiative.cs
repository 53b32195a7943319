/*
 * Draws an initiative ruler between FirstPosition and LastPosition with one marker per side,
 * mankind and monster kind, placed by dice sums. Setup marks the component available, seeds the
 * marker texts and moves the markers to the ruler ends. RefreshView then computes the world
 * distance per dice point in SetupUnits before RefreshInitiative places the markers, so
 * _stepOnRuler must be set first. While a die is dragged from UI_FreeDicePool, its value is added
 * as a preview, and breaking the drag redraws the markers without it.
 */
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
	public class UI_CombatInitiative : MonoBehaviour
	{


        // Public variables
		public Image            Renderer;
		public Image	        Ruler;
		public UI_CombatInitiativeSide MankindSide;
		public UI_CombatInitiativeSide MonsterkindSide;
		public Transform        FirstPosition;
		public Transform        LastPosition;
		public Text	            Section1;
		public Text	            Section2;

		public float 			MoveAnimationTime		    = 0.2f;
		public LeanTweenType 	MoveAnimationTimeTweenType	= LeanTweenType.easeInOutCirc;


        // Private variables
        private float _stepOnRuler;

		// Zenject injections
		[Inject] private CombatFsm               _combatFsm;
		[Inject] private UI_FreeDicePool 		 _uiFreeDicePool;
		/// <summary>
		/// False until Setup runs. Every refresh except RefreshInitiativeByValue returns early
		/// while it is false.
		/// </summary>
		private bool _isAvailable;



		/// <summary>
		/// The handlers are hooked for the component's whole lifetime, independent of _isAvailable.
		/// The guards inside the refresh methods keep them inert before Setup.
		/// </summary>
		private void Start()
		{
			_uiFreeDicePool.OnAssignDiceBegin += OnAssignDiceBegin;
			_uiFreeDicePool.OnAssignDiceBreak += OnAssignDiceBreak;
		}

		private void OnDestroy()
		{
			_uiFreeDicePool.OnAssignDiceBegin -= OnAssignDiceBegin;
			_uiFreeDicePool.OnAssignDiceBreak -= OnAssignDiceBreak;
		}

		/// <summary>
		/// The first kind in KindOrder starts at "0". The other kind starts at the current free
		/// dice pool sum.
		/// </summary>
		public void Setup()
		{
			_isAvailable = true;

			gameObject.SetActive(true);

			bool hasFoundFirst = false;
			for (int i = 0; i < _combatFsm.CombatData.KindOrder.Count; i++)
			{
                KindID kindID = _combatFsm.CombatData.KindOrder[i];
                KindData kindData = _combatFsm.CombatData.KindDataForID(kindID);
                if (kindData is MankindData)
				{
					if (!hasFoundFirst)
					{
						MankindSide.Value.text = "0";
						hasFoundFirst = true;
					}
					else
					{
						MankindSide.Value.text   = _combatFsm.CombatData.DiceSumOnFreeDicePool().ToString();
					}
				}
				else if (kindData is MonsterKindData)
				{
					if (!hasFoundFirst)
					{
						MonsterkindSide.Value.text = "0";
						hasFoundFirst = true;
					}
					else
					{
						MonsterkindSide.Value.text = _combatFsm.CombatData.DiceSumOnFreeDicePool().ToString();
					}
				}
			}

			// Positions are set right after the texts so the markers start at the ruler ends.
			RefreshUpkeepPositions();
		}

        /// <summary>
        /// The first kind in KindOrder goes to FirstPosition and any later kind goes to
        /// LastPosition. The section labels are cleared here because no scale exists yet.
        /// </summary>
        private void RefreshUpkeepPositions()
        {
            if (!_isAvailable) { return; }

            MankindSide.gameObject.SetActive(true);
            MonsterkindSide.gameObject.SetActive(true);

            bool   hasFoundFirst = false;
            Vector3 targetPos;
			for (int i = 0; i < _combatFsm.CombatData.KindOrder.Count; i++)
			{
				KindID kindID = _combatFsm.CombatData.KindOrder[i];
				KindData kindData = _combatFsm.CombatData.KindDataForID(kindID);
				if (kindData is MankindData)
				{
					targetPos = hasFoundFirst ? LastPosition.position : FirstPosition.position;
                    hasFoundFirst = true;
					PlayMoveAnimation(MankindSide.gameObject, targetPos);
				}
				else if (kindData is MonsterKindData)
				{
					targetPos = hasFoundFirst ? LastPosition.position : FirstPosition.position;
                    hasFoundFirst = true;
					PlayMoveAnimation(MonsterkindSide.gameObject, targetPos);
				}
			}

			Section1.text = Section2.text = string.Empty;
        }

		public void RefreshView()
		{
			if (!_isAvailable) { return; }

			SetupUnits();
			RefreshInitiative();
		}

		/// <summary>
		/// Converts the free pool sum into ruler units and labels the one-third and two-third
		/// marks.
		/// </summary>
		private void SetupUnits()
		{
			if (! _isAvailable) { return; }

			int sum = _combatFsm.CombatData.DiceSumOnFreeDicePool();
			// A zero sum would divide by zero. Instead the step becomes 0, which pins every marker
			// at FirstPosition.
			if (sum == 0)
			{
				_stepOnRuler = 0;
				Section1.text = string.Empty;
				Section2.text = string.Empty;
				return;
			}
            // Example: FirstPosition.x = 0, LastPosition.x = 6 and a sum of 12 give a step of 0.5
            // units per point.
            _stepOnRuler = (LastPosition.position.x - FirstPosition.position.x) / sum;

            // Example: a sum of 12 gives labels "4" and "8". A sum of 10 gives 3.33, which
            // truncates to "3" and "6".
            float section = (_combatFsm.CombatData.DiceSumOnFreeDicePool() / 3f);

            Section1.text = ((int)section).ToString();
            Section2.text = ((int)(section) * 2).ToString();
		}

		/// <summary>
		/// Works from the number already shown on the current kind's marker. That text must parse
		/// as an integer, or int.Parse throws.
		/// </summary>
		public void RefreshInitiativeByValue(int additionalValue = 0)
		{
			int value = 0;
			KindID kindID = _combatFsm.CombatData.CurrentKindID;
			KindData kindData = _combatFsm.CombatData.KindDataForID(kindID);
			if (kindData is MankindData)
			{
				// Subtracting additionalValue moves the marker left by additionalValue ×
				// _stepOnRuler. Example: text "7", value 2 and step 0.5 give 5, placed at
				// FirstPosition.x + 2.5.
				value = int.Parse(MankindSide.Value.text) - additionalValue;
				MankindSide.Value.text = value.ToString();
				PlayMoveAnimation(MankindSide.gameObject, new Vector3(FirstPosition.position.x + (value * _stepOnRuler),
						FirstPosition.position.y , FirstPosition.transform.position.z));
			}
			else if (kindData is MonsterKindData)
			{
				value = int.Parse(MonsterkindSide.Value.text) - additionalValue;
				MonsterkindSide.Value.text = value.ToString();
				PlayMoveAnimation(MonsterkindSide.gameObject, new Vector3(FirstPosition.position.x + (value * _stepOnRuler) ,
						FirstPosition.position.y, FirstPosition.transform.position.z));
			}
        }

		/// <summary>
		/// additionalValue previews a die being dragged. It is added to the first side and taken
		/// from the free-pool side.
		/// </summary>
		public void RefreshInitiative(int additionalValue = 0)
		{
			if (!_isAvailable) { return; }

			// Markers only move while the first kind in KindOrder is acting.
			if (_combatFsm.CombatData.KindOrder[0] != _combatFsm.CombatData.CurrentKindID)
			{
				return;
			}

			MankindSide.gameObject.SetActive(true);
			MonsterkindSide.gameObject.SetActive(true);

			int sum = -1;
			int max = -1;

			bool hasFoundFirst = false;
			for (int i = 0; i < _combatFsm.CombatData.KindOrder.Count; i++)
			{
                KindID kindID = _combatFsm.CombatData.KindOrder[i];
                KindData kindData = _combatFsm.CombatData.KindDataForID(kindID);
                if (kindData is MankindData)
				{
					if (!hasFoundFirst)
					{
						// The first side shows its dice this round plus the preview value, and
						// that number is remembered as max for the comparison below.
						sum = _combatFsm.CombatData.DiceSumInCurrentRoundForKindId(kindID) + additionalValue;
						max = sum;
						hasFoundFirst = true;
					}
					else
					{
						// Example: the first side has 5 and the pool sums to 9. Dragging a 2 makes
						// both 7, so the first side's marker is hidden and only one marker shows
						// on that spot.
						sum = _combatFsm.CombatData.DiceSumOnFreeDicePool() - additionalValue;
						if (max == sum)
						{
							MonsterkindSide.gameObject.SetActive(false);
						}
					}

					MankindSide.Value.text = sum.ToString();
                    PlayMoveAnimation(MankindSide.gameObject, new Vector3(FirstPosition.position.x + (sum * _stepOnRuler),
                            FirstPosition.position.y, FirstPosition.transform.position.z));
				}
				else if (kindData is MonsterKindData)
				{
					if (!hasFoundFirst)
					{
						sum = _combatFsm.CombatData.DiceSumInCurrentRoundForKindId(kindID) + additionalValue;
						max = sum;
						hasFoundFirst = true;
					}
					else
					{
						sum = _combatFsm.CombatData.DiceSumOnFreeDicePool() - additionalValue;
						if (max == sum)
						{
							MankindSide.gameObject.SetActive(false);
						}
					}

					MonsterkindSide.Value.text = sum.ToString();
					PlayMoveAnimation(MonsterkindSide.gameObject, new Vector3(FirstPosition.position.x + (sum * _stepOnRuler) ,
					        FirstPosition.position.y, FirstPosition.transform.position.z));
				}
			}
		}

		private void PlayMoveAnimation(GameObject side, Vector3 destPosition)
        {
            LeanTween.move(side, destPosition, MoveAnimationTime)
                .setEase(MoveAnimationTimeTweenType);
        }

		/// <summary>
		/// The die is looked up in the free pool or in the mankind chest pool, depending on the
		/// slot type. Its face value becomes the preview passed to RefreshInitiative.
		/// </summary>
		private void OnAssignDiceBegin(int diceIndex, DiceSlotType diceSlotType)
		{
            // The chest pool is reached through the first MankindData in KindDatas.
            MankindData mankindData = _combatFsm.CombatData.KindDatas.Find(x => x is MankindData) as MankindData;
            HBDDiceData diceData = diceSlotType == DiceSlotType.FreeDicePool ?
                _combatFsm.CombatData.FreeDicePoolData[diceIndex] :
                mankindData.ChestDicePool.GetDiceAt(diceIndex);
            RefreshInitiative(diceData.Value);
		}

		/// <summary>
		/// Redraws with a preview of zero, which returns the markers to their committed sums.
		/// </summary>
		private void OnAssignDiceBreak(int diceIndex, DiceSlotType diceSlotType)
		{
            RefreshInitiative();
		}
	}
}
