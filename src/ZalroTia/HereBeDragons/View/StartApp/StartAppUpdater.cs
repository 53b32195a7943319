/*
 * Startup entry: turns off vSync so the 60 fps target applies, runs the injected game intro, and
 * loads the "scn_menu" scene when the intro reports completion.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ZalroTia.HereBeDragons.View.StartApp
{
	public class StartAppUpdater : MonoBehaviour
	{
		[Inject] private UI_GameIntro _uiGameIntro = null;

		public void Start()
		{
			Initialize();
		}
			
		public void Initialize()
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;
			_uiGameIntro.Run(OnIntroCompleted);
		}
		
		private void OnIntroCompleted()
		{
			SceneManager.LoadScene("scn_menu");
		}
	}
}
