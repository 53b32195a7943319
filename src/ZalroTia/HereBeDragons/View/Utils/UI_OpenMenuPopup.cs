/*
 * A button that opens the game menu popup when it is closed and closes it when it is open.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Utils
{
    public class UI_OpenMenuPopup : GenericButton
    {
        [SerializeField]
        private GameMenuPopup _menuPopup;

        public UI_OpenMenuPopup()
        {
        }

        /// <summary>
        /// base.OnButtonPressed is not called, so GenericButton's own press handling does not run
        /// for this button.
        /// </summary>
        public override void OnButtonPressed()
        {
            if (_menuPopup.IsOpen)
            {
                _menuPopup.Close();
            }
            else
            {
                _menuPopup.Open();
            }
        }
    }
}
