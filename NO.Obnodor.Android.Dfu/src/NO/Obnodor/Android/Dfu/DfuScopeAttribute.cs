/*
 * Maps a Java annotation type onto a C# attribute class with no members.
 */
namespace NO.Obnodor.Android.Dfu
{
	[global::Android.Runtime.AnnotationAttribute("no.obnodor.android.dfu.DfuScope")]
	public class DfuScopeAttribute : global::System.Attribute
	{
		public DfuScopeAttribute()
		{
		}
	}
}
