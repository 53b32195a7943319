/*
 * Connects the dice plunger UI to the dice rolling manager for one roll and reports the resulting
 * values through a callback. Activate stores the roll settings and subscribes in either auto or
 * manual mode. A plunger shot moves the roller to the plunger, sets the throw strength and starts
 * the roll, and the rolling-end event then collects the dice values and passes them on. Deactivate
 * chooses which handlers to unsubscribe from the stored mode, and in auto mode Execute fires the
 * plunger itself.
 */
using System.Collections.Generic;
using Evsalor.Fsm;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat.State;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.Combat.CharacterPanel;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem;
using ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger;
using ZalroTia.HereBeDragons.View.Combat.UI;
using UnityEngine;
using Zenject;
using Debug=UnityEngine.Debug;


namespace ZalroTia.HereBeDragons.Logic.Combat.Helper
{
    public class RollingDiceHandlerHelper
    {
        [Inject]
        private DiceRollingManager       _diceRollingManager;

        [Inject]
        private UI_DicePlunger           _uiDicePlunger;

        [Inject]
        private HBDLocaleManager         _hbdLocaleManager;

        [Inject]
        private UI_CharacterPanel        _uiCharacterPanel;
        
        private int                      _countDiceToRoll;

        private List<int>                _specialDiceConfigValues;

        private global::System.Action<List<int>,List<UI_DiceController>>  _resultCallback;

        private bool                     _isAuto;

        /// <summary>
        /// The settings are kept in fields because the handlers read them later. Each Activate
        /// should be paired with one Deactivate, since every call adds the rolling-end handler
        /// again.
        /// </summary>
        public void Activate(bool newIsAuto, int newCountDiceToRoll, List<int> newSpecialDiceConfigValues,
                             global::System.Action<List<int>,List<UI_DiceController>> newResultCallback)
        {
            _isAuto                   = newIsAuto;
            _countDiceToRoll          = newCountDiceToRoll;
            _specialDiceConfigValues  = newSpecialDiceConfigValues;
            _resultCallback           = newResultCallback;

            if (_isAuto)
            {
                ActivateWithAutoCherub();
            }
            else
            {
                ActivateWithManualCherub();
            }
            
        }
        
        /// <summary>
        /// Manual mode shows a tip balloon and also listens for the start of rolling, so that the
        /// tip can be hidden once the dice are thrown.
        /// </summary>
        private void ActivateWithManualCherub()
        {
            _diceRollingManager.onRollingEnd   += OnRollingEnd;
            _diceRollingManager.onRollingBegin += OnRollingBegin;
            _uiCharacterPanel.ShowBallonText(_hbdLocaleManager.GetString("STR_RollingDiceTip"));
            _uiDicePlunger.AddListener(OnDicePlungerShot);
        }

        private void ActivateWithAutoCherub()
        {
            _diceRollingManager.onRollingEnd   += OnRollingEnd;
            _uiDicePlunger.AddShotListener(OnDicePlungerShot);
        }
        
        public void Deactivate()
        {
            if (_isAuto)
            {
                DeactivateWithAutoCherub();
            }
            else
            {
                DeactivateWithManualCherub();
            }
        }

        private void DeactivateWithManualCherub()
        {
            _diceRollingManager.onRollingEnd   -= OnRollingEnd;
            _diceRollingManager.onRollingBegin -= OnRollingBegin;
            // Leaving manual mode also resets the throw strength to zero.
            _diceRollingManager.SetThrowStrengthByPower(0.0f,0.0f);
            _uiDicePlunger.RemoveListener();
        }

        private void DeactivateWithAutoCherub()
        {
            _diceRollingManager.onRollingEnd   -= OnRollingEnd;
        }

        /// <summary>
        /// Only auto mode triggers the plunger here. In manual mode the shot arrives through the
        /// listener added in Activate.
        /// </summary>
        public void Execute(bool isAuto)
        {
            if(isAuto)
            {
                _uiDicePlunger.Run();
            }
        }

        /// <summary>
        /// Moves the roller to the plunger's source point in x and y while keeping its own z. It
        /// then uses the shot power as the throw strength and rolls the stored dice count with the
        /// special dice config values. Removing the listener afterwards means one activation gives
        /// one shot.
        /// </summary>
        private void OnDicePlungerShot(float power)
        {
            _diceRollingManager.transform.position = new Vector3(_uiDicePlunger.Renderer.PlungerSourcePosition().x,
                                                                 _uiDicePlunger.Renderer.PlungerSourcePosition().y,
                                                                 _diceRollingManager.transform.position.z
                                                                );
            _diceRollingManager.SetThrowStrengthByPower(power,0.0f);
            _diceRollingManager.Roll(_countDiceToRoll,_specialDiceConfigValues);
            _uiDicePlunger.RemoveListener();
        }
        
        private void OnRollingBegin()
        {
            _uiCharacterPanel.HideBallonText();
        }
        /// <summary>
        /// A single static list is cleared and refilled on every rolling end across all instances,
        /// so a reference kept from the callback changes on the next roll.
        /// </summary>
        static readonly List<int> ResultDiceHelper = new List<int>();
        private void OnRollingEnd(List<UI_DiceController> diceControllers)
        {
            ResultDiceHelper.Clear();
            for(int i=0;i<diceControllers.Count;i++)
            {
                UI_DiceController diceController = _diceRollingManager.DiceControllers[i];
                ResultDiceHelper.Add(diceController.DiceValue);
                Debug.Log("OnRollingEnd: "+diceController.DiceValue);
            }

            // Without a callback the values are still collected and logged but not passed on.
            if (_resultCallback!=null)
            {
                _resultCallback(ResultDiceHelper, diceControllers);
            }
        }
    }
}
