namespace Spine.Unity {
	/// <summary>For ISkeletonAnimation, can provide a reference to a SkeletonComponent.</summary>
	public interface IAnimationStateComponent {
		/// <summary>The AnimationState object.</summary>
		AnimationState AnimationState { get; }
	}
}
