// Stands in for the scene file scn_intro (the intro): the facts of its objects that the host's blank build of its
// installers can't tell.
using UnityEngine.Video;
using ZalroTia.HereBeDragons.View.StartApp;

namespace Host
{
	public static class IntroScene
	{
		public static readonly SceneFacts Facts = new SceneFacts()
			// The intro's clip (placeholder art).
			.Values<UI_GameIntro>(intro => intro.IntroClip = new VideoClip { name = "Intro" });
	}
}
