// Stand-in for the Spine runtime (spine-unity 3.6): MeshGenerator (named by the project's MeshGeneratorBuffers
// only; the stand-in renders no meshes).
namespace Spine.Unity
{
	public class MeshGenerator
	{
	}
}
