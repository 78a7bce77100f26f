/*
 * Moves the map of an ICenterMapView to a bound LatLng, one way from the view model to the view,
 * skipping values that carry no usable location.
 */
using System;
using fenreVio.Api.Google;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Wolf.Core.Interfaces;

namespace Wolf.Core.Bindings
{
    /// <summary>
    /// Target binding that centers the map of a <see cref="ICenterMapView"/> on a location.
    /// </summary>
    public class DrawMapCenterMapTargetBinding : MvxTargetBinding
    {
        protected ICenterMapView CenterMapView
        {
            get { return (ICenterMapView)Target; }
        }

        public DrawMapCenterMapTargetBinding(ICenterMapView target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement ICenterMapView");
            }
        }


        public override Type TargetType
        {
            get { return typeof(LatLng); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        public override void SetValue(object value)
        {
            // The as-cast turns any value that is not a LatLng into null instead of throwing.
            var center = value as LatLng;

            // Both null and a LatLng flagged IsUnknown are ignored, so the map stays where it was
            // rather than jumping to a placeholder position.
            if(center != null && !center.IsUnknown)
            {
                CenterMapView?.CenterMapAtLocation(center);
            }
        }
    }
}
