/*
 * Holds AnimationDescriptionData, a serializable description of one animation (name, track id,
 * looping, type and time scale), and HBDAnimationEntry, which ties an id to a list of Spine track
 * entries and to optional completion and event callbacks.
 */
namespace ZalroTia.HereBeDragons.Data.Animation
{
	[global::System.Serializable]
	public class AnimationDescriptionData
	{
		public string Name;
		public int TrackID;
		public bool IsLoop;
		public global::ZalroTia.HereBeDragons.Data.Animation.AnimationType Type = global::ZalroTia.HereBeDragons.Data.Animation.AnimationType.Idle;
		public float TimeScale = 1f;
		public AnimationDescriptionData()
		{
		}
	}
	public class HBDAnimationEntry
	{
		private int _id;
		private global::System.Action<int> _onCompleted;
		private global::System.Action<int, global::Spine.Event> _onEvent;
		/// <summary>
		/// The list starts empty and is filled through TrackList, which returns this same list.
		/// </summary>
		private global::System.Collections.Generic.List<global::Spine.TrackEntry> _trackList = new global::System.Collections.Generic.List<global::Spine.TrackEntry>();
		/// <summary>
		/// Both callbacks are optional and stay null when omitted, so code that reads OnCompleted
		/// or OnEvent has to check for null before invoking them.
		/// </summary>
		public HBDAnimationEntry(int newId, global::System.Action<int> newOnCompleted = null, global::System.Action<int, global::Spine.Event> newOnEvent = null)
		{
			_id = newId;
			_onCompleted = newOnCompleted;
			_onEvent = newOnEvent;
		}
		public int Id
		{
			get { return _id; }
		}
		public global::System.Collections.Generic.List<global::Spine.TrackEntry> TrackList
		{
			get { return _trackList; }
		}
		public global::System.Action<int> OnCompleted
		{
			get { return _onCompleted; }
		}
		public global::System.Action<int, global::Spine.Event> OnEvent
		{
			get { return _onEvent; }
		}
	}
}
