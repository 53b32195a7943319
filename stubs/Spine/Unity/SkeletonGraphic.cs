// Stand-in for the Spine runtime (spine-unity 3.6): SkeletonGraphic, the UI counterpart of SkeletonAnimation.
// Its skeleton is built from its data asset (blank without one) on first use and its AnimationState advances each frame by
// Time.deltaTime times timeScale.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : MaskableGraphic, ISkeletonComponent, IAnimationStateComponent, ISkeletonAnimation, IHasSkeletonDataAsset
	{
		public SkeletonDataAsset skeletonDataAsset;
		public float timeScale = 1f;

		private Skeleton _skeleton;
		private AnimationState _state;

		public event UpdateBonesDelegate UpdateLocal;
		public event UpdateBonesDelegate UpdateWorld;
		public event UpdateBonesDelegate UpdateComplete;

		public SkeletonDataAsset SkeletonDataAsset
		{
			get { return skeletonDataAsset; }
		}

		public Skeleton Skeleton
		{
			get
			{
				Initialize(false);
				return _skeleton;
			}
		}

		public AnimationState AnimationState
		{
			get
			{
				Initialize(false);
				return _state;
			}
		}

		/// <summary>
		/// Builds the skeleton and its animation state unless they exist and overwrite is false.
		/// </summary>
		public void Initialize(bool overwrite)
		{
			if (_state != null && !overwrite)
			{
				return;
			}
			_skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
			_state = new AnimationState(new AnimationStateData(_skeleton.data));
		}

		public virtual void Update()
		{
			float deltaTime = Time.deltaTime * timeScale;
			AnimationState.Update(deltaTime);
			_state.Apply(_skeleton);
			UpdateLocal?.Invoke(this);
			UpdateWorld?.Invoke(this);
			UpdateComplete?.Invoke(this);
		}
	}
}
