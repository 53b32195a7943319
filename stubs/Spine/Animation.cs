// Stand-in for the Spine runtime (spine-csharp 3.6): Animation, a named timeline of the given duration in seconds,
// with the event keys it fires (sorted by time).
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		internal string name;
		internal float duration;
		internal readonly List<Event> events = new List<Event>();

		public Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}

		public string Name
		{
			get { return name; }
		}
	}
}
