// Stand-in for the Mono.Android members that 024's in-workout views call and the rest of stubs/Android does
// not hold yet. What the rest of stubs/Android comes to hold leaves this file.
namespace Android.Graphics
{
	public partial class Canvas
	{
		/// <summary>Draws a rounded rectangle given by its edges (no renderer here: nothing is drawn).</summary>
		public virtual void DrawRoundRect (float left, float top, float right, float bottom, float rx, float ry, Paint paint) { }
	}
}
