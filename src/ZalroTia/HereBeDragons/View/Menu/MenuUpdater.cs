/*
 * Drives the main menu. On Start it plays the camera's enter transition, prepares audio
 * references, subscribes to the resolution and language setters, starts the menu music and fills
 * every menu label from the locale manager. A language change saves application data and refreshes
 * the labels in the new language; a resolution change only saves the data. A label refresh also
 * hides the quit button on iOS and Android, and hides the continue button when no saved game
 * exists.
 */
using Evsalor.DreamHome.View.Menu;
using Evsalor.Locale;
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.HereBeDragons.Logic.Menu;
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Utils;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class MenuUpdater : MonoBehaviour
    {
        [Inject]
        private HBDAudioManager _hbdAudioManager;
        [Inject]
        private AudioReferences _audioReferences;
        [Inject]
        private ApplicationDataSaver _applicationDataSaver;
        [Inject]
        private ResolutionSetter _resolutionSetter;
        [Inject]
        private LanguageSetter _languageSetter;
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;
        [Inject]
        private GameSerializer _gameSerializer;
        [Inject]
        private ProCamera2D _mainCamera;

        [SerializeField]
        private TextMeshProUGUI _tResolution;
        [SerializeField]
        private TextMeshProUGUI _tLanguage;
        [SerializeField]
        private TextMeshProUGUI _tWindowed;
        [SerializeField]
        private TextMeshProUGUI _tSounds;
        [SerializeField]
        private TextMeshProUGUI _tMusic;
        [SerializeField]
        private TextMeshProUGUI _tOptions;
        [SerializeField]
        private TextMeshProUGUI _tNewGame;
        [SerializeField]
        private TextMeshProUGUI _tContinue;
        [SerializeField]
        private TextMeshProUGUI _tQuit;
        [SerializeField] 
        private TextMeshProUGUI _tCredits;
        [SerializeField]
        private TextMeshProUGUI _tAchievements;
        [SerializeField]
        private GenericButton _quitButton;
        [SerializeField]
        private GenericButton _newGameButton;
        [SerializeField]
        private GenericButton _continueButton;

        /// <summary>
        /// Taken from the injected camera's GameObject in Initialize; GetComponent returns null if
        /// that component is missing.
        /// </summary>
        private ProCamera2DTransitionsFX _proCamera2DTransitionsFx;
        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Start calls this. Each further call adds another handler to both setter events, so saves
        /// and refreshes would then run once per call.
        /// </summary>
        public void Initialize()
        {
            _proCamera2DTransitionsFx = _mainCamera.GetComponent<ProCamera2DTransitionsFX>();
            _proCamera2DTransitionsFx.TransitionEnter();
            _audioReferences.Initialize();
            _resolutionSetter.OnScreenResolutionChanged += OnScreenResolutionChanged;
            _languageSetter.OnLanguageChanged += OnLanguageChanged;
            _hbdAudioManager.PlayMusic(MusicAssetID.MenuTheme);
            RefreshAllLabels();
        }

        /// <summary>
        /// Stores the new language choice before the labels are rebuilt in it.
        /// </summary>
        private void OnLanguageChanged(LanguageCode languageCode)
        {
            _applicationDataSaver.SaveData();
            RefreshAllLabels();
        }

        /// <summary>
        /// This method only ever hides buttons, so once the continue or quit button is hidden, a
        /// later refresh does not bring it back.
        /// </summary>
        private void RefreshAllLabels()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                _quitButton.Hide();
            }
            if (!_gameSerializer.IsGameDataExist())
            {
                _continueButton.Hide();
            }
            else
            {
                // The continue text is set only when a save exists, since otherwise the button is
                // hidden.
                _tContinue.text = _hbdLocaleManager.GetString("STR_Continue");
            }
            _tNewGame.text = _hbdLocaleManager.GetString("STR_NewGame");
            _tResolution.text = _hbdLocaleManager.GetString("STR_Resolution");
            _tLanguage.text = _hbdLocaleManager.GetString("STR_Language");
            _tWindowed.text = _hbdLocaleManager.GetString("STR_Windowed");
            _tSounds.text = _hbdLocaleManager.GetString("STR_Sounds");
            _tMusic.text = _hbdLocaleManager.GetString("STR_Music");
            // The language control's own labels are refreshed by the setter itself.
            _languageSetter.RefreshLabels();

            _tOptions.text = _hbdLocaleManager.GetString("STR_Options");
            _tQuit.text = _hbdLocaleManager.GetString("STR_Quit");
            _tCredits.text = _hbdLocaleManager.GetString("STR_Credits");
            _tAchievements.text = _hbdLocaleManager.GetString("STR_Achievements");
        }

        /// <summary>
        /// Width and height go unused. ResolutionSetter has already stored them in the application
        /// params before raising this event, so only a save is needed.
        /// </summary>
        private void OnScreenResolutionChanged(int width, int height)
        {
            _applicationDataSaver.SaveData();
        }
    }
}
