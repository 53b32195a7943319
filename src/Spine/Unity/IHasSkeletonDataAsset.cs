namespace Spine.Unity {
	/// <summary>Provides a consistent interface for UnityEngine.Components that have a SkeletonDataAsset reference.</summary>
	public interface IHasSkeletonDataAsset {
		/// <summary>
		/// This is the same getter ISkeletonComponent declares, so a component can expose only the
		/// asset.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
