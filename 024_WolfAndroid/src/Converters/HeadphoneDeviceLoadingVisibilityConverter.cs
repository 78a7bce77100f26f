using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;

namespace Wolf.Android.Converters.InWorkout
{
    /// <summary>
    /// The number of devices found to a visibility: the loading views (made with true) show while none is found,
    /// the list (made with false) once some are.
    /// </summary>
    public class HeadphoneDeviceLoadingVisibilityConverter : MvxValueConverter<int, ViewStates>
    {
        private readonly bool visibleWhileLoading;

        public HeadphoneDeviceLoadingVisibilityConverter(bool visibleWhileLoading)
        {
            this.visibleWhileLoading = visibleWhileLoading;
        }

        protected override ViewStates Convert(int value, Type targetType, object parameter, CultureInfo culture)
            => (value == 0) == visibleWhileLoading ? ViewStates.Visible : ViewStates.Gone;
    }
}
