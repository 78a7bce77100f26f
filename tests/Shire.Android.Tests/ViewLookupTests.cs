/*
 * Checks that ViewTypeLookup picks a view model's activity by form factor, where the Platform
 * attribute marks each view as phone, tablet or universal and names its view model.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using Shire.Android.ShireMvx;
using Shire.Core.ShireMvx;
using Xunit;

namespace Shire.Android.Tests
{
	public class ViewLookupTests
	{
		public class WorkoutViewModel : MvxViewModel { }
		public class LibraryViewModel : MvxViewModel { }
		/// <summary>
		/// The workout view model has one view per form factor, so the theory's isTablet decides
		/// between these two.
		/// </summary>
		[Platform(PlatformAttribute.FormFactorType.Phone, typeof(WorkoutViewModel))] public class PhoneWorkoutView : MvxFragmentActivity { }
		[Platform(PlatformAttribute.FormFactorType.Tablet, typeof(WorkoutViewModel))] public class WorkoutView : MvxFragmentActivity { }
		[Platform(PlatformAttribute.FormFactorType.Universal, typeof(LibraryViewModel))] public class LibraryView : MvxFragmentActivity { }

		[Theory]
		[InlineData(true, typeof(WorkoutView))]
		[InlineData(false, typeof(PhoneWorkoutView))]
		public void A_tablet_takes_the_tablet_view_a_phone_the_phone_one_and_both_the_universal_one(bool isTablet, System.Type workoutView)
		{
			var assembly = typeof(ViewLookupTests).Assembly;
			var lookup = new ViewTypeLookup(assembly, assembly, isTablet);
			Assert.Equal(workoutView, lookup.GetActivityType(typeof(WorkoutViewModel)));
			// LibraryView is universal, so both runs of the theory expect it.
			Assert.Equal(typeof(LibraryView), lookup.GetActivityType(typeof(LibraryViewModel)));
		}
	}
}
