// Stand-in for the Spine runtime (spine-csharp 3.6): Event and EventData, a key fired by an animation's event
// timeline. Blank skeleton data defines no events, so none is ever fired here.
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

		public Event(EventData data)
		{
			this.data = data;
		}

		public EventData Data
		{
			get { return data; }
		}
	}
}
