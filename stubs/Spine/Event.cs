// Stand-in for the Spine runtime (spine-csharp 3.6): Event and EventData, a key fired by an animation's event
// timeline at its time in the animation. Blank skeleton data defines no events.
namespace Spine
{
	public class EventData
	{
		internal string name;

		public EventData(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}

	public class Event
	{
		internal readonly EventData data;
		internal readonly float time;

		public Event(float time, EventData data)
		{
			this.time = time;
			this.data = data;
		}

		public EventData Data
		{
			get { return data; }
		}
	}
}
