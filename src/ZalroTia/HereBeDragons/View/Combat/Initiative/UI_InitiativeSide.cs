/*
 * Shows one side's assigned dice count and toggles its initiative badge. The badge label is
 * re-read from the locale manager on every refresh, so a language change shows up on the next
 * call.
 */
using ZalroTia.HereBeDragons.Locale;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.Initiative
{
    public class UI_InitiativeSide : MonoBehaviour
	{
        [Inject] private HBDLocaleManager _hbdLocaleManager;

        [SerializeField]
        private TextMeshProUGUI _assignedDiceValue;
        [SerializeField]
        private TextMeshProUGUI _initiativeSignText;
        [SerializeField]
        private GameObject      _initiativeSignContainer;

		public void RefreshView(int assignedDiceCount, bool hasInitiative)
		{
			// The badge container is visible only for the side that holds initiative. The count
			// text updates either way.
			_initiativeSignContainer.SetActive(hasInitiative);
            _assignedDiceValue.text = assignedDiceCount.ToString();
			_initiativeSignText.text = _hbdLocaleManager.GetString("STR_Initiative", true);
		}
	}
}
