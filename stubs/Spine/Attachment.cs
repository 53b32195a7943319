// Stand-in for the Spine runtime (spine-csharp 3.6): Attachment, the named image or mesh a slot shows.
namespace Spine
{
	public class Attachment
	{
		internal string name;

		public Attachment(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}
	}
}
