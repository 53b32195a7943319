// Stand-in for the Spine runtime (spine-csharp 3.6): Bone. A blank bone sits unrotated at the skeleton's origin.
namespace Spine
{
	public class Bone
	{
		internal float rotation;
		internal float scaleX = 1f;
		internal float worldX;
		internal float worldY;

		public float ScaleX
		{
			get { return scaleX; }
		}

		public float WorldX
		{
			get { return worldX; }
		}

		public float WorldY
		{
			get { return worldY; }
		}
	}
}
