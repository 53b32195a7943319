/*
 * Shows the localized "to be continued" end screen. Show also arms a flag that Update checks each
 * frame; the first left click or Space press then calls GameController.AfterEndScreen.
 */
using ZalroTia.HereBeDragons.Locale;
using ZalroTia.HereBeDragons.Logic.Player.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
	public class UI_EndGameView : MonoBehaviour
	{
		[SerializeField] private GameObject Renderer;
		[SerializeField] private Image _background;
		[SerializeField] private TMP_Text _label;
		[Inject] private HBDLocaleManager _hbdLocaleManager;
		[Inject] private GameController _gameController;

		private bool _isClickToContinueMode;

		private void Start()
		{
			_label.text = _hbdLocaleManager.GetString("STR_ToBeContinued");
		}

		public void Show()
		{
			Renderer.SetActive(true);
			_isClickToContinueMode = true;
		}
		
		public void Hide()
		{
			Renderer.SetActive(false);
		}

		private void Update()
		{
			if(_isClickToContinueMode == false)
			{
				return;
			}

			if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space))
			{
				// The flag is cleared before the call, so one Show gives one AfterEndScreen. Hide
				// does not clear it.
				_isClickToContinueMode = false;
				_gameController.AfterEndScreen();
			}
		}
	}
}
