namespace Spine.Unity {
	/// <summary>Provides a consistent interface for UnityEngine.Components that have a SkeletonRenderer object.</summary>
	public interface IHasSkeletonRenderer {
		/// <summary>
		/// The contract has a getter only, so the renderer cannot be replaced through this
		/// interface.
		/// </summary>
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
