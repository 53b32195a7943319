/*
 * Runs the scenario loading screen. RefreshView fills in the campaign, scenario, description and
 * captain, fades the screen in and starts ProcessLoading. ProcessLoading animates a "loading"
 * caption and holds back the play button until the "scn_combat" scene has loaded and a combat
 * state machine has been handed in through SetFsmReadyToLoad. Pressing play fades the screen out,
 * starts both state machines and resets the shared flags through ClearCache. If the state machines
 * arrive while no loading screen is shown, they start at once.
 */
using Evsalor.View;
using System.Collections;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Combat;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
    public class UI_ScenarioLoader : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _loadingText;

        [Inject]
        private CampaignManager _campaignManager;
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private HBDAudioManager _hbdAudioManager;

        public float ShowTime = 4.0f;

        public TMP_Text CampaignLabel;

        public TMP_Text ScenarioLabel;

        public GenericButton PlayButton;

        public Text PlayButtonName;

        public UI_CaptainScenario UICaptainScenario;
        public TMP_Text Description;

        public GameObject Loader;

        public GameObject Renderer;

        private int _dotsNumberOfLoading = 3;

        private ScreenFader _screenFader;

        private GraphicRaycaster _graphicRaycaster;

        private bool _isShown;

        private bool _isSceneLoaded;

        private CombatFsm _combatFsm;

        private CombatMinionFsm _combatMinionFsm;

        public void Start()
        {
            _graphicRaycaster = GetComponent<GraphicRaycaster>();
            // Stays off while the screen is hidden so the invisible canvas cannot catch clicks;
            // RefreshView turns it back on.
            _graphicRaycaster.enabled = false;
            _screenFader = GetComponent<ScreenFader>();
            _screenFader.Hide();

            SceneManager.sceneLoaded += OnSceneLoaded;

            PlayButton.SetButtonClickListener(OnPlayButtonClicked);
            PlayButton.Hide();
            ChangeLoadingAnimVisibility(false);
        }

        public void OnDestroy()
        {
            // Unsubscribing keeps later scene loads from calling back into a destroyed loader.
            SceneManager.sceneLoaded -= OnSceneLoaded;

            PlayButton.UnsetButtonClickListener(OnPlayButtonClicked);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Only the combat scene counts; loading any other scene leaves the flag unchanged.
            if (scene.name == "scn_combat")
            {
                _isSceneLoaded = true;
            }
        }

        public void RefreshView(string campaignName, string scenarioName)
        {
            _isShown = true;

            CampaignData campaign = _campaignManager.GetCampaignData(campaignName);
            ScenarioData scenario = campaign.ScenarioDatas.Find(x => x.Id == scenarioName);

            int campaignNumberToDisplay = _campaignManager.GetMainCampaignNumberToDisplay(campaign);
            // The scenario number is its 1-based position in the campaign list, so the third
            // scenario of campaign 2 is labelled "2.3".
            int scenarioNumberToDisplay = campaign.ScenarioDatas.IndexOf(scenario) + 1;

            CampaignLabel.text = $"{_hbdLocaleManager.GetString(campaign.Name)}";
            ScenarioLabel.text = $"{campaignNumberToDisplay}.{scenarioNumberToDisplay} {_hbdLocaleManager.GetString(scenario.Name)}";
            Description.text = $"\"{_hbdLocaleManager.GetString(scenario.Description)}\"";
            PlayButtonName.text = _hbdLocaleManager.GetString("STR_LoadingScreenPlay");

            UICaptainScenario.RefreshView(scenario.CaptainData);

            _graphicRaycaster.enabled = true;

            _screenFader.FadeIn(null);

            StartCoroutine(ProcessLoading());
        }

        /// <summary>
        /// Timeline with the default ShowTime of 4: one second of plain screen, then the loader
        /// appears, then three more seconds, so play is offered no earlier than four seconds in.
        /// After that the caption is refreshed once a second until the scene flag is set and the
        /// combat state machine is present.
        /// </summary>
        public IEnumerator ProcessLoading()
        {
            yield return new WaitForSeconds(1.0f);

            ChangeLoadingAnimVisibility(isVisible: true);
            LoadingTextAnimation();

            yield return new WaitForSeconds(ShowTime - 1.0f);

            while (_isSceneLoaded != true || _combatFsm == null)
            {
                LoadingTextAnimation();

                yield return new WaitForSeconds(1.0f);
            }

            // Selecting the button lets keyboard or gamepad confirm it without a click.
            EventSystem.current.SetSelectedGameObject(PlayButton.gameObject);
            PlayButton.Show();
            ChangeLoadingAnimVisibility(isVisible: false);
        }

        private void ChangeLoadingAnimVisibility(bool isVisible)
        {
            Loader.gameObject.SetActive(isVisible);
            _loadingText.gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// The dot count cycles 3, 0, 1, 2, 3…; starting from 3, the first call shows three dots
        /// and wraps the count to 0.
        /// </summary>
        private void LoadingTextAnimation()
        {
            _loadingText.text = _hbdLocaleManager.GetString("STR_Loading");

            for (int i = 0; i < _dotsNumberOfLoading; i++)
            {
                _loadingText.text += ".";
            }

            _dotsNumberOfLoading++;

            if (_dotsNumberOfLoading > 3)
            {
                _dotsNumberOfLoading = 0;
            }
        }

        /// <summary>
        /// While a loading screen is up, the state machines are only stored here and start when
        /// play is pressed.
        /// </summary>
        public void SetFsmReadyToLoad(CombatFsm combatFsm, CombatMinionFsm combatMinionFsm)
        {
            _combatFsm = combatFsm;
            _combatMinionFsm = combatMinionFsm;

            if (_isShown == false)
            {
                StartFsm();
                ClearCache();
            }
        }

        private void StartFsm()
        {
            _combatFsm.StartFsm();
            _combatMinionFsm.StartFsm();
        }

        /// <summary>
        /// Resets everything so the next RefreshView or SetFsmReadyToLoad starts from an unshown,
        /// unloaded state with no state machines held.
        /// </summary>
        private void ClearCache()
        {
            _isShown = false;

            _combatFsm = null;
            _combatMinionFsm = null;

            _isSceneLoaded = false;
        }

        /// <summary>
        /// Input is turned off and the screen fades before combat starts, so the button cannot be
        /// pressed twice.
        /// </summary>
        private void OnPlayButtonClicked()
        {
            _hbdAudioManager.StopMusic();

            PlayButton.Hide();
            _graphicRaycaster.enabled = false;
            _screenFader.FadeOut(null);

            StartFsm();

            ClearCache();
        }
    }


}
