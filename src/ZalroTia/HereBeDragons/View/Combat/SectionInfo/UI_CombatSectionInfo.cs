/*
 * Holds a panel with a title and a description. Showing and hiding go through a pop-up animation
 * view, and the description text blinks continuously from Awake onward.
 */
using ZalroTia.HereBeDragons.View.Animation;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat.SectionInfo
{
    public class UI_CombatSectionInfo : MonoBehaviour
    {
        public UI_PopUpShowHideAnimationView Renderer;
        public Text TitleText;
        public Text DescriptionText;

        public float ShowTime = 1.5f;
        public float HideTime = .2f;

        public void Awake()
        {
            IEnumerator coroutine = FlashCoroutine(DescriptionText);
            StartCoroutine(coroutine);
        }

        public void SetTitle(string newText)
        {
            TitleText.text = newText;
        }

        public void SetDescription(string newText)
        {
            DescriptionText.text = newText;
        }

        public void Show()
        {
            Renderer.Show(true);
        }

        public void Hide()
        {
            Renderer.Hide(true);
        }

        /// <summary>
        /// Endless loop: the text is hidden for HideTime, then shown for ShowTime. Both values are
        /// read on each cycle, so a change takes effect on the next cycle. The loop ends only when
        /// Unity stops the object's coroutines, for example when the object is deactivated.
        /// </summary>
        private IEnumerator FlashCoroutine(Text renderer)
        {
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
