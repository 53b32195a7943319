/*
 * Fills the combat scene's sounds and music labels with localised strings from the locale manager
 * when the object starts; Initialize can be called again to refresh them.
 */
using ZalroTia.HereBeDragons.Locale;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat
{
    public class CombatSceneLocale : MonoBehaviour
    {
        [Inject]
        private HBDLocaleManager _hbdLocaleManager;

        [SerializeField]
        private TextMeshProUGUI _tSounds;

        [SerializeField]
        private TextMeshProUGUI _tMusic;

        // Use this for initialization
        public void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            RefreshAllLabels();
        }

        private void RefreshAllLabels()
        {
            _tSounds.text = _hbdLocaleManager.GetString("STR_Sounds", true);
            _tMusic.text = _hbdLocaleManager.GetString("STR_Music", true);
        }
    }
}
