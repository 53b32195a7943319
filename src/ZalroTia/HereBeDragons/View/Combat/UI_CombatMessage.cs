/*
 * Blinks a combat message's body text on a loop and lets callers set its title. Awake starts a
 * coroutine that hides MessageText for HideTime seconds, then shows it for ShowTime seconds, over
 * and over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class UI_CombatMessage : MonoBehaviour
    {
        public Image Renderer;
        public Text TitleText;
        public Text MessageText;
        public float ShowTime = 1.5f;
        public float HideTime = 0.2f;

        public void Awake()
        {
            var lColorBlink = FlashCoroutine(MessageText);
            StartCoroutine(lColorBlink);
        }

        public void SetTitle(string newTitle)
        {
            TitleText.text = newTitle;
        }

        private IEnumerator FlashCoroutine(Text renderer)
        {
            // The loop never ends by itself. Unity stops it only when this GameObject is
            // deactivated or destroyed.
            while (true)
            {
                renderer.enabled = false;
                yield return new WaitForSeconds(HideTime);

                renderer.enabled = true;
                yield return new WaitForSeconds(ShowTime);
            }
        }
    }
}
