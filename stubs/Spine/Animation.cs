// Stand-in for the Spine runtime (spine-csharp 3.6): Animation, a named timeline of the given duration in seconds.
namespace Spine
{
	public class Animation
	{
		internal string name;
		internal float duration;

		public Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
	}
}
