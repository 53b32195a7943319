// Stands in for the scene file scn_menu (the main menu): the facts of its objects that the host's blank build of its
// installers can't tell.
using Com.LuisPedroFonseca.ProCamera2D;
using Evsalor.DreamHome.View.Menu;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.Menu;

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
			.Values<UI_VolumeControl>(control => control.IsMusicControl = control.name == "Music");
	}
}
