/*
 * Builds and owns the set of metrics, metric groups, charts, sliders, flipper groups and page
 * types that an in-workout screen shows. The constructor creates the heart-rate metric, starts a
 * street-view service for map workouts and fills the warmup, workout and cooldown page lists.
 * Subclasses fill the other slots through the CreateMetric, CreateIntervalMetric,
 * CreateHudMetricGroup and CreateFlipperGroup helpers. These helpers build metrics by reflection
 * around the shared workout container. Dispose releases whatever the slots and lists hold and
 * skips the slots that are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Api.Gateway;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MathNet.Numerics;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Extensions;
using Shire.Core.Services.StreetView;
using Wolf.Core.Models;
using Wolf.Core.Services.WorkoutContainer.HeaderCharts;
using Wolf.Core.Services.WorkoutContainer.HudCharts;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Services.WorkoutContainer.Metrics.Interval;
using Wolf.Core.Services.WorkoutContainer.MetricGroups;
using Wolf.Core.Services.WorkoutContainer.Pages.Sliders;
using Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Core.Services.WorkoutContainer.Configurations
{
	public abstract class ConfigurationBase : IConsoleConfiguration
	{
		protected IWorkoutContainer workoutContainer;
		protected readonly IConnectivity connectivity;
		protected ILocalSettings localSettings;

		public IMetric MusicHeaderMetric1 { get; protected set; }
		public IMetric MusicHeaderMetric2 { get; protected set; }
		public IMetric MusicHeaderMetric3 { get; protected set; }

		public List<ChartGroupModel> ChartGroups { get; set; } = new List<ChartGroupModel>();

		public List<IMetric> ChartHeaderMetrics { get; protected set; }
		public IHeaderChart ChartHeaderChart { get; protected set; }

		public IMetricGroup HudMetricGroup1 { get; protected set; }
		public IMetricGroup HudMetricGroup2 { get; protected set; }
		public IMetricGroup HudMetricGroup3 { get; protected set; }
		public IMetricGroup HudMetricGroup4 { get; protected set; }
		public IMetricGroup HudMetricGroup5 { get; protected set; }
		public IMetricGroup HudMetricGroup6 { get; protected set; }
		public IMetricGroup HudMetricGroup7 { get; protected set; }

		public IMetric HudSideMetric1 { get; protected set; }
		public IMetric HudSideMetric2 { get; protected set; }
		public IMetric HudCornerMetric { get; protected set; }
		public IMetric HudWheelLargeMetric1 { get; protected set; }
		public IMetric HudWheelSmallMetric1 { get; protected set; }
		public IMetric HudWheelLargeMetric2 { get; protected set; }
		public IMetric HudWheelSmallMetric2 { get; protected set; }
		public IMetric HudWheelBottomMetric { get; protected set; }
		public IMetric HudWheelTotalProgress { get; protected set; }
		public IMetric HudWheelLapProgress { get; protected set; }
		public IMetric HeartRateMetric { get; protected set; }

		public IHudChart HudChart { get; protected set; }
		public IHudChart MainChart { get; protected set; }

		public IStreetViewService StreetView { get; protected set; }

		/// <summary>
		/// These hold view-model types, not instances, for each workout phase. SetPagesForState
		/// replaces their contents, and the list objects themselves are never reassigned.
		/// </summary>
		public List<Type> MainWarmupPages { get; } = new List<Type>();
		public List<Type> MainWorkoutPages { get; } = new List<Type>();
		public List<Type> MainCooldownPages { get; } = new List<Type>();

		public List<IUserPositionUpdate> UserUpdates { get; protected set; }
		public IWorkoutSlider LeftSlider { get; protected set; }
		public IWorkoutSlider RightSlider { get; protected set; }

		/// <summary>
		/// Flipper lists start empty and CreateAndAddToFlipperGroup only appends to them, so an
		/// unsupported metric is left out rather than stored as null.
		/// </summary>
		public List<IMetric> FlipperGroup1 { get; } = new List<IMetric>();
		public List<IMetric> FlipperGroup2 { get; } = new List<IMetric>();
		public List<IMetric> FlipperGroup3 { get; } = new List<IMetric>();
		public List<IMetric> FlipperGroup4 { get; } = new List<IMetric>();
		public List<IMetric> FlipperGroup5 { get; } = new List<IMetric>();

		public bool CanResumeWithButton { get; set; }

		/// <summary>
		/// CreateMetric searches this list and returns an entry whose runtime type equals the
		/// requested type instead of constructing a new metric.
		/// </summary>
		readonly List<IMetric> MetricCache = new List<IMetric>();
		/// <summary>
		/// CreateIntervalMetric searches this list and matches on the metric class, the interval
		/// type and a near-equal interval size.
		/// </summary>
		readonly List<IntervalMetricBase> IntervalCache = new List<IntervalMetricBase>();

		protected ConfigurationBase(IWorkoutContainer workoutContainer, IConnectivity connectivity, ILocalSettings localSettings)
		{
			this.workoutContainer = workoutContainer;
			this.connectivity = connectivity;
			this.localSettings = localSettings;

			HeartRateMetric = CreateMetric<Metrics.HeartRate.HeartRateMetric>();
            // This reads workoutContainer.Workout, so the container and its workout must be
            // non-null when a configuration is constructed.
            StartStreetViewService();
			// SetPagesForState is virtual, so an override runs before the derived constructor
			// body. It can rely only on the fields assigned just above.
			SetPagesForState();
		}

	    protected void StartStreetViewService()
	    {
            // Only map workouts get a StreetView. For other workouts it stays null, which Dispose
            // tolerates.
            if (workoutContainer.Workout.IsGoogleMap)
            {
                // Both services are resolved from the MvvmCross container at this point, so they
                // must already be registered before any configuration is built.
                var api = Mvx.Resolve<fenreVio.Api.IFenrevioApiService>();
                var gatewayService = Mvx.Resolve<IIFitGatewayApiService>();

                StreetView = new StreetViewService(api, gatewayService, workoutContainer.Console, workoutContainer.Workout.Id, localSettings.PixelScreenWidth, localSettings.PixelScreenHeight);
            }
        }

		/// <summary>
		/// Every metric, group, chart and slider assigned to this configuration is disposed here,
		/// so these objects must not be shared with anything that outlives it.
		/// </summary>
		public void Dispose()
		{
			LeftSlider?.Dispose();
			RightSlider?.Dispose();
			FlipperGroup1?.ForEach(x => x.Dispose());
			FlipperGroup2?.ForEach(x => x.Dispose());
			FlipperGroup3?.ForEach(x => x.Dispose());
			FlipperGroup4?.ForEach(x => x.Dispose());
			FlipperGroup5?.ForEach(x => x.Dispose());

			MusicHeaderMetric1?.Dispose();
			MusicHeaderMetric2?.Dispose();
			MusicHeaderMetric3?.Dispose();
			ChartHeaderMetrics.ForEach(x => x.Dispose());
			ChartHeaderChart?.Dispose();
			HudMetricGroup1?.Dispose();
			HudMetricGroup2?.Dispose();
			HudMetricGroup3?.Dispose();
			HudMetricGroup4?.Dispose();
			HudMetricGroup5?.Dispose();
			HudMetricGroup6?.Dispose();
			HudMetricGroup7?.Dispose();
			HudSideMetric1?.Dispose();
			HudSideMetric2?.Dispose();
			HudCornerMetric?.Dispose();
			HudWheelLargeMetric1?.Dispose();
			HudWheelSmallMetric1?.Dispose();
			HudWheelLargeMetric2?.Dispose();
			HudWheelSmallMetric2?.Dispose();
			HudWheelBottomMetric?.Dispose();
			HudWheelTotalProgress?.Dispose();
			HudWheelLapProgress?.Dispose();
			HudChart?.Dispose();
			MainChart?.Dispose();
			HeartRateMetric?.Dispose();
			StreetView?.Dispose();

			// A null list also skips the loop, because null?.Count > 0 evaluates to false.
			if (UserUpdates?.Count > 0)
			{
				foreach (var update in UserUpdates)
				{
					update.Dispose();
				}
			}
		}

		protected void CreateAndAddToFlipperGroup(Type metricType, List<IMetric> target)
		{
			// The metric is built before the support check, so it is created even when it is then
			// rejected.
			var metric = CreateMetric(metricType);

			// A null container makes the left side null, and null != true is true, so the metric
			// is logged and skipped rather than added.
			if (workoutContainer?.Supports(metric) != true)
			{
				Log.Trace("Workout", $"Not adding metric {metric} to flippers (unsupported by workout or console).");
			}
			else
			{
				target.Add(metric);
			}
		}

		protected void CreateAndAddToFlipperGroup<TMetric>(List<IMetric> target) where TMetric : IMetric
		{
			CreateAndAddToFlipperGroup(typeof(TMetric), target);
		}

		/// <summary>
		/// The generic arguments are added in order, and any rejected one is simply omitted. For
		/// example, with &lt;A, B, C&gt; and B unsupported, the list gains A then C. Existing
		/// entries are kept, not cleared.
		/// </summary>
		protected void CreateFlipperGroup<TMetric1>(List<IMetric> target) where TMetric1 : IMetric
		{
			CreateAndAddToFlipperGroup<TMetric1>(target);
		}

		protected void CreateFlipperGroup<TMetric1, TMetric2>(List<IMetric> target) where TMetric1 : IMetric where TMetric2 : IMetric
		{
			CreateAndAddToFlipperGroup<TMetric1>(target);
			CreateAndAddToFlipperGroup<TMetric2>(target);
		}

		protected void CreateFlipperGroup<TMetric1, TMetric2, TMetric3>(List<IMetric> target) where TMetric1 : IMetric where TMetric2 : IMetric where TMetric3 : IMetric
		{
			CreateAndAddToFlipperGroup<TMetric1>(target);
			CreateAndAddToFlipperGroup<TMetric2>(target);
			CreateAndAddToFlipperGroup<TMetric3>(target);
		}

		protected void CreateFlipperGroup<TMetric1, TMetric2, TMetric3, TMetric4>(List<IMetric> target) where TMetric1 : IMetric where TMetric2 : IMetric where TMetric3 : IMetric where TMetric4 : IMetric
		{
			CreateAndAddToFlipperGroup<TMetric1>(target);
			CreateAndAddToFlipperGroup<TMetric2>(target);
			CreateAndAddToFlipperGroup<TMetric3>(target);
			CreateAndAddToFlipperGroup<TMetric4>(target);
		}

		protected void CreateFlipperGroup<TMetric1, TMetric2, TMetric3, TMetric4, TMetric5>(List<IMetric> target) where TMetric1 : IMetric where TMetric2 : IMetric where TMetric3 : IMetric where TMetric4 : IMetric where TMetric5 : IMetric
		{
			CreateAndAddToFlipperGroup<TMetric1>(target);
			CreateAndAddToFlipperGroup<TMetric2>(target);
			CreateAndAddToFlipperGroup<TMetric3>(target);
			CreateAndAddToFlipperGroup<TMetric4>(target);
			CreateAndAddToFlipperGroup<TMetric5>(target);
		}

		protected void DisposeFlipperGroup(List<IMetric> target)
		{
			// The metrics stay in the list after disposal, so the caller must clear or refill it
			// before reuse.
			foreach (var metric in target)
			{
				metric.Dispose();
			}
		}

		protected IMetric CreateMetric<TMetric>() where TMetric : IMetric
		{
			return CreateMetric(typeof(TMetric));
		}

		protected IMetric CreateMetric(Type metricType)
		{
			// A null type yields a null metric, which CreateHudMetricGroup passes straight into
			// the group slot.
			if (metricType == null)
			{
				return null;
			}

			// The match compares exact runtime types, so a cached subclass instance does not
			// satisfy a request for its base type.
			var exact = MetricCache.FirstOrDefault(x => x.GetType().Equals(metricType));
			if (exact != null)
			{
				return exact;
			}

			if (!typeof(IMetric).IsAssignableFrom(metricType))
			{
				throw new ArgumentException($"Provided Type {metricType} does not inherit from IMetric.", nameof(metricType));
			}

			// Activator needs a public constructor taking the workout container, and throws
			// MissingMethodException if there is none. The check above guarantees the cast to
			// IMetric succeeds.
			return Activator.CreateInstance(metricType, workoutContainer) as IMetric;
		}

		protected IMetric CreateIntervalMetric<TMetric>(double intervalSize, IntervalMetricBase.IntervalType type) where TMetric : IntervalMetricBase
		{
			// Sizes are compared with MathNet's AlmostEqual to two decimal places, so a size that
			// differs only by floating-point noise still reuses the cached metric.
			var inCache = IntervalCache.FirstOrDefault(x => x is TMetric && x.IntervalTypeTarget == type && x.IntervalSize.AlmostEqual(intervalSize, 2));
			if (inCache != null)
			{
				return inCache;
			}

			// TMetric needs a public constructor taking (workout container, double, IntervalType),
			// in that order.
			return (TMetric)Activator.CreateInstance(typeof(TMetric), workoutContainer, intervalSize, type);
		}

		protected IMetricGroup CreateHudMetricGroup<TMetric1, TMetric2, TMetric3>(IconType icon, string label) where TMetric1 : IMetric where TMetric2 : IMetric where TMetric3 : IMetric
		{
			return CreateHudMetricGroup(icon, label, typeof(TMetric1), typeof(TMetric2), typeof(TMetric3));
		}

		protected IMetricGroup CreateHudMetricGroup(IconType icon, string label, Type metricType1, Type metricType2, Type metricType3)
		{
			// The three types map in order to the group's three slots.
			var mg1 = CreateMetric(metricType1);
			var mg2 = CreateMetric(metricType2);
			var mg3 = CreateMetric(metricType3);

			return new MetricGroup(icon, label, mg1, mg2, mg3);
		}

		protected virtual void SetPagesForState()
		{
			// Clearing first means a repeated call rebuilds the lists rather than appending
			// duplicates.
			MainWarmupPages.Clear();
			MainWorkoutPages.Clear();
			MainCooldownPages.Clear();

			MainWarmupPages.Add(typeof(InWorkoutWarmCoolViewModel));

			// The map page is added only when the device is connected at the moment this runs.
			if (workoutContainer.Workout.IsGoogleMap && connectivity.IsConnected)
			{
				MainWorkoutPages.Add(typeof(InWorkoutMapViewModel));
			}

			if (workoutContainer.Workout.IsVideoWorkout())
			{
				MainWorkoutPages.Add(typeof(Hollywood.InWorkoutStreamingVideoViewModel));
			}

			// The track page is the fallback. For example, a map workout that is offline and is
			// not a video workout ends up with only InWorkoutTrackViewModel.
			if (MainWorkoutPages.Count == 0)
			{
				MainWorkoutPages.Add(typeof(InWorkoutTrackViewModel));
			}

			MainCooldownPages.Add(typeof (InWorkoutWarmCoolViewModel));
		}
	}
}
