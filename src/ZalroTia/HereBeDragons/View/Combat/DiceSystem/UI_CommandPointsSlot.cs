/*
 * Drop zone that a command point target can be released onto. It switches its background between a
 * normal and a highlighted color and can hide its Renderer child. Start calls the virtual
 * Initialize hook, which is empty here, so subclasses can set themselves up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class UI_CommandPointsSlot : MonoBehaviour, IDropHandler
    {
        #region Fields in Inspector

        public GameObject Renderer;
        public Image BackgroundImage;
        public Color NormalColor;
        public Color HighlightedColor;

        #endregion

        #region Methods on Events (editor)

        public void Start()
        {
            Initialize();
        }

        #endregion

        #region Methods

        protected virtual void Initialize()
        {
        }
        
        public virtual void RefreshBackgroundColor()
        {
            BackgroundImage.color = NormalColor;
        }
        
        public virtual void HighlightSlot()
        {
            BackgroundImage.color = HighlightedColor;
        }
        
        public void ChangeVisibility(bool isShow)
        {
            Renderer.SetActive(isShow);
        }
        
        public void OnDrop(PointerEventData eventData)
        {
            // The dragged object is expected to carry a UI_CommandPointsTarget; the slot passes
            // itself so that the target decides what the drop does.
            UI_CommandPointsTarget uiCommandPointsTargetLastRaycasted = eventData.pointerDrag.GetComponent<UI_CommandPointsTarget>();
            uiCommandPointsTargetLastRaycasted.OnCommandPointsSlotSelected(this);
        }
        #endregion
    }
}
