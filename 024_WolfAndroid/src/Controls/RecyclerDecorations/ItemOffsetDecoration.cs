/*
 * Gives every RecyclerView item the same spacing on each side: the horizontal value on the left
 * and right, and the vertical value on the top and bottom. The values are given either directly in
 * pixels or as dimension resources.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Wolf.Android.Controls.RecyclerDecorations
{
	public class ItemOffsetDecoration : RecyclerView.ItemDecoration
	{
		private int horizontalOffsetPixels;
		private int verticalOffsetPixels;

		public ItemOffsetDecoration(int horizontalOffsetPixels, int verticalOffsetPixels)
		{
			this.horizontalOffsetPixels = horizontalOffsetPixels;
			this.verticalOffsetPixels = verticalOffsetPixels;
		}

		/// <summary>
		/// Resolves both dimension resource ids to whole pixels; for example, an 8dp dimension on a
		/// 2x density screen gives 16.
		/// </summary>
		public ItemOffsetDecoration(Context context, int horizontalOffsetId, int verticalOffsetId)
		 : this(context.Resources.GetDimensionPixelSize(horizontalOffsetId), context.Resources.GetDimensionPixelSize(verticalOffsetId))
		{
		}

		public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
		{
			base.GetItemOffsets(outRect, view, parent, state);
			// Each of two adjacent items gets its own offset, so the gap between neighbours is
			// twice the value; a horizontal value of 16 leaves 32 pixels between side-by-side
			// items.
			outRect.Set(horizontalOffsetPixels, verticalOffsetPixels, horizontalOffsetPixels, verticalOffsetPixels);
		}
	}
}
