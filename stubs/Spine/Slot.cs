// Stand-in for the Spine runtime (spine-csharp 3.6): Slot, a draw-order place holding a tint and an attachment.
namespace Spine
{
	public class Slot
	{
		internal float r = 1f;
		internal float g = 1f;
		internal float b = 1f;
		internal float a = 1f;
		internal Attachment attachment;
	}
}
