/*
 * Forwards pointer down and pointer up on this object to the OnClickBegin and OnClickEnd
 * delegates, and also treats a Space key press as a click begin. Space has no matching end here,
 * so a press started with Space is only ended by a pointer up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem.DicePlunger
{
    public class UI_DicePlungerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action OnClickBegin;
        public Action OnClickEnd;

        private void Awake()
        {

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnClickBegin != null)
            {
                OnClickBegin();
            }
        }

        public void OnPointerUp(PointerEventData pointerEventData)
        {
            if (OnClickEnd != null)
            {
                OnClickEnd();
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (OnClickBegin != null)
                {
                    OnClickBegin();
                }
            }
        }
    }
}
