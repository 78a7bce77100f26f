/*
 * Supplies an Android animation curve that starts at 0, ends at 1 and swings in between. A
 * rectified cosine is scaled by an envelope that falls from 1 at x = 0 to 0 at x = 1, and the
 * result is subtracted from 1.
 */
using System;
using Android.Animation;
using Android.Runtime;
using Android.Views.Animations;
using Java.Lang;
using Math = System.Math;

namespace Wolf.Android.Interpolators
{
    public class CustomBounceInterpolator : Java.Lang.Object, IInterpolator, ITimeInterpolator
    {
        private readonly int bounces;
        private readonly double energy;

        public CustomBounceInterpolator() : this( 3 )
        {
        }

        public CustomBounceInterpolator( int bounces ) : this( bounces, 0.3f )
        {
        }

        public CustomBounceInterpolator( int bounces, double energyFactor )
        {
            this.bounces = bounces;
            // The default energyFactor of 0.3 gives an energy of 0.8. At x = 0.5 the envelope is
            // then 1 − (2·0.5·0.5·0.8 + 0.25) = 0.35.
            energy = energyFactor + 0.5;
        }

        public float GetInterpolation( float x )
        {
            return ( float ) 
                ( 1.0 + -Math.Abs( Math.Cos( ( x * 10f * bounces ) / Math.PI ) ) 
                * GetCurveAdjustment( x ) );
        }

        private double GetCurveAdjustment( double x )
        {
            double invX = 1.0 - x;
            double squaredX = x * x;
            double adjustment = ( 2.0 * invX * x * energy) + squaredX;
            adjustment = -adjustment + 1.0;
            return adjustment;
        }
    }
}
