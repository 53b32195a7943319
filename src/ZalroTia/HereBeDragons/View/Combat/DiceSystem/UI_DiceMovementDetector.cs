/*
 * Listens to dice drag and drop events. A drag plays a sound and is forwarded. A drop finds the UI
 * slot under the pointer, lets the slot's owning manager decide, or the slot itself when it has no
 * owner, then reports the die, slot and acceptance before a plain drop notification.
 */
using System;
using ZalroTia.HereBeDragons.System.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_DiceMovementDetector : MonoBehaviour
    {

        [Inject] private DiceRollingManager _diceRollingManager;
        [Inject] private HBDAudioManager _hbdAudioManager;
        
        public GraphicRaycaster GraphicRaycaster;

        public Action<UI_DiceController, UI_DiceSlot, bool> OnDropOnSlot;
        public Action<UI_DiceController> OnDiceControllerDrag;
        public Action<UI_DiceController> OnDiceControllerDrop;

        public void TrackDice(UI_DiceController diceController)
        {
            // Each call adds another pair of handlers, so tracking one die twice doubles its
            // events.
            diceController.OnDiceDrop += new UI_DiceController.DiceDragEvent(OnDiceDrop);
            diceController.OnDiceDrag += new UI_DiceController.DiceDragEvent(OnDiceDrag);
        }

        private void OnDiceDrop(UI_DiceController diceController)
        {
            bool isDroped = false;

            UI_DiceSlot slot = diceController.DetectSlot(GraphicRaycaster);

            if (slot != null)
            { 

                if (slot.Owner != null)
                {
                    isDroped = slot.Owner.OnDiceDropOnSlot(slot, diceController);
                }
                else
                {
                    isDroped = slot.OnDiceDropOnSlot(diceController);
                }
            }

            // Raised even when no slot was hit, with a null slot and false.
            OnDropOnSlot?.Invoke(diceController, slot, isDroped);
            OnDiceControllerDrop?.Invoke(diceController);
        }

        private void OnDiceDrag(UI_DiceController diceController)
        {
            _hbdAudioManager.PlaySound(SoundAssetID.DiceDrag);
            OnDiceControllerDrag?.Invoke(diceController);
        }
    }
}
