// Stand-in for the Spine runtime (spine-csharp 3.6): Skin, a named set of attachments.
namespace Spine
{
	public class Skin
	{
		internal string name;

		public Skin(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}
}
