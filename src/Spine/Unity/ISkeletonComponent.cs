namespace Spine.Unity {
	/// <summary>Provides a consistent interface for UnityEngine.Components that hold a spine-csharp Skeleton object.</summary>
	public interface ISkeletonComponent {
		/// <summary>
		/// This matches the IHasSkeletonDataAsset member, so a single property can satisfy both
		/// interfaces.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }

		Skeleton Skeleton { get; }
	}
}
