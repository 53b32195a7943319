// A cell of a grid board, by column x and row y.
namespace Evsalor.Command
{
	public struct GridPoint
	{
		public int x;
		public int y;

		public GridPoint(int newX, int newY)
		{
			x = newX;
			y = newY;
		}
	}
}
