/*
 * Draws the initiative balance for the current combat round: a rotating shawl whose angle follows
 * the mankind side's dice total, plus a weight display and an initiative display for both the
 * mankind and the monster kind. Setup or RefreshUnitsAndInitiative first sizes the scale from the
 * sum of all dice this turn, which fixes the degrees per point in _stepAngleOnShawl.
 * CalculateSitesInitiative then reads the combat data, works out each kind's totals and asks the
 * combat rules which kind holds initiative. The dice-assignment hooks run that calculation again
 * with a dragged die's value added, so the scale shows the result of an assignment before it is
 * made.
 */
using ZalroTia.HereBeDragons.Data.DiceSystem;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using System;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.Initiative
{
    public class UI_InitiativeWeight : MonoBehaviour
    {
        [Inject]
        private CombatFsm _combatFsm;
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        [Inject]
        private Locale.HBDLocaleManager _hbdLocaleManager;
        
        [SerializeField]
        private GameObject _renderer;
        [SerializeField]
        private UI_InitiativeWeightSide _mankindWeightSide;
        [SerializeField]
        private UI_InitiativeWeightSide _monsterWeightSide;
        [SerializeField]
        private UI_InitiativeSide _monsterInitiativeSide;
        [SerializeField]
        private UI_InitiativeSide _mankindInitiativeSide;
        [SerializeField]
        private Transform _shawl;
        [SerializeField]
        private Transform _firstPositionY;
        [SerializeField]
        private Transform _lastPositionY;
        [SerializeField]
        private Transform _firstPositionX;
        [SerializeField]
        private Transform _lastPositionX;
        [SerializeField]
        private TextMeshProUGUI _minDiceValue;
        [SerializeField]
        private TextMeshProUGUI _maxDiceValue;
        [SerializeField]
        private TextMeshProUGUI _initiativeValue;

        [SerializeField]
        private float _moveAnimationTime = 0.2f;

        [SerializeField]
        private LeanTweenType _moveAnimationTimeTweenType = LeanTweenType.easeInOutCirc;

        /// <summary>
        /// Degrees the shawl turns per point of dice total. SetupUnits sets it to _angleCount
        /// divided by the turn's dice sum, or to 0 when that sum is 0.
        /// </summary>
        private float _stepAngleOnShawl;
        /// <summary>
        /// Callback handed to RefreshUnitsAndInitiative. It is invoked at most once and then
        /// cleared, either immediately or when the shawl tween completes.
        /// </summary>
        private Action _onInitiativeAnimationEnd;
        /// <summary>
        /// Full swing of the shawl in degrees. The shawl ranges from minus half to plus half of
        /// this value, so from -30 to 30 at the default of 60.
        /// </summary>
        private int _angleCount = 60;
        public bool IsShown => _renderer.activeSelf;

        public void Show()
        {
            _renderer.SetActive(true);
        }

        public void Hide()
        {
            _renderer.SetActive(false);
        }

        /// <summary>
        /// Call this before the first display. It sizes the scale from the turn's dice sum, then
        /// draws the current totals without animation so each side takes its state directly.
        /// </summary>
        public void Setup()
        {
            int diceSum = _combatFsm.CombatRules.GetAllDiceInCurrentTurnSum(_combatFsm.CombatData);
            SetupUnits(diceSum, _combatFsm.CombatRules.GetInitiativeValue(_combatFsm.CombatData));
            RefreshInitiative(0, false);
        }

        #region InitiativeBar
        public void RefreshInitiative(int additionalValue = 0, bool animateInitiativeChanges = true)
        {
            CalculateSitesInitiative(animateInitiativeChanges, additionalValue);
        }

        /// <summary>
        /// For each kind in KindOrder, the weight total counts the dice already assigned to that
        /// kind, and kinds at index 1 or later also count the whole free dice pool. additionalValue
        /// is the value of a die being dragged. When the first kind is active, it is added to the
        /// first kind's total and subtracted from the others; when the first kind is not active,
        /// the weight totals ignore it.
        /// </summary>
        private void CalculateSitesInitiative(bool animateInitiativeChanges = true, int additionalValue = 0)
        {
            int firstTotalPlayerDiceSum = -1;
            int secondTotalPlayerDiceSum = -1;
            bool hasInitiative;
            UI_InitiativeWeightSide uiSide = null;
            UI_InitiativeSide uiInitiativeSide = null;

            KindID currentKindId = _combatFsm.CombatData.CurrentKindID;
            bool firstPlayerIsActive = _combatFsm.CombatData.KindOrder[0] == currentKindId;

            for (int i = 0; i < _combatFsm.CombatData.KindOrder.Count; i++)
            {
                KindID kindID = _combatFsm.CombatData.KindOrder[i];
                KindData kindData = _combatFsm.CombatData.KindDataForID(kindID);

                bool kindIndexIsZero = i == 0;

                #region CalculateTotalDice

                // Example with the first kind active, 5 assigned to it, 4 assigned to the second
                // kind, 6 in the free pool and a dragged die of 3: the first total is 5+3=8 and
                // the second is 4+6-3=7.
                if (firstPlayerIsActive)
                {
                    firstTotalPlayerDiceSum = kindIndexIsZero ? GetAssignedDiceSum(kindID, additionalValue) : GetAssignedDiceSum(kindID) + _combatFsm.CombatData.DiceSumOnFreeDicePool() - additionalValue;
                }
                else
                {
                    if (kindIndexIsZero)
                    {
                        firstTotalPlayerDiceSum = GetAssignedDiceSum(kindID);
                    }
                    else
                    {
                        firstTotalPlayerDiceSum = GetAssignedDiceSum(kindID) + _combatFsm.CombatData.DiceSumOnFreeDicePool();
                    }
                }

                #endregion

                #region CalculateInitiative

                // The initiative display counts only dice assigned this round, plus the dragged
                // value when this kind is the current one. It never includes the free pool.
                secondTotalPlayerDiceSum = GetAssignedDiceSum(kindID, currentKindId == kindID ? additionalValue : 0);
                // Initiative is decided on the weight total, not on the displayed initiative
                // total.
                hasInitiative = _combatFsm.CombatRules.HasInitiative(firstTotalPlayerDiceSum, kindID, _combatFsm.CombatData);

                #endregion

                if (kindData is MankindData)
                {
                    uiSide = _mankindWeightSide;
                    uiInitiativeSide = _mankindInitiativeSide;

                    // The sound and the shake fire only when mankind loses initiative, judged
                    // against the state the side recorded on its previous refresh.
                    if (uiSide.HasInitiative && !hasInitiative)
                    {
                        _hbdAudioManager.PlaySound(SoundAssetID.ChangeInitiative);
                        ShakeView();
                    }

                    // Maps the total onto the swing. With a dice sum of 12 the step is 5 degrees,
                    // so a total of 0 gives -30, a total of 6 gives 0 and a total of 12 gives 30
                    // degrees.
                    float movedValue = (-1.0f * _angleCount / 2) + firstTotalPlayerDiceSum * _stepAngleOnShawl;

                    LeanTween.rotateZ(_shawl.gameObject, movedValue, _moveAnimationTime).setEase(_moveAnimationTimeTweenType).setOnUpdate(
                        (float x) =>
                        {
                            // Holds both weight sides at zero rotation on every frame of the shawl
                            // tween.
                            _mankindWeightSide.transform.rotation = Quaternion.Euler(0, 0, 0);
                            _monsterWeightSide.transform.rotation = Quaternion.Euler(0, 0, 0);
                        }).setOnComplete(OnInitiativeAnimationEnd);                 
                }
                else if (kindData is MonsterKindData)
                {
                    uiSide = _monsterWeightSide;
                    uiInitiativeSide = _monsterInitiativeSide;
                }
                else
                {
                    // Kinds that are neither mankind nor monster get no view.
                    continue;
                }

                uiSide.RefreshView(firstTotalPlayerDiceSum, hasInitiative, animateInitiativeChanges);
                SetInitiativeSide(uiInitiativeSide, secondTotalPlayerDiceSum, hasInitiative);
            }
        }

        private void ShakeView()
        {
            // Nudges the whole renderer by one unit on each axis with a shake ease, 0.1 s per
            // cycle, repeated 10 times.
            LeanTween.moveLocal(_renderer, _renderer.transform.localPosition + Vector3.one, 0.1f).setEase(LeanTweenType.easeShake).setRepeat(10);
        }

        private void OnInitiativeAnimationEnd()
        {
            if (_onInitiativeAnimationEnd != null)
            {
                _onInitiativeAnimationEnd();
                _onInitiativeAnimationEnd = null;
            }
        }

        /// <summary>
        /// The scale is rebuilt only when the turn's dice sum differs from the number shown in the
        /// max label. An empty label parses to 0, so a zero sum with blank labels counts as
        /// unchanged. When the sum is unchanged, the callback runs at once; otherwise it waits for
        /// the shawl tween started in CalculateSitesInitiative to complete.
        /// </summary>
        public void RefreshUnitsAndInitiative(bool animateInitiativeChanges, Action onInitiativeAnimationEnd = null)
        {
            _onInitiativeAnimationEnd = onInitiativeAnimationEnd;
            int diceSum = _combatFsm.CombatRules.GetAllDiceInCurrentTurnSum(_combatFsm.CombatData);

            int shownMaxDiceValue;
            int.TryParse(_maxDiceValue.text, out shownMaxDiceValue);

            if (shownMaxDiceValue != diceSum)
            {
                SetupUnits(diceSum, _combatFsm.CombatRules.GetInitiativeValue(diceSum));
            }
            else if (_onInitiativeAnimationEnd != null)
            {
                _onInitiativeAnimationEnd();
                _onInitiativeAnimationEnd = null;
            }

            CalculateSitesInitiative(animateInitiativeChanges, 0);
        }

        private void SetInitiativeSide(UI_InitiativeSide sideObject, int currentValue, bool hasInitiative)
        {
            sideObject.RefreshView(currentValue, hasInitiative);
        }

        /// <summary>
        /// Returns the dice already assigned to the kind this round, plus an optional preview
        /// value.
        /// </summary>
        private int GetAssignedDiceSum(KindID kindId, int additionalValue = 0)
        {
            return _combatFsm.CombatData.DiceSumInCurrentRoundForKindId(kindId) + additionalValue;
        }

        #endregion

        #region Assign dice actions
        
        /// <summary>
        /// Previews an assignment. It looks up the die by index in the free pool or in the mankind
        /// chest pool, then refreshes with that die's value as additionalValue. OnAssignDiceBreak
        /// undoes the preview by refreshing with 0.
        /// </summary>
        public void OnAssignDiceBegin(int diceIndex, DiceSlotType diceSlotType)
        {
            MankindData kindData = _combatFsm.CombatData.KindDatas.Find(x => x is MankindData) as MankindData;
            
            HBDDiceData dice = diceSlotType == DiceSlotType.FreeDicePool
                ? _combatFsm.CombatData.FreeDicePoolData[diceIndex]
                : kindData.ChestDicePool.GetDiceAt(diceIndex);
            RefreshInitiative(dice.Value);
        }

        public void OnAssignDiceBreak(int diceIndex, DiceSlotType diceSlotType)
        {
            RefreshInitiative();
        }

        #endregion

        #region Units

        private void SetupUnits(int diceSum, int initiativeValue)
        {
            // A zero sum blanks the labels and sets the step to zero, which also avoids dividing
            // by zero in the other branch.
            if (diceSum == 0)
            {
                _minDiceValue.text = string.Empty;
                _maxDiceValue.text = string.Empty;
                _initiativeValue.text = string.Empty;
                _stepAngleOnShawl = 0;
            }
            else
            {
                _minDiceValue.text = "0";
                _maxDiceValue.text = diceSum.ToString();
                _initiativeValue.text = initiativeValue.ToString();
                _stepAngleOnShawl = 1.0f * _angleCount / diceSum;
            }
        }

        #endregion
    }
}
