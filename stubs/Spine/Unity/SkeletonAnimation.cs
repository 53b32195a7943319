// Stand-in for the Spine runtime (spine-unity 3.6): SkeletonAnimation, a SkeletonRenderer whose AnimationState
// advances each frame by Time.deltaTime times timeScale.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation, IAnimationStateComponent
	{
		public AnimationState state;
		public float timeScale = 1f;
		/// <summary>Whether an animation set through AnimationName loops.</summary>
		public bool loop;

		public event UpdateBonesDelegate UpdateLocal;
		public event UpdateBonesDelegate UpdateWorld;
		public event UpdateBonesDelegate UpdateComplete;

		public AnimationState AnimationState
		{
			get
			{
				Initialize(false);
				return state;
			}
		}

		/// <summary>
		/// Plays the named animation on track 0; an empty name clears the track.
		/// </summary>
		public string AnimationName
		{
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					AnimationState.ClearTrack(0);
				}
				else
				{
					AnimationState.SetAnimation(0, value, loop);
				}
			}
		}

		public override void Initialize(bool overwrite)
		{
			if (state != null && !overwrite)
			{
				return;
			}
			base.Initialize(overwrite);
			state = new AnimationState(new AnimationStateData(skeleton.data));
		}

		public virtual void Update()
		{
			float deltaTime = Time.deltaTime * timeScale;
			AnimationState.Update(deltaTime);
			state.Apply(skeleton);
			UpdateLocal?.Invoke(this);
			UpdateWorld?.Invoke(this);
			UpdateComplete?.Invoke(this);
		}
	}
}
