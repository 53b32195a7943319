// Stand-in for the Spine runtime (spine-unity 3.6): SkeletonRenderer, the component holding a skeleton
// instance. It draws nothing here; the skeleton is built from its data asset (blank without one) on Awake or first use.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent, IHasSkeletonDataAsset
	{
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton;

		public SkeletonDataAsset SkeletonDataAsset
		{
			get { return skeletonDataAsset; }
		}

		public Skeleton Skeleton
		{
			get
			{
				Initialize(false);
				return skeleton;
			}
		}

		public virtual void Awake()
		{
			Initialize(false);
		}

		/// <summary>
		/// Builds the skeleton unless there is one already and overwrite is false.
		/// </summary>
		public virtual void Initialize(bool overwrite)
		{
			if (skeleton != null && !overwrite)
			{
				return;
			}
			skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
		}
	}
}
