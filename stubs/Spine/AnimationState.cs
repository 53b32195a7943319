// Stand-in for the Spine runtime (spine-csharp 3.6): AnimationState and TrackEntry, the tracks of animations
// playing on a skeleton, advanced by Update and reporting event keys and completion from Apply as the runtime does.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		private readonly AnimationStateData _data;
		private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

		public AnimationState(AnimationStateData data)
		{
			_data = data;
		}

		public AnimationStateData Data
		{
			get { return _data; }
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
		}

		/// <summary>
		/// An animation the skeleton data lacks (every one, with blank data) plays as an empty
		/// animation of that name with duration 0: it completes on the first update after its delay,
		/// and each update when looping.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = _data.skeletonData.FindAnimation(animationName) ?? new Animation(animationName, 0f);
			var entry = new TrackEntry(animation, loop);
			while (_tracks.Count <= trackIndex)
			{
				_tracks.Add(null);
			}
			_tracks[trackIndex] = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < _tracks.Count)
			{
				_tracks[trackIndex] = null;
			}
		}

		/// <summary>
		/// Moves every track on by delta seconds scaled by its entry's time scale; a delayed entry
		/// first uses the time up.
		/// </summary>
		public void Update(float delta)
		{
			foreach (TrackEntry current in _tracks)
			{
				if (current == null)
				{
					continue;
				}
				current.animationLast = current.nextAnimationLast;
				current.trackLast = current.nextTrackLast;

				float currentDelta = delta * current.timeScale;
				if (current.delay > 0f)
				{
					current.delay -= currentDelta;
					if (current.delay > 0f)
					{
						continue;
					}
					currentDelta = -current.delay;
					current.delay = 0f;
				}
				current.trackTime += currentDelta;
			}
		}

		/// <summary>
		/// Applies the started tracks, raises Event for each event key a track's time passed, and then
		/// Complete on every entry that reached its end (each loop, when looping). Handlers may set new animations; those start with the next
		/// update. Returns whether any track was applied.
		/// </summary>
		public bool Apply(Skeleton skeleton)
		{
			bool applied = false;
			var events = new List<(TrackEntry, Event)>();
			var completed = new List<TrackEntry>();
			foreach (TrackEntry current in _tracks)
			{
				if (current == null || current.delay > 0f)
				{
					continue;
				}
				applied = true;

				float animationTime = current.AnimationTime;
				float duration = current.animation.duration;
				events.AddRange(current.animation.events.FindAll(e => IsPassed(e.time, current.animationLast, animationTime, duration)).ConvertAll(e => (current, e)));
				bool complete;
				if (current.loop)
				{
					complete = duration == 0f || current.trackLast % duration > current.trackTime % duration;
				}
				else
				{
					complete = animationTime >= duration && current.animationLast < duration;
				}
				if (complete)
				{
					completed.Add(current);
				}

				current.nextAnimationLast = animationTime;
				current.nextTrackLast = current.trackTime;
			}

			foreach ((TrackEntry entry, Event e) in events)
			{
				entry.OnEvent(e);
			}
			foreach (TrackEntry entry in completed)
			{
				entry.OnComplete();
			}
			return applied;
		}

		/// <summary>
		/// Whether a key at that time lies after the last applied animation time, up to the current one (past the
		/// end and round again when a loop wrapped); a first apply (last -1) takes a key at 0 too.
		/// </summary>
		private static bool IsPassed(float time, float last, float current, float duration)
		{
			return last <= current ? last < time && time <= current : last < time && time <= duration || time <= current;
		}
	}

	public class TrackEntry
	{
		internal readonly Animation animation;
		internal readonly bool loop;
		internal float delay;
		internal float trackTime;
		internal float trackLast = -1f;
		internal float nextTrackLast = -1f;
		internal float animationLast = -1f;
		internal float nextAnimationLast = -1f;
		internal float timeScale = 1f;

		public event AnimationState.TrackEntryDelegate Complete;
		public event AnimationState.TrackEntryEventDelegate Event;

		internal TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			this.loop = loop;
		}

		public Animation Animation
		{
			get { return animation; }
		}

		public float TimeScale
		{
			get { return timeScale; }
			set { timeScale = value; }
		}

		/// <summary>
		/// The time within the animation: wrapped when looping, held at the end otherwise.
		/// </summary>
		internal float AnimationTime
		{
			get
			{
				float duration = animation.duration;
				if (loop)
				{
					return duration == 0f ? 0f : trackTime % duration;
				}
				return trackTime < duration ? trackTime : duration;
			}
		}

		internal void OnEvent(Event e)
		{
			Event?.Invoke(this, e);
		}

		internal void OnComplete()
		{
			Complete?.Invoke(this);
		}
	}
}
