using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using Shire.Android.ShireMvx;
using Xunit;

namespace Shire.Android.Tests
{
	public class ViewLookupTests
	{
		public class FeedViewModel : MvxViewModel { }
		public class CalendarViewModel : FeedViewModel { }
		public class FeedView : MvxFragmentActivity { public new FeedViewModel ViewModel { get; set; } }

		[Fact]
		public void A_view_model_with_no_view_of_its_own_is_shown_by_the_activity_of_the_one_it_extends()
		{
			var assembly = typeof(ViewLookupTests).Assembly;
			var lookup = new ViewTypeLookup(assembly, assembly);
			Assert.Equal(typeof(FeedView), lookup.GetActivityType(typeof(CalendarViewModel)));
		}
	}
}
