/*
 * Holds four read-only edge paddings for the map, 10 each by default, or one value for every side,
 * or each side given separately.
 */
namespace Shire.Core.Maps
{
	public class MapPadding
	{
		public int Top { get; } = 10;
		public int Right { get; } = 10;
		public int Bottom { get; } = 10;
		public int Left { get; } = 10;

		public MapPadding()
		{
		}

		public MapPadding(int padding)
		{
			this.Top = padding;
			this.Right = padding;
			this.Bottom = padding;
			this.Left = padding;
		}

		public MapPadding(int top, int right, int bottom, int left)
		{
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
			this.Left = left;
		}
	}
}
