// Stand-in for the Spine runtime (spine-unity 3.6): SkeletonDataAsset, the asset a skeleton component is built
// from. Nothing loads skeleton files here, so components build blank skeletons whatever asset they name.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
	}
}
