namespace Spine.Unity {
	/// <summary>Provides a consistent interface for UnityEngine.Components that have a SkeletonComponent object.</summary>
	public interface IHasSkeletonComponent {
		/// <summary>
		/// Returns the interface rather than a concrete type, so any ISkeletonComponent fits.
		/// </summary>
		ISkeletonComponent SkeletonComponent { get; }
	}
}
