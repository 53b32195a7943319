// Stand-in for the Spine runtime (spine-unity 3.6): SkeletonDataAsset, the asset a skeleton component is built
// from. Its skeleton file (Spine JSON) gives the animations: each one's event keys, and its duration, the time of
// its last key in any timeline. Without a file the skeleton data is blank.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		public TextAsset skeletonJSON;

		private SkeletonData _skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (_skeletonData != null)
			{
				return _skeletonData;
			}
			_skeletonData = new SkeletonData();
			if (skeletonJSON == null)
			{
				return _skeletonData;
			}
			using (JsonDocument file = JsonDocument.Parse(skeletonJSON.text))
			{
				JsonElement animations;
				if (!file.RootElement.TryGetProperty("animations", out animations))
				{
					return _skeletonData;
				}
				foreach (JsonProperty animationJson in animations.EnumerateObject())
				{
					var animation = new Animation(animationJson.Name, KeyTimes(animationJson.Value).DefaultIfEmpty(0f).Max());
					JsonElement events;
					if (animationJson.Value.TryGetProperty("events", out events))
					{
						animation.events.AddRange(events.EnumerateArray()
							.Select(key => new Event(Time(key), new EventData(key.GetProperty("name").GetString())))
							.OrderBy(e => e.time));
					}
					_skeletonData.animations.Add(animation);
				}
			}
			return _skeletonData;
		}

		// The times of every key under the element (keys are the objects with a time).
		private static IEnumerable<float> KeyTimes(JsonElement element)
		{
			if (element.ValueKind == JsonValueKind.Array)
			{
				return element.EnumerateArray().SelectMany(KeyTimes);
			}
			if (element.ValueKind == JsonValueKind.Object)
			{
				return element.EnumerateObject().SelectMany(property => property.Name == "time" ? new[] { property.Value.GetSingle() } : KeyTimes(property.Value));
			}
			return Enumerable.Empty<float>();
		}

		private static float Time(JsonElement key)
		{
			JsonElement time;
			return key.TryGetProperty("time", out time) ? time.GetSingle() : 0f;
		}
	}
}
