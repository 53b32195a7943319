/*
 * Shows and hides the options screen by activating its Renderer object, and switches the menu
 * canvas between camera and overlay rendering. The canvas uses ScreenSpaceCamera after Initialize
 * and OnHide, and ScreenSpaceOverlay after OnShow. Initialize also initializes the
 * ResolutionSetter and must run before the other methods.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class OptionsMenuScreenManager : MonoBehaviour
    {
        public Canvas MenuCanvas;
        public ResolutionSetter ResolutionSetter;
        public GameObject Renderer;

        public RectTransform RectTransform { get; private set; }

        /// <summary>
        /// ResolutionSetter.Initialize fills its dropdown and adds listeners. If that setter's
        /// IsInitializeSelf is true, it also runs from the setter's own Start, adding the options
        /// twice.
        /// </summary>
        public void Initialize()
        {
            RectTransform = GetComponent<RectTransform>();
            Renderer.SetActive(false);
            ResolutionSetter.Initialize();
            MenuCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }

        /// <summary>
        /// Unlike OnShow, leaves the canvas render mode as it is.
        /// </summary>
        public void Show()
        {
            Renderer.SetActive(true);
        }

        public void OnHide()
        {
            Renderer.SetActive(false);
            MenuCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        }

        public void OnShow()
        {
            Renderer.SetActive(true);
            MenuCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }
    }
}
