// Stands in for the scene file scn_menu (the main menu): the facts of its objects that the host's blank build of its
// installers can't tell.
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Evsalor.DreamHome.View.Menu;
using UnityEngine;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Menu;
using ZalroTia.HereBeDragons.View.Utils;

namespace Host
{
	public static class MenuScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// MenuUpdater.Initialize fetches the transition from the camera.
			.Siblings<ProCamera2D>(typeof(ProCamera2DTransitionsFX))
			// The new game button is the one that starts a new game.
			.Field<MenuUpdater>("_newGameButton", typeof(NewGameButton))
			// The continue button loads the game scene.
			.Field<MenuUpdater>("_continueButton", typeof(RunSceneButton))
			.Values<RunSceneButton>(button => SceneFacts.Set(button, "_sceneName", SceneName.Game))
			// The options' volume controls: the music's and the sounds'.
			.Entries<AudioReferences>("UIVolumeControl", new[] { "Music", "Sounds" })
			.Values<UI_VolumeControl>(control => control.IsMusicControl = control.name == "Music")
			// The options screen holds the menu's option controls and its close button under its renderer, hidden till
			// its button shows it.
			.Object("OptionsCloseButton", typeof(GenericButton))
			.Object("Options", typeof(OptionsMenuScreenManager))
			.Values<OptionsMenuScreenManager>(options =>
			{
				SceneFacts.HiddenChild(options, "Renderer");
				foreach (GameObject control in EngineLoop.GameObjects.Where(go => go.name == "OptionsCloseButton" || go.GetComponent<ResolutionSetter>() != null
					|| go.GetComponent<LanguageSetter>() != null || go.GetComponent<UI_VolumeControl>() != null).ToList())
				{
					control.transform.SetParent(options.Renderer.transform, false);
				}
			})
			.Object("OptionsButton", typeof(GenericButton))
			.Object("CreditsButton", typeof(GenericButton))
			.Click<OptionsMenuScreenManager>("OptionsButton", options => options.OnShow)
			.Click<OptionsMenuScreenManager>("OptionsCloseButton", options => options.OnHide)
			// The credits are hidden till their button opens them.
			.Values<UI_CreditsView>(credits => SceneFacts.HiddenChild(credits, "_renderer"))
			.Click<UI_CreditsView>("CreditsButton", credits => credits.Open)
			.Click<MenuUpdater>("_quitButton", menu => Application.Quit);
	}
}
