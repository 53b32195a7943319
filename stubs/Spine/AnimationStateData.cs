// Stand-in for the Spine runtime (spine-csharp 3.6): AnimationStateData, the skeleton data and cross-fade
// durations an AnimationState plays with.
namespace Spine
{
	public class AnimationStateData
	{
		internal readonly SkeletonData skeletonData;

		public AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}

		public SkeletonData SkeletonData
		{
			get { return skeletonData; }
		}

		/// <summary>
		/// A mix only blends poses, and the stand-in poses nothing, so mixes are not kept.
		/// </summary>
		public void SetMix(string fromName, string toName, float duration)
		{
		}
	}
}
