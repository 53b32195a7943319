/*
 * Spawns, throws and settles physics dice through a CustomDiceSpawner and a Thrower on the same
 * object, and reports when a roll is over. Roll resets the per-roll state, starts a timeout
 * coroutine and triggers the spawner. Each spawned die comes back through OnSpawnDice, which
 * styles it and subscribes to its result event. When every spawned die has reported, or the
 * timeout expires first, the dice are frozen upright and onRollingEnd receives the controllers.
 * CreateDie builds one still die outside that flow, and two small data classes compare a stored
 * wall-to-effect or wall-to-value map with a new one.
 */
using DiceMaster;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using ZalroTia.HereBeDragons.Logic.Combat;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class DiceRollingManager : MonoBehaviour
    {
        public delegate void OnRollingBegin();
        public delegate void OnRollingEnd(List<UI_DiceController> diceControllers);

        public event OnRollingBegin onRollingBegin;
        public event OnRollingEnd onRollingEnd;

        [Inject] private UI_DiceMovementDetector _uiDiceMovementDetector;
        [Inject] private CombatFsm _combatFsm;

        public Transform DiceFolder;
        public float MinThrowStrength = 1f;
        public float MaxThrowStrength = 10f;
        public float MinDirectionX = -1f;
        public float MaxDirectionX = -3f;
        public float MaxDiceRollingTime = 3f;

        /// <summary>
        /// Icon map used by SetDiceVisuals when no per-call map is given. When it is null, the
        /// combat data's map is used.
        /// </summary>
        public Dictionary<int, BaseActionEffect> OverrideDiceValueIconTypes
        {
            get { return _overrideDiceValueIconTypes; }
            set { _overrideDiceValueIconTypes = value; }
        }

        public List<UI_DiceController> DiceControllers
        {
            get { return _diceControllers; }
        }

        private CustomDiceSpawner _spawner;
        private Thrower _thrower;
        private List<UI_DiceController> _diceControllers = new List<UI_DiceController>();

        private List<Dice> _dices = new List<Dice>();
        private List<int> _diceValues = new List<int>();
        private int _diceProcessed;
        private int _diceCountToRoll;
        private IEnumerator _diceRollingTimeoutCoroutine;
        /// <summary>
        /// Index into _diceValues of the most recently spawned die. Roll resets it to -1 so the
        /// first OnSpawnDice call reads index 0.
        /// </summary>
        private int _currentDiceValueIndex = -1;
        private Dictionary<int, BaseActionEffect> _overrideDiceValueIconTypes;

        void Awake()
        {
            _thrower = GetComponent<Thrower>();
            _spawner = GetComponent<CustomDiceSpawner>();

            // OnSpawnDice receives each die the spawner produces after Trigger.
            _spawner.onSpawnDice.AddListener(OnSpawnDice);
        }

        /// <summary>
        /// Only stores the count; nothing is spawned until Roll.
        /// </summary>
        public void RollOnClick(int diceToRoll)
        {   
            _diceCountToRoll = diceToRoll;
        }

        public void SetThrowStrengthByPower(float power, float newMinDirectionY = 0f)
        {
            // Maps power linearly. With the defaults, power 0.5 gives strength (10 - 1) * 0.5 + 1
            // = 5.5 and direction x (-3 - -1) * 0.5 + -1 = -2.
            _thrower.throwStrength = (MaxThrowStrength - MinThrowStrength) * power + MinThrowStrength;
            var directionX = (MaxDirectionX - MinDirectionX) * power + MinDirectionX;

            // When newMinDirectionY is about 0, the thrower keeps its current y and ignores the
            // argument.
            if (Mathf.Approximately(newMinDirectionY, 0f))
                newMinDirectionY = _thrower.direction.y;

            _thrower.direction = new Vector3(directionX, newMinDirectionY, _thrower.direction.z);
        }

        public void Roll(int diceToRoll, List<int> diceValues = null)
        {
            Debug.Log("Roll dice:" + diceToRoll);
            _diceCountToRoll = diceToRoll;
            _currentDiceValueIndex = -1;
            _diceValues = diceValues;

            // Listeners from the previous roll are removed before the lists are cleared, so old
            // dice cannot count toward this roll.
            for (int n = 0; n < _dices.Count; n++)
            {
                _dices[n].onShowNumberAndDice.RemoveListener(OnShowNumberAndDice);
            }

            _dices.Clear();
            _diceControllers.Clear();

            _diceProcessed = 0;

            // The handle is kept so OnShowNumberAndDice can stop the timeout when all dice finish
            // early.
            _diceRollingTimeoutCoroutine = DiceRollingTimeout();

            StartCoroutine(_diceRollingTimeoutCoroutine);

            _spawner.nSpawn = _diceCountToRoll;
            // nSpawn is set before Trigger because OnShowNumberAndDice compares the finished count
            // with it.
            _spawner.Trigger();
            onRollingBegin?.Invoke();
        }

        /// <summary>
        /// Builds one die with physics off, snapped upright and tracked for movement. A D6 gets
        /// faces 1 to 6 and shows value; otherwise value is printed on every face.
        /// </summary>
        public UI_DiceController CreateDie(Vector3 position, int value, bool isD6 = true, bool abilityIconsEnabled = true, bool isDefaultColor = false, Dictionary<int, BaseActionEffect> diceValueSpecialActionEffect = null, Transform parent = null)
        {
            var go = _spawner.CreateDie(position, parent);
            var controller = go.GetComponent<UI_DiceController>();

            controller.EnablePhysics(false);
            controller.FixStraightPosition();
            if (isD6)
            {
                SetDiceVisuals(controller, abilityIconsEnabled, isDefaultColor, diceValueSpecialActionEffect);
                controller.SetValue(value, false);
            }
            else
                SetDiceVisuals(controller, abilityIconsEnabled, isDefaultColor, diceValueSpecialActionEffect, value);

            if (_uiDiceMovementDetector != null)
                _uiDiceMovementDetector.TrackDice(controller);
            return controller;
        }

        private void SetDiceVisuals(UI_DiceController diceController, bool abilityIconsEnabled, bool isDefaultColor, Dictionary<int, BaseActionEffect> diceValueSpecialActionEffect, int diceValue = -1)
        {
            // A non-negative diceValue is printed on all six faces, so diceValue 4 shows 4
            // whichever face lands up. The default -1 gives the normal 1 to 6 layout.
            if(diceValue >=0)
                diceController.SetVisualNumbers(new Dictionary<int, int> { { 1, diceValue },{ 2, diceValue }, { 3, diceValue }, { 4, diceValue }, { 5, diceValue }, { 6, diceValue } });
            else
                diceController.SetVisualNumbers(new Dictionary<int, int> { { 1, 1 }, { 2,2 }, { 3,3 }, { 4, 4 }, { 5, 5 }, { 6, 6 } });

            if (isDefaultColor)
                diceController.SetDiceDefaultColor();
            else
                diceController.SetDiceOldColor();

            if (!abilityIconsEnabled)
                return;

            // Icon source priority is the per-call map, then OverrideDiceValueIconTypes, then the
            // combat data's map.
            if (diceValueSpecialActionEffect != null)
                diceController.SetIcons(diceValueSpecialActionEffect);
            else
                diceController.SetIcons(OverrideDiceValueIconTypes != null ? OverrideDiceValueIconTypes : _combatFsm.CombatData.DiceValueSpecialActionEffect);
        }

        private void OnSpawnDice(Dice dice)
        {
            var diceController = dice.GetComponent<UI_DiceController>();
            _dices.Add(dice);
            _diceControllers.Add(diceController);

            dice.transform.SetParent(DiceFolder);

            // Spawned dice take preset values in spawn order. With diceValues [3, 5], the first
            // die shows 3 on every face and the second 5; any further die, or a null list, gets 1
            // to 6.
            _currentDiceValueIndex++;
            SetDiceVisuals(diceController, true, true, null, _diceValues != null && _currentDiceValueIndex >= 0 && _currentDiceValueIndex < _diceValues.Count ? _diceValues[_currentDiceValueIndex] : -1);

            dice.onShowNumberAndDice.AddListener(OnShowNumberAndDice);

            if (_uiDiceMovementDetector != null)
                _uiDiceMovementDetector.TrackDice(diceController);
        }

        private void OnShowNumberAndDice(Dice dice, int diceWallIndex)
        {
            _diceProcessed++;
            // The die's index in _dices also locates its controller, because OnSpawnDice adds to
            // both lists together.
            int index = _dices.IndexOf(dice);

            DiceStop(index);

            // The end is raised only when the finished count equals nSpawn and a listener is
            // attached. Stopping the coroutine first keeps the timeout from raising onRollingEnd a
            // second time.
            if (_diceProcessed == _spawner.nSpawn && onRollingEnd != null)
            {
                StopCoroutine(_diceRollingTimeoutCoroutine);
                onRollingEnd.Invoke(_diceControllers);
            }
        }

        private void DiceStop(int index)
        {
            var diceController = _diceControllers[index];
            diceController.EnablePhysics(false);
            diceController.FixStraightPosition();
        }

        /// <summary>
        /// After MaxDiceRollingTime seconds, every die is unsubscribed and frozen, including ones
        /// already stopped. onRollingEnd then fires with all controllers, whether or not each die
        /// reported a result.
        /// </summary>
        private IEnumerator DiceRollingTimeout()
        {
            yield return new WaitForSeconds(MaxDiceRollingTime);
            for (int n = 0; n < _dices.Count; n++)
            {
                _dices[n].onShowNumberAndDice.RemoveListener(OnShowNumberAndDice);

                DiceStop(n);
            }

            onRollingEnd?.Invoke(_diceControllers);

        }

        public void DestroyDice(GameObject dice)
        {
            _spawner.DestroyDice(dice);
        }
    }

    /// <summary>
    /// Effect icon colours paired with the map of which action effect sits on each die wall.
    /// </summary>
    public class DiceEffectTextureData
    {
        public Color[] EffectIconsTexture;
        public Dictionary<int, BaseActionEffect> DiceWallEffect = new Dictionary<int, BaseActionEffect>();

        /// <summary>
        /// Equal when both maps have the same keys and each key's effect has the same runtime type;
        /// the effect objects' contents are not compared. A null argument throws on Count.
        /// </summary>
        public bool IsEqual(Dictionary<int, BaseActionEffect> newDiceWallEffect)
        {
            if (newDiceWallEffect.Count != DiceWallEffect.Count)
                return false;

            foreach (var pair in DiceWallEffect)
            {
                if (!newDiceWallEffect.ContainsKey(pair.Key))
                    return false;

                if (newDiceWallEffect[pair.Key].GetType() != pair.Value.GetType())
                    return false;
            }

            return true;
        }
    }

    public class DiceNumberTextureData
    {
        public Color[] ValueNumberTexture;
        public Dictionary<int, int> DiceWallValue = new Dictionary<int, int>();

        public bool IsEqual(Dictionary<int, int> diceValues)
        {
            if (diceValues.Count != DiceWallValue.Count)
                return false;

            // With counts already equal, no pair of diceValues missing from DiceWallValue means
            // the maps match. For example, {1:1, 2:2} against {1:1, 2:3} leaves (2, 2), so the
            // result is false.
            if (diceValues.Except(DiceWallValue).Any())
                return false;

            return true;
        }
    }
}
