// Stand-in for the Spine runtime (spine-csharp 3.6): AtlasPage, one texture page of an atlas (named by the
// project's TextureLoader interface only).
namespace Spine
{
	public class AtlasPage
	{
	}
}
