namespace Spine.Unity {
	/// <summary>Provides a consistent interface for UnityEngine.Components that can animate a Spine.Skeleton.</summary>
	public interface ISkeletonAnimation {
		/// <summary>
		/// All three events pass the animated component itself, per UpdateBonesDelegate, so one
		/// handler can serve several components and tell them apart.
		/// </summary>
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		/// <summary>The Spine Skeleton.</summary>
		Skeleton Skeleton { get; }
	}

	#region Delegates
	/// <summary>
	/// Delegate used for state-based callbacks in ISkeletonAnimation.
	/// <seealso cref="ISkeletonAnimation.UpdateLocal"/>,
	/// <seealso cref="ISkeletonAnimation.UpdateWorld"/>,
	/// <seealso cref="ISkeletonAnimation.UpdateComplete"/>
	/// </summary>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
	#endregion
}
