/*
 * Contract for a disposable in-workout header page that reports its type, handles touches in the
 * header and exposes settable visibility and enabled flags.
 */
using System;

using Android.Views;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout.HUD
{
	public interface IHudView : IDisposable
	{
		InWorkoutHeaderHudType PageType { get; }

		bool HandleTouchedInHeader(MotionEvent start, MotionEvent end);

		bool HudVisible { get; set; }

		bool IsEnabled { get; set; }
	}
}
