// Stands in for the scene file scn_intro (the intro): the host's blank build of its installers lacks nothing that
// its code needs, so it has no facts.
namespace Host
{
	public static class IntroScene
	{
		public static readonly SceneFacts Facts = new SceneFacts();
	}
}
