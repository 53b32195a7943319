/*
 * Connects the dev-mode toggles and the dev hub's scenario event to showing and hiding the dev
 * panel.
 */
using ZalroTia.HereBeDragons.View.Game.DevMode;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game.DevMode {
    public class UI_GameDevModeMain : MonoBehaviour {
        #region Fields

        public Toggle DevModeToggle;
        public Toggle HideDevModeToggle;
        public UI_GameDevModePanel DevModePanel;

        #endregion

        #region MonoBehaviour

        private void Awake() {
            DevModeToggle.onValueChanged.AddListener(DevModeToggleValueChanged); 
            HideDevModeToggle.onValueChanged.AddListener(HideDevModeToggleValueChanged); 
            DevModePanel.UiDevHubManager.OnScenarioSelected += OnScenarioSelected;
        }

        /// <summary>
        /// Not a Unity message and not called in the shown code.
        /// </summary>
        private void Dispose() {
            DevModePanel.UiDevHubManager.OnScenarioSelected -= OnScenarioSelected;
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Turning the hide toggle on hides the panel and both toggles; they come back only when it
        /// is turned off.
        /// </summary>
        private void HideDevModeToggleValueChanged(bool newValue) {
            if (newValue) {
                DevModePanel.Hide();
            } else {
                DevModePanel.Show();
            }

            HideDevModeToggle.gameObject.SetActive(!newValue);
            DevModeToggle.gameObject.SetActive(!newValue);
        }
        private void DevModeToggleValueChanged(bool newValue) {
            if (newValue) {
                DevModePanel.Show();
            } else {
                DevModePanel.Hide();
            }
        }

        private void OnScenarioSelected(string campaignID, string scenarioId) {
            // Setting isOn fires the toggle's onValueChanged when the value changes, which hides
            // the panel; the explicit Hide covers the case where the toggle was already off.
            DevModeToggle.isOn = false;
            DevModePanel.Hide();
        }
        #endregion
    }
}
