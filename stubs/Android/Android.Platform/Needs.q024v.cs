// Stands in for Mono.Android (Android's framework API): the members 024's views call that the other files lack.

namespace Android
{
	public sealed partial class Resource
	{
		/// <summary>The framework's attributes (android.R.attr) the views name: the drawable states.</summary>
		public sealed partial class Attribute
		{
			public const int StateChecked = 16842912;
			public const int StatePressed = 16842919;
			public const int StateSelected = 16842913;
		}
	}
}
