// Stands in for the scene file scn_menu (the main menu): the facts of its objects that the host's blank build of its
// installers can't tell.
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.View.Menu;

namespace Host
{
	public static class MenuScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// MenuUpdater.Initialize fetches the transition from the camera.
			.Siblings<ProCamera2D>(typeof(ProCamera2DTransitionsFX))
			// The new game button is the one that starts a new game.
			.Field<MenuUpdater>("_newGameButton", typeof(NewGameButton));
	}
}
