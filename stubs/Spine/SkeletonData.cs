// Stand-in for the Spine runtime (spine-csharp 3.6): SkeletonData, the shared setup data of a skeleton.
// Blank unless read from a skeleton file (SkeletonDataAsset): then it holds the file's animations.
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		internal readonly List<Animation> animations = new List<Animation>();

		/// <summary>Returns null when no animation has that name.</summary>
		public Animation FindAnimation(string animationName)
		{
			foreach (Animation animation in animations)
			{
				if (animation.name == animationName)
				{
					return animation;
				}
			}
			return null;
		}
	}
}
