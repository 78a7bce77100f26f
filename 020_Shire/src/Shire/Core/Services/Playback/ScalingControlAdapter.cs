/*
 * Drives workout equipment controls at a chosen difficulty level. It picks each control's value
 * from per-level tracks and sends those values to the console. The constructor finds the control
 * types the console can set and builds one ControlsTracking per type and level, keyed by type name
 * plus level. It then gives every settable type a ScaleControlInfo at a shared starting level and
 * picks a dominant type that defines the highest useful level. A level change is stored either
 * directly or as a pending value, and UpdatePendingScaleControls applies a pending value when the
 * tracked control changes or when forced; UpdateControls then takes the nearest control per type,
 * runs the decorators and sends one combined BasicEquipmentValues. On belt machines a speed
 * governor compares speeds with the user's stored maximum, posts coaching prompts, and raises that
 * maximum when the user acts on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.Workout;
using ControlType = fenreVio.Api.DataObjects.Workout.Control.ControlType;
using fenreVio.Collections;
using fenreVio.Logger;
using MoreLinq;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using UnitConversion;
using Pelrenia.Core.Util;
using Pelrenia.Core;
using Pelrenia.FitPro1.DataObjects;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback
{
	public class ScalingControlAdapter : VideoWorkoutControlAdapter, IScalingControlAdapter
	{
		/// <summary>
		/// Types that the console can set and that also appear in the workout. Only these get scale
		/// info and are sent by UpdateControls. They are added in the order Mps, Gear, Resistance
		/// or RelativeResistance, Incline.
		/// </summary>
		protected readonly List<ControlType> canSetControlTypes = new List<ControlType>();

		/// <summary>
		/// Current and pending level for each settable type. After construction its keys are
		/// exactly the entries of canSetControlTypes.
		/// </summary>
		protected readonly Dictionary<ControlType,
			ScaleControlInfo> scaleControlsInfo = new Dictionary<ControlType,
			ScaleControlInfo>();
		/// <summary>
		/// Emits a control type whenever this class changes that type's level or pending level,
		/// except in the non-pending branch of SetWorkoutScale.
		/// </summary>
		private readonly Subject<ControlType> _scaleChangedForControlType = new Subject<ControlType>();
		/// <summary>
		/// Emits the user's maximum speed in m/s each time RecalculateGovernorMaxAllowedScale loads
		/// it.
		/// </summary>
		private readonly Subject<double> _userMaxMpsChanged = new Subject<double>();
		/// <summary>
		/// Carries per-type multi-line text of level values, pushed only while EnableScalingDebug
		/// is true.
		/// </summary>
		private readonly Subject<(MetricChange.MetricType type, string description)> _debugScaleLevels = new Subject<(MetricChange.MetricType type, string description)>();

		/// <summary>
		/// UpdateControls positions below this value skip scaling and go through the base adapter's
		/// update instead.
		/// </summary>
		private const double DelayBeforeApplyingStartingLevel = 5.0;
		
		private readonly IFenrevioApiService fenrevioApi;
		private readonly IInAppNotificationService inAppNotificationService;

		private readonly FenreVioProConsole console;
		private readonly List<IControlDecorator> decorators;
		private readonly bool isMetric;
		private readonly bool hasScaledControls;

		private readonly SemaphoreSlim debugDumpGate = new SemaphoreSlim(1);
		/// <summary>
		/// Keyed by KeyForControlTracking, e.g. speed at level 3 is "Mps3". For unscaled workouts
		/// every type is stored only under level 0.
		/// </summary>
		private readonly Dictionary<string, ControlsTracking> controlsTracking = new Dictionary<string, ControlsTracking>();
		/// <summary>
		/// Static, so it is shared by every instance. It serializes the read, compare and save of
		/// the user maximum in UpdateMaxSpeed.
		/// </summary>
		private static readonly SemaphoreSlim userMaxMpsLock = new SemaphoreSlim(1,1);
		private int minScaleLevel;
		private int maxScaleLevel;
		private bool videoIsLoading;
		/// <summary>
		/// double.MaxValue means no maximum has been loaded yet, and both governor checks return
		/// false while it stays at that value.
		/// </summary>
		protected double userMaxMps = double.MaxValue;
		private IDisposable isLoadingSub;
		private IDisposable speedSub;
		private IDisposable inAppNotificationsSub;
		/// <summary>
		/// Speed the user pushed past the cap. It becomes the new maximum if the
		/// MaxSpeedUserOverride prompt is acted on.
		/// </summary>
		private double savedMpsUserMaxSpeedTo;
		/// <summary>
		/// Speed one level above the highest allowed level. It becomes the new maximum, and the
		/// console speed, if the SpeedGovernorLimitsReached prompt is acted on.
		/// </summary>
		private double savedMpsSpeedGovernorNextLevel;
		private const int BaseScaleLevel = 0;
		/// <summary>
		/// Type whose per-level values decide MaxScaleLevelAllowed.
		/// </summary>
		private ControlType dominantControlToScale;
		/// <summary>
		/// Last console speed in m/s. IsBeyondMaxGovernorSpeed uses it to tell a new over-cap speed
		/// from a repeated report of the same one.
		/// </summary>
		protected double previousMps;
		private bool canSetMaxSpeedGovernor;
		private bool enableMaxSpeedGovernor;

		private SpeedUnit CurrentSpeedUnit => isMetric ? SpeedUnit.Kph : SpeedUnit.Mph;

		public IObservable<ControlType> ScaleChangedForControlType => _scaleChangedForControlType;
		public IObservable<double> UserMaxMpsChanged => _userMaxMpsChanged;
		public IObservable<(MetricChange.MetricType type, string description)> DebugScaleLevels => _debugScaleLevels;

		public bool EnableScalingDebug { get; set; }

		/// <summary>
		/// Lowest level whose dominant-control value at the current position matches the top
		/// level's value; levels above it add nothing.
		/// </summary>
		public int MaxScaleLevelAllowed => CurrentMaxDominantScaleLevel();

		public bool EnableMaxSpeedGovernor
		{
			get => enableMaxSpeedGovernor;
			// Ignored when the value is unchanged or when the console cannot set speed. Otherwise
			// it re-caps every track with the new setting.
			set
			{
				if (value == enableMaxSpeedGovernor || canSetMaxSpeedGovernor == false)
				{
					return;
				}
				enableMaxSpeedGovernor = value;
				EnableMaxSpeedGovernorSettings(enableMaxSpeedGovernor);
			}
		}

		/// <summary>
		/// The order of the initialize calls matters: InitializeCanSet fills canSetControlTypes,
		/// which the three calls after it all read.
		/// </summary>
		public ScalingControlAdapter(List<Control> controls, FenreVioProConsole console, List<IControlDecorator> decorators, bool useStartingLevel, bool isMetric, IObservable<bool> whenIsLoadingChanged = null, ScaledWorkoutDetails scaledWorkoutDetails = null) : base(controls, console, decorators, whenIsLoadingChanged)
		{
			this.console = console;
			this.decorators = decorators;
			this.isMetric = isMetric;

			// Either service stays null when it is not registered. Notification posts then use
			// null-conditional calls, and RecalculateGovernorMaxAllowedScale returns early.
			Mvx.TryResolve(out inAppNotificationService);
			Mvx.TryResolve(out fenrevioApi);

			// The governor starts enabled only on consoles that can set speed; on other consoles
			// the setter never changes it.
			canSetMaxSpeedGovernor = console.ConsoleInfo.CanSetKph;
			if (canSetMaxSpeedGovernor)
			{
				enableMaxSpeedGovernor = true;
			}

			// Without scaled details, minScaleLevel and maxScaleLevel stay 0, so every lookup uses
			// level 0.
			hasScaledControls = scaledWorkoutDetails != null;

			InitializeCanSet(controls);
			InitializeControlsTracking(controls, scaledWorkoutDetails);
			InitializeScaleControlInfo(scaledWorkoutDetails, useStartingLevel);
			InitializeDominantControlToScale();

			isLoadingSub?.Dispose();
			// While loading is true, UpdateControls past the starting delay sends nothing.
			isLoadingSub = whenIsLoadingChanged?.SubscribeWithErrorLogging(loading => { videoIsLoading = loading; });

			speedSub?.Dispose();
			// Speed reports are watched only on belt-based machines. The metric arrives in kph and
			// SpeedChanged converts it.
			if (console != null && console.ConsoleInfo.MachineType.IsBeltBasedMachine())
			{
				speedSub = console?.WhenMetricChanged?.Where(x => x.Metric == MetricChange.MetricType.Kph).Subscribe(SpeedChanged);
			}

			if (inAppNotificationService != null)
			{
				inAppNotificationsSub = inAppNotificationService.NotificationChanges.SubscribeAsyncWithErrorLogging(InAppNotification);
			}

			Log.Info("ScalingControl",
				$@"Constructor: useStartingLevel={useStartingLevel} StartingLevel={scaledWorkoutDetails?.StartingLevel} CurrentSpeedUnit={
						CurrentSpeedUnit
					} HasScaledControls={hasScaledControls}");
			DebugDump("Constructor");
			SetupTargetSubscriber(TargetType.Seconds);
		}

		#region InitializeScaleControlInfo
		/// <summary>
		/// Resistance is considered only when the console cannot set gear. Absolute Resistance wins
		/// over RelativeResistance when the workout has both.
		/// </summary>
		private void InitializeCanSet(List<Control> controls)
		{
			Log.Info("ScalingControl",
				$@"CanSet: Kph={console.ConsoleInfo.CanSetKph} Gear={console.ConsoleInfo.CanSetGear} Resistance={console.ConsoleInfo.CanSetResistance} Incline={console.ConsoleInfo.CanSetIncline}");

			if (console.ConsoleInfo.CanSetKph)
			{
				if (controls.Any(x => x.Type == ControlType.Mps))
				{
					canSetControlTypes.Add(ControlType.Mps);
				}
			}

			if (console.ConsoleInfo.CanSetGear)
			{
				if (controls.Any(x => x.Type == ControlType.Gear))
				{
					canSetControlTypes.Add(ControlType.Gear);
				}
			}

			if (console.ConsoleInfo.CanSetResistance && !console.ConsoleInfo.CanSetGear)
			{
				if (controls.Any(x => x.Type == ControlType.Resistance))
				{
					canSetControlTypes.Add(ControlType.Resistance);
				}
				else if (controls.Any(x => x.Type == ControlType.RelativeResistance))
				{
					canSetControlTypes.Add(ControlType.RelativeResistance);
				}
			}

			if (console.ConsoleInfo.CanSetIncline)
			{
				if (controls.Any(x => x.Type == ControlType.Incline))
				{
					canSetControlTypes.Add(ControlType.Incline);
				}
			}
		}

		/// <summary>
		/// For scaled workouts this builds one track per settable type for each level in min..max,
		/// read from ScaledControls[level]. For unscaled workouts it builds one track per type
		/// present, settable or not, at level 0. Each track is sorted by At, and for a repeated At
		/// it keeps the first control.
		/// </summary>
		private void InitializeControlsTracking(List<Control> allWorkoutControls, ScaledWorkoutDetails scaledWorkoutDetails)
		{
			if (hasScaledControls)
			{
				minScaleLevel = scaledWorkoutDetails.MinScaleLevel;
				maxScaleLevel = scaledWorkoutDetails.MaxScaleLevel;

				//For each scale level each will have the same types, but some scaled worksouts aren't
				// the same for each section.  We just have to find each type from the first section or 0
				foreach (var type in scaledWorkoutDetails.ScaledControls[0].DistinctBy(arg => arg.Type).Select(x => x.Type).ToList())
				{
					// True when the type is one of the settable types.
					if (canSetControlTypes.All(x => x != type) == false)
					{
						Log.Info("ScalingControl", $@"InitializeControlsTracking: {type}");
						for (int scaleLevel = minScaleLevel; scaleLevel <= maxScaleLevel; scaleLevel++)
						{
							var trackingKey = KeyForControlTracking(type, scaleLevel);
							var controlsWithoutDuplicates = scaledWorkoutDetails.ScaledControls[scaleLevel].Where(x => x.Type == type).OrderBy(x => x.At).DistinctBy(x => x.At).ToList();
							controlsTracking.Add(trackingKey, new ControlsTracking(controlsWithoutDuplicates));
						}
					}
				}

				// Runs in the background, so the user cap is applied to the tracks some time after
				// the constructor returns. Lookups made before then see uncapped values.
				Task.Run(async () =>
				{
					await RecalculateGovernorMaxAllowedScale();
					DebugDump("InitializeControlsTracking");
				});
			}
			else
			{
				foreach (var type in allWorkoutControls.DistinctBy(arg => arg.Type).Select(x => x.Type).ToList())
				{
					var trackingKey = KeyForControlTracking(type, 0);
					var controlsWithoutDuplicates = allWorkoutControls.Where(x => x.Type == type).OrderBy(x => x.At).DistinctBy(x => x.At).ToList();
					controlsTracking.Add(trackingKey, new ControlsTracking(controlsWithoutDuplicates));
				}
			}
		}

		/// <summary>
		/// Priority is Mps, then Gear, Resistance, Incline. Otherwise it takes the first settable
		/// type, such as RelativeResistance, or the enum's default value when none is settable.
		/// </summary>
		private void InitializeDominantControlToScale()
		{
			if (canSetControlTypes.Contains(ControlType.Mps))
			{
				dominantControlToScale = ControlType.Mps;
			}
			else if (canSetControlTypes.Contains(ControlType.Gear))
			{
				dominantControlToScale = ControlType.Gear;
			}
			else if (canSetControlTypes.Contains(ControlType.Resistance))
			{
				dominantControlToScale = ControlType.Resistance;
			}
			else if (canSetControlTypes.Contains(ControlType.Incline))
			{
				dominantControlToScale = ControlType.Incline;
			}
			else
			{
				dominantControlToScale = canSetControlTypes.FirstOrDefault();
			}
		}

		/// <summary>
		/// Needs a signed-in user and refetches them with force. It stores MaxTreadmillMPS, caps
		/// every level track with it through CapControlsTracking, and then publishes the value.
		/// </summary>
		private async Task RecalculateGovernorMaxAllowedScale()
		{
			if (fenrevioApi == null || fenrevioApi.CurrentlyAuthenticatedUser == null)
			{
				return;
			}

			var user = await User.GetMe(fenrevioApi, force: true).ConfigureAwait(false);
			var scalingSettings = await user.GetWorkoutScalingSettings(fenrevioApi).ConfigureAwait(false);
			if (scalingSettings == null)
			{
				return;
			}

			userMaxMps = scalingSettings.MaxTreadmillMPS;
			Log.Info("ScalingControl", $"RecalculateGovernorMaxAllowedScale: userMaxMps=" + DebugMpsToCurrent(userMaxMps));

			var capControlsTracking = new CapControlsTracking(controlsTracking, canSetControlTypes, userMaxMps, minScaleLevel, maxScaleLevel);
			capControlsTracking.Run();

			_userMaxMpsChanged.OnNext(userMaxMps);
		}

		/// <summary>
		/// Re-caps every track with the user maximum when enabled, or with 100.0 when disabled.
		/// </summary>
		private void EnableMaxSpeedGovernorSettings(bool enable)
		{
			Log.Info("ScalingControl", $"{nameof(EnableMaxSpeedGovernorSettings)}: enable={enable} userMaxMps={DebugMpsToCurrent(userMaxMps)}");

			// Set scaling value to the correct one
			var max = enable ? userMaxMps : 100.0;
			var capControlsTracking = new CapControlsTracking(controlsTracking, canSetControlTypes, max, minScaleLevel, maxScaleLevel);
			capControlsTracking.Run();
		}

		private void SpeedChanged(MetricChange obj)
		{
			var mps = UnitUtil.EnsureMps(SpeedUnit.Kph, obj.Current);

			// Saves the requested speed and posts a prompt showing the current cap in display
			// units with one decimal.
			if (IsBeyondMaxGovernorSpeed(obj.Current))
			{
				savedMpsUserMaxSpeedTo = mps;
				
				Log.Info("ScalingControl",
					$"SpeedChanged: User exceeding max speed. userMaxMps={DebugMpsToCurrent(userMaxMps)}, user requested={DebugMpsToCurrent(mps)}");

				var maxSpeedString = isMetric
					? $"{UnitUtil.EnsureKph(SpeedUnit.Mps, userMaxMps, 1)} KPH"
					: $"{UnitUtil.EnsureMph(SpeedUnit.Mps, userMaxMps, 1)} MPH";
				
				inAppNotificationService?.Post(
					new CoachingMessageNotificationData(
						HowlSmartAdjustType.MaxSpeedUserOverride,
						new Dictionary<string, string>
						{
							{ "maxspeed", maxSpeedString }
						}));
			}

			// Updated on every report, over the cap or not, so the next report is compared with
			// the latest speed.
			previousMps = mps;
		}

		/// <summary>
		/// True only when the governor is on, a maximum is known, the current speed control is not
		/// overridden by the user, and the console speed exceeds the maximum and differs from the
		/// previous speed, each rounded to 2 decimals of m/s. Example: maximum 3.00, previous 3.00,
		/// console 11.5 kph → 3.19 &gt; 3.00 and not equal to 3.00 → true.
		/// </summary>
		protected bool IsBeyondMaxGovernorSpeed(double kph)
		{
			if (userMaxMps >= double.MaxValue || enableMaxSpeedGovernor == false)
			{
				return false;
			}

			// Looks up the speed track at the current (not pending) level.
			var control = controlsTracking[KeyForControlTracking(ControlType.Mps)].FindControlNearestToTime(latestTargetValue); // Find the original control with it's scale adjusted value
			// The decorators decide OverriddenByUser before it is read.
			ApplyDecorators(control); // Add cap/governor decorator
			if (control.OverriddenByUser) // Existing change is not our own
			{
				return false;
			}

			// All three values go through the same 2-decimal m/s rounding, so they compare at one
			// precision.
			var speedNormalizedKph = UnitUtil.EnsureMps(SpeedUnit.Kph, kph, 2);
			var maxMpsNormalized = UnitUtil.EnsureMps(SpeedUnit.Mps, userMaxMps, 2);
			var existingSpeed = UnitUtil.EnsureMps(SpeedUnit.Mps, previousMps, 2);
			return speedNormalizedKph > maxMpsNormalized && MathNet.Numerics.Precision.AlmostEqual(existingSpeed, speedNormalizedKph) == false;
		}

		/// <summary>
		/// Every settable type starts at the same level: StartingLevel when the workout is scaled
		/// and a starting level is requested, otherwise 0. Saving makes this the restore point.
		/// </summary>
		private void InitializeScaleControlInfo(ScaledWorkoutDetails scaledWorkoutDetails, bool useStartingLevel)
		{
			var startingScale = BaseScaleLevel;
			if (hasScaledControls && useStartingLevel)
			{
				startingScale = scaledWorkoutDetails.StartingLevel;
			}

			foreach (var control in canSetControlTypes)
			{
				scaleControlsInfo.Add(control,
					new ScaleControlInfo
					{
						ControlType = control,
						Scale = startingScale,
						Pending = new PendingScaleValue()
					});
			}

			SaveWorkoutScales();
		}
		#endregion

		/// <summary>
		/// Throws for a type with no scale info. With pending it only records the level and
		/// notifies, and the level waits for UpdatePendingScaleControls. Without pending it
		/// switches the type's track at once, with no notification and no resend.
		/// </summary>
		public void SetWorkoutScale(ControlType controlType, int scale, bool pending)
		{
			if (!scaleControlsInfo.ContainsKey(controlType))
			{
				throw new Exception($"Control Adapter does not have controlType: {controlType}");
			}

			Log.Info("ScalingControl", $@"{nameof(SetWorkoutScale)} Setting new scale level:  controlType={controlType} scale={scale} pending={pending}");

			// Actual scaling happens in UpdateControls(TimeSpan at, IEnumerable<ControlType> excludeTypes)
			if (pending)
			{
				scaleControlsInfo[controlType].Pending.Scale = scale;
				_scaleChangedForControlType.OnNext(controlType);
			}
			else
			{
				scaleControlsInfo[controlType].Scale = scale;
			}
		}

		/// <summary>
		/// Apply new Workout level to all possible scalable equipment for workout, and updates current control values.
		/// </summary>
		/// <param name="scale"></param>
		public void SetWorkoutScale(int scale)
		{
			// Sets the current and the pending level together, so ScaleForControlType reports the
			// new level either way. ResetToLatest then clears user overrides and resends every
			// control.
			Log.Info("ScalingControl", $@"{nameof(SetWorkoutScale)} Setting new scale level for ALL: scale={scale}");

			foreach (var controlType in scaleControlsInfo.Keys)
			{
				scaleControlsInfo[controlType].Scale = scale;
				scaleControlsInfo[controlType].Pending.Scale = scale;

				_scaleChangedForControlType.OnNext(controlType);
			}

			ResetToLatest();
		}

		/// <summary>
		/// Stores each type's current level as the point RestoreWorkoutScales returns to.
		/// </summary>
		public void SaveWorkoutScales()
		{
			foreach (var controlInfo in scaleControlsInfo.Values)
			{
				controlInfo.Save();
			}
		}

		/// <summary>
		/// Restores each saved level, notifies per type, then resends every control.
		/// </summary>
		public void RestoreWorkoutScales()
		{
			foreach (var controlInfo in scaleControlsInfo.Values)
			{
				controlInfo.Restore();
				_scaleChangedForControlType.OnNext(controlInfo.ControlType);
			}

			ResetToLatest();
		}

		/// <summary>
		/// A waiting pending level is reported in place of the current one.
		/// </summary>
		public int ScaleForControlType(ControlType controlType)
		{
			if (scaleControlsInfo.ContainsKey(controlType) == false)
			{
				throw new Exception($"Control Adapter does not have controlType: {controlType}");
			}

			if (scaleControlsInfo.TryGetValue(controlType, out var scaleInfo) == false)
			{
				return 0;
			}

			if (scaleInfo.Pending.HasPending == false)
			{
				return scaleInfo.Scale;
			}

			return scaleInfo.Pending.Scale;
		}

		/// <summary>
		/// Keys are only the levels that have a track for the type. Each value is the control
		/// nearest latestTargetValue. For unscaled workouts only level 0 can appear.
		/// </summary>
		public Dictionary<int, double> ScaleValuesForControlType(ControlType controlType)
		{
			// Collect one for each discreet level
			var dictionary = new Dictionary<int, double>();
			for (int level = minScaleLevel; level <= maxScaleLevel; level++)
			{
				var key = KeyForControlTracking(controlType, level);
				if (controlsTracking.ContainsKey(key))
				{
					dictionary.Add(level, controlsTracking[key].FindControlNearestToTime(latestTargetValue).Value);
				}
			}

			return dictionary;
		}

		/// <summary>
		/// Clearing canSetMaxSpeedGovernor makes the EnableMaxSpeedGovernor setter ignore any later
		/// change.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			speedSub?.Dispose();
			speedSub = null;
			isLoadingSub?.Dispose();
			isLoadingSub = null;
			inAppNotificationsSub?.Dispose();
			inAppNotificationsSub = null;
			canSetMaxSpeedGovernor = false;
		}

		/// <summary>
		/// Overrides are cleared first so UpdateControls sends every type again instead of skipping
		/// controls the user had changed. Pending levels are forced in before sending.
		/// </summary>
		public override void ResetToLatest(IEnumerable<ControlType> excludeTypes = null)
		{
			// Reset all control tracking as the entire control is going to be updated/reset.
			foreach (var controlTracking in controlsTracking.Values)
			{
				controlTracking.OverriddenByUser(false);
			}

			UpdatePendingScaleControls(at: latestTargetValue, forceOverride: true);

			UpdateControls(latestTargetValue, excludeTypes: excludeTypes);
		}

		/// <summary>
		/// Zero does nothing. Pending levels are forced in first, so the step starts from the
		/// levels in effect. Only scaled workouts change. Every type moves by the same amount,
		/// clamped to min..max; e.g. levels 0..5 at level 4 with +3 gives 7, clamped to 5.
		/// </summary>
		public void ChangeWorkoutScaleBy(int changeLevelsBy, bool suppressNotifications = false)
		{
			if (changeLevelsBy == 0)
			{
				return;
			}

			Log.Info("ScalingControl", $@"{nameof(ChangeWorkoutScaleBy)} Changing scaling by: changeLevelsBy={changeLevelsBy} suppressNotifications={suppressNotifications}");
			UpdatePendingScaleControls(0, forceOverride: true);

			if (hasScaledControls)
			{
				if (changeLevelsBy < 0)
				{
					// A downward step is lengthened by NumCappedScaleLevelsFromCurrent; e.g. -1
					// becomes -3 when it returns 2.
					changeLevelsBy += (NumCappedScaleLevelsFromCurrent() * -1);
				}

				foreach (var controlInfo in scaleControlsInfo.Values)
				{
					controlInfo.Scale += changeLevelsBy;

					// Trap Hi and Low limits
					controlInfo.Scale = Math.Min(controlInfo.Scale, maxScaleLevel);
					controlInfo.Scale = Math.Max(controlInfo.Scale, minScaleLevel);

					_scaleChangedForControlType.OnNext(controlInfo.ControlType);
				}

				DebugDump("ChangeWorkoutScaleBy");
				UpdateControls(latestTargetValue);

				// The caller's changeLevelsBy, after any lengthening, decides both the suppression
				// check and whether the prompt says up or down.
				if (SuppressScaleNotification(changeLevelsBy) == false && suppressNotifications == false)
				{
					PostScaleChangeNotification(changeLevelsBy);
				}
			}
		}

		/// <summary>
		/// Compares speed at the current level with speed at current minus the change, clamped to
		/// min..max. Both are converted to display units at one decimal. Example: after +1 to level
		/// 4, level 4 and level 3 both at 6.0 mph → true, so no prompt. Returns false when speed is
		/// not scaled here.
		/// </summary>
		public bool SuppressScaleNotification(int changedLevelsBy)
		{
			if (scaleControlsInfo.ContainsKey(ControlType.Mps))
			{
				// Check if speed changed
				var current = scaleControlsInfo[ControlType.Mps].Scale;
				var mod = current - changedLevelsBy;
				mod = Math.Max(Math.Min(mod, maxScaleLevel), minScaleLevel);
				var currentKey = KeyForControlTracking(ControlType.Mps, current);
				var modKey = KeyForControlTracking(ControlType.Mps, mod);
				var currentMps = controlsTracking[currentKey].FindControlNearestToTime(latestTargetValue).Value;
				var modMps = controlsTracking[modKey].FindControlNearestToTime(latestTargetValue).Value;

				var currentConvertedToDisplayUnits = UnitUtil.Ensure(SpeedUnit.Mps, CurrentSpeedUnit, currentMps, 1);
				var modConvertedToDisplayUnits = UnitUtil.Ensure(SpeedUnit.Mps, CurrentSpeedUnit, modMps, 1);

				return MathNet.Numerics.Precision.AlmostEqual(currentConvertedToDisplayUnits, modConvertedToDisplayUnits);
			}

			return false;
		}

		private void PostScaleChangeNotification(int changeLevelsBy)
		{
			var type = changeLevelsBy > 0 ? HowlActivePulseType.ScaleUp : HowlActivePulseType.ScaleDown;

			var coachMsgNotificationData = new CoachingMessageNotificationData(type);
			inAppNotificationService?.Post(coachMsgNotificationData);
		}

		/// <summary>
		/// Non-zero only when speed is settable and the current level's speed equals the user
		/// maximum. If every lower level is also capped, no level breaks the loop and it returns 0.
		/// </summary>
		private int NumCappedScaleLevelsFromCurrent()
		{
			var numLevels = 0;
			var dominantlyScaledType = ControlType.Mps;
			if (canSetControlTypes.Contains(dominantlyScaledType))
			{
				var currentScale = scaleControlsInfo[dominantlyScaledType].Scale;
				var valueAtCurrentScale = controlsTracking[KeyForControlTracking(dominantlyScaledType, currentScale)].FindControlNearestToTime(latestTargetValue).Value;
				if (MathNet.Numerics.Precision.AlmostEqual(valueAtCurrentScale, userMaxMps))
				{
					// We are at our cap we need to drop that number to allow for change
					// Check the number of levels that we are at the cap
					for (int i = currentScale - 1; i >= minScaleLevel; i--)
					{
						var valueAtScale = controlsTracking[KeyForControlTracking(dominantlyScaledType, i)].FindControlNearestToTime(latestTargetValue).Value;
						if (MathNet.Numerics.Precision.AlmostEqual(valueAtScale, userMaxMps) == false)
						{
							// At the first lower level below the cap, this counts the capped
							// levels strictly between it and the current one. Example: levels 3, 4
							// and 5 all capped and current is 5, the scan hits level 2 and returns
							// 2; that extra amount is added to a negative step so that stepping
							// down leaves the plateau.
							numLevels = (currentScale - i) - 1;
							break;
						}
					}
				}
			}
			
			return numLevels;
		}

		/// <summary>
		/// Copies the given type's pending level to every type, forces it in and sends. Does
		/// nothing if the type is unknown or nothing is pending.
		/// </summary>
		public void LockWorkoutScale(ControlType controlType)
		{
			// When locked (Extend long) we apply the pending scale value immediately (and to all controls)
			// rather than wait for the next control change, which will likely not happen.
			if (!scaleControlsInfo.ContainsKey(controlType))
			{
				return;
			}

			var pending = scaleControlsInfo[controlType].Pending;
			if (pending == null || !pending.HasPending)
			{
				return;
			}

			foreach (var controlInfo in scaleControlsInfo.Values)
			{
				controlInfo.Pending.Scale = pending.Scale;
			}

			UpdatePendingScaleControls(latestTargetValue, forceOverride: true);
			UpdateControls(latestTargetValue);
		}

		/// <summary>
		/// A pending level takes effect only when its current-level track reports a change at this
		/// position, or when forced. Without forcing, a level chosen mid-segment waits for the next
		/// control point.
		/// </summary>
		private void UpdatePendingScaleControls(double at, bool forceOverride = false)
		{
			foreach (var controlInfo in scaleControlsInfo.Values)
			{
				if (controlInfo.Pending.HasPending)
				{
					var trackingKey = KeyForControlTracking(controlInfo.ControlType);
					if (controlsTracking[trackingKey].DidControlChange(at) || forceOverride)
					{
						Log.Info("ScalingControl", $@"{nameof(UpdatePendingScaleControls)}: [{controlInfo.ControlType}] Scale {controlInfo.Scale} => Pending {controlInfo.Pending.Scale}");
						controlInfo.Pending.ClearPending();
						controlInfo.Scale = controlInfo.Pending.Scale;
					}
				}
			}
		}

		/// <summary>
		/// For each settable type that is not excluded, takes the control nearest `at` from the
		/// current-level track. Controls already sent are skipped only when ignoreSentValues is
		/// true.
		/// </summary>
		private List<Control> ControlsToUpdate(double at, IEnumerable<ControlType> excludeTypes, bool ignoreSentValues)
		{
			var updateControls = new List<Control>();
			foreach (var controlType in canSetControlTypes)
			{
				if (excludeTypes != null && excludeTypes.Contains(controlType))
				{
					continue;
				}
				
				var control = controlsTracking[KeyForControlTracking(controlType)].FindControlNearestToTime(at);
				if (control != null && (!control.HasBeenSent || !ignoreSentValues))
				{
					updateControls.Add(control);
				}
			}

			return updateControls;
		}

		/// <summary>
		/// Values are gathered into one BasicEquipmentValues; any type that is not sent stays null
		/// in it.
		/// </summary>
		protected override void UpdateControls(double at, IEnumerable<ControlType> excludeTypes = null, bool ignoreSentValues = false)
		{
			SendDebugScaleLevelsUpdate();

			if (at < DelayBeforeApplyingStartingLevel)
			{
				base.UpdateControls(at, excludeTypes, ignoreSentValues);
				return;
			}

			UpdatePendingScaleControls(at);

			var updateControls = ControlsToUpdate(at, excludeTypes, ignoreSentValues);
			if (updateControls.IsNullOrEmpty() || videoIsLoading)
			{
				return;
			}

			Log.Info("ScalingControl", $@"{nameof(UpdateControls)}: at={at} Control Update Happening");
			DebugDump("UpdateControls");

			double? kph = null;
			double? incline = null;
			double? resistance = null;
			int? gear = null;

			//Reset milestone overrides so it is able to control the equipment
			foreach (var control in updateControls.OrderBy(c => c.Type == ControlType.IntervalMessage ? 0 : 1))
			{
				Control.ControlType type = control.Type;

				// The local function reads the loop's `type` and writes the captured out targets
				// kph, incline, resistance and gear.
				void SetControlToSend(Control control, bool isResetingOverrideByUser)
				{
					ApplyDecorators(control);

					// Don't send a control or mark it as having been sent if overridden by the user.  This allows it to remain overridden.
					// So if the user has manually overridden the milestone, we don't want to send that milestone level control down.
					if (control.OverriddenByUser)
					{
						Log.Info("ScalingControl", $@"{nameof(UpdateControls)}: user overriden type={control.Type}");
						return;
					}

					switch (type)
					{
						case Control.ControlType.Incline:
							UpdateInclineControl(control, out incline);
							break;
						case Control.ControlType.Resistance:
							UpdateResistanceControl(control, out resistance);
							break;
						case Control.ControlType.Mps:
							UpdateSpeedControl(control, out kph);
							break;
						case Control.ControlType.Gear:
							UpdateGearControl(control, out gear);
							break;
						case Control.ControlType.RelativeResistance:
							UpdateRelativeResistanceControl(control, out resistance);
							break;
						default:
							Log.Warn("ScalingControl", $"{nameof(UpdateControls)}: Unsupported control type found: " + control.Type);
							break;
					}

					// Only controls that were actually converted get marked. HasBeenSent lets
					// ignoreSentValues runs skip them. SentToResetOverrideByUser is true for sends
					// made without ignoreSentValues.
					control.HasBeenSent = true;
					control.SentToResetOverrideByUser = isResetingOverrideByUser;
				}

				SetControlToSend(control, !ignoreSentValues);
			}

			console.SetValues(
				new BasicEquipmentValues
				{
					Kph = kph,
					Incline = incline,
					Resistance = resistance,
					Gear = gear
				});
		}

		/// <summary>
		/// After the base conversion, a governor hit saves the next level's speed and posts a
		/// prompt. That speed is the original track value at MaxScaleLevelAllowed + 1, rounded to
		/// 0.1 kph and converted back to m/s.
		/// </summary>
		protected override void UpdateSpeedControl(Control control, out double? kph)
		{
			base.UpdateSpeedControl(control, out kph);

			if (IsReachedMaxGovernorSpeed(kph))
			{
				var currentMaxSpeedAtLevel = UnitUtil.EnsureKph(SpeedUnit.Mps, controlsTracking[KeyForControlTracking(control.Type, MaxScaleLevelAllowed + 1)].OriginalControlValueAt(latestTargetValue), 1);
				savedMpsSpeedGovernorNextLevel = UnitUtil.EnsureMps(SpeedUnit.Kph, currentMaxSpeedAtLevel);

				inAppNotificationService?.Post(new CoachingMessageNotificationData(HowlSmartAdjustType.SpeedGovernorLimitsReached));

				Log.Info("ScalingControl", $"UpdateSpeedControl: Max governor speed has been reached. userMaxMps=" + DebugMpsToCurrent(userMaxMps) + " savedSpeedGovernorNextLevelTo=" + DebugMpsToCurrent(savedMpsSpeedGovernorNextLevel));
			}
		}

		/// <summary>
		/// True when the sent speed reaches the user maximum, rounded to 0.1 kph and compared with
		/// AlmostEqual, and the speed level is at or above the allowed maximum but below the top,
		/// so a higher level exists. Example: maximum 3.0 m/s = 10.8 kph, sent 10.8, level 4,
		/// allowed 4, top 6 → true.
		/// </summary>
		protected bool IsReachedMaxGovernorSpeed(double? kph)
		{
			if (!kph.HasValue || userMaxMps >= double.MaxValue || enableMaxSpeedGovernor == false)
			{
				return false;
			}

			var userMaxKph = UnitUtil.EnsureKph(SpeedUnit.Mps, userMaxMps, 1);
			var currentScale = scaleControlsInfo[ControlType.Mps].Scale;
			if (MathNet.Numerics.Precision.AlmostEqual(kph.Value, userMaxKph) == false && kph.Value < userMaxKph)
			{
				return false;
			}

			// Governor speed has been reached, but confirm if User can scale any higher and if they have already hit the max
			return currentScale >= MaxScaleLevelAllowed && currentScale < maxScaleLevel;
		}

		private void ApplyDecorators(Control control)
		{
			foreach (var decorator in decorators)
			{
				decorator.Decorate(control);
			}
		}

		/// <summary>
		/// Example: Gear at level 2 gives "Gear2".
		/// </summary>
		private string KeyForControlTracking(ControlType controlType, int workoutScale)
		{
			return controlType.ToString() + workoutScale.ToString();
		}

		/// <summary>
		/// Uses the current, not the pending, level. The dictionary indexer throws for a type that
		/// has no scale info.
		/// </summary>
		private string KeyForControlTracking(ControlType controlType)
		{
			return controlType.ToString() + scaleControlsInfo[controlType].Scale;
		}

		/// <summary>
		/// Walks down from the top level while values equal the top level's value, and returns the
		/// lowest such level. Example: 0=5, 1=6, 2=7, 3=7, 4=7 → 2. It stops at level 0, so
		/// negative levels are never reached. Returns 0 when there are no values.
		/// </summary>
		private int CurrentMaxDominantScaleLevel()
		{
			// Get list of dominant scaled control's values and find the level you consider as the maxing out level.
			var dictionary = ScaleValuesForControlType(dominantControlToScale);
			if (dictionary.Keys.Any() == false)
			{
				return 0;
			}

			// Get max level and it's value.
			var maxLevel = dictionary.Keys.Max();
			var predictedMaxValue = dictionary[maxLevel];

			// Find lowest scale that has the capped value.
			for (var level = maxLevel; level >= BaseScaleLevel; level--)
			{
				if (dictionary.ContainsKey(level))
				{
					if (MathNet.Numerics.Precision.AlmostEqual(dictionary[level], predictedMaxValue) == false)
					{
						break;
					}

					maxLevel = level;
					predictedMaxValue = dictionary[maxLevel];
				}
			}

			// Last level that contains handles equipment maxing out.
			return maxLevel;
		}

		/// <summary>
		/// Acts only on removed coaching messages whose action happened. The override prompt raises
		/// the maximum to the requested speed. The limits prompt raises it to the next level's
		/// speed and also sets the console to that speed.
		/// </summary>
		protected async Task InAppNotification((NotificationChangeType change, NotificationData item) obj)
		{
			if (obj.item is CoachingMessageNotificationData coachObj &&
			    obj.change == NotificationChangeType.Remove &&
			    obj.item is CoachingMessageNotificationData &&
			    obj.item.ActionHappened)
			{
				if (coachObj.IsMessage(HowlSmartAdjustType.MaxSpeedUserOverride))
				{
					await UpdateMaxSpeed(savedMpsUserMaxSpeedTo);
				}
				else if (coachObj.IsMessage(HowlSmartAdjustType.SpeedGovernorLimitsReached))
				{
					await UpdateMaxSpeed(savedMpsSpeedGovernorNextLevel, updateConsoleValue: true);
				}
			}
		}

		/// <summary>
		/// Only ever raises the maximum. The new value is rounded up to a display step, saved to
		/// the user's settings, and then reloaded, which re-caps the tracks. The console speed
		/// update runs after the lock is released.
		/// </summary>
		protected async Task UpdateMaxSpeed(double mpsMaxSpeedTo, bool updateConsoleValue = false)
		{
			// Governor might have been toggled off during the prompt, then there's nothing to save
			if (enableMaxSpeedGovernor == false)
			{
				return;
			}

			await userMaxMpsLock.WaitAsync().ConfigureAwait(false);
			try
			{
				if (mpsMaxSpeedTo > userMaxMps)
				{
					mpsMaxSpeedTo = RoundMaxSpeed(mpsMaxSpeedTo);

					Log.Info("ScalingControl", $"UpdateMaxSpeed: userMaxMps=" + DebugMpsToCurrent(userMaxMps) + " => mpsMaxSpeedTo=" + DebugMpsToCurrent(mpsMaxSpeedTo));

					var user = await User.GetMe(fenrevioApi, force: true).ConfigureAwait(false);
					var scalingSettings = await user.GetWorkoutScalingSettings(fenrevioApi).ConfigureAwait(false);
					if (scalingSettings == null)
					{
						return;
					}

					scalingSettings.MaxTreadmillMPS = mpsMaxSpeedTo;
					await user.UpdateWorkoutScalingSettings(fenrevioApi).ConfigureAwait(false);
					await RecalculateGovernorMaxAllowedScale().ConfigureAwait(false);
				}
			}
			finally
			{
				userMaxMpsLock.Release();
			}

			// If the MaxMPS is a computed number, don't changed the speed.  Workout max speed could semantically be capped to 8 but the systems max
			// speed might be 16.  We don't want the speed to change.
			if (updateConsoleValue)
			{
				console.SetValues(new BasicEquipmentValues { Kph = UnitUtil.EnsureKph(SpeedUnit.Mps, mpsMaxSpeedTo) });
			}
		}

		/// <summary>
		/// Converts to mph or kph at one decimal, rounds to the nearest step, and adds one step if
		/// that rounded down, then converts back to m/s. With a 0.5 step: 6.3 → 6.5 stays; 6.2 →
		/// 6.0 is below, so 6.5.
		/// </summary>
		protected double RoundMaxSpeed(double newMpsMaxSpeed)
		{
			var roundingStep = isMetric ? WorkoutScalingSettings.MaxKphRoundingStep : WorkoutScalingSettings.MaxMphRoundingStep;
			var oneOverStep = 1.0 / roundingStep;

			var natural = UnitUtil.EnsureMph(SpeedUnit.Mps, newMpsMaxSpeed, 1);
			if (isMetric) natural = UnitUtil.EnsureKph(SpeedUnit.Mps, newMpsMaxSpeed, 1);

			var roundedValue = Math.Round(natural * oneOverStep) / oneOverStep; // Round to step
			if (roundedValue < natural)
			{
				roundedValue += roundingStep; // Round up this time (epsilon error fix)
			}

			var convertedToMps = UnitUtil.EnsureMps(SpeedUnit.Mph, roundedValue);
			if (isMetric) convertedToMps = UnitUtil.EnsureMps(SpeedUnit.Kph, roundedValue);
			return convertedToMps;
		}

		/// <summary>
		/// Fire-and-forget: the log lines come out after this returns, and they read the state at
		/// the time the task runs.
		/// </summary>
		private void DebugDump(string label)
		{
			Task.Run(async () =>
			{
				// The gate keeps dumps from interleaving in the log. It is released even when
				// building the dump throws.
				await debugDumpGate.WaitAsync();

				try
				{
				Log.Info("ScalingControl",
					$"{label}: userMaxMps={DebugMpsToCurrent(userMaxMps)} minScaleLevel={minScaleLevel} maxScaleLevel={maxScaleLevel} MaxScaleLevelAllowed={MaxScaleLevelAllowed} EnableMaxSpeedGovernor={EnableMaxSpeedGovernor}");
				foreach (var controlType in canSetControlTypes)
				{
					var controlTypeName = controlType == ControlType.Mps ? CurrentSpeedUnit.ToString() : controlType.ToString();
					Log.Info("ScalingControl", $"{label}: " + controlTypeName + " " + DebugScales(controlType));
				}
				}
				finally
				{
					debugDumpGate.Release();
				}
			});
		}

		/// <summary>
		/// Produces e.g. "[3]=&gt;[4] Scales=5=7.5  4=7.0  [3=6.5]  ", top level first. The current
		/// level is in brackets and a pending level follows the arrow. Speeds are shown in display
		/// units.
		/// </summary>
		private string DebugScales(ControlType controlType)
		{
			var stringBuilder = new System.Text.StringBuilder();
			var valuesDictionary = ScaleValuesForControlType(controlType);
			if (valuesDictionary.Count == 0)
			{
				return "";
			}

			var currScale = int.MinValue;

			if (scaleControlsInfo.TryGetValue(controlType, out var info))
			{
				currScale = info.Scale;
			}

			stringBuilder.Append($"[{currScale}]");
			if (info != null && info.Pending.HasPending)
			{
				stringBuilder.Append($"=>[{info.Pending.Scale}]");
			}

			stringBuilder.Append(" Scales=");
			for (int i = maxScaleLevel; i >= minScaleLevel; i--)
			{
				var value = valuesDictionary[i];
				if (controlType == ControlType.Mps)
				{
					value = isMetric ? UnitUtil.EnsureKph(SpeedUnit.Mps, value, 1) : UnitUtil.EnsureMph(SpeedUnit.Mps, value, 1);
				}

				stringBuilder.Append(i == currScale ? $"[{i}={value}]  " : $"{i}={value}  ");
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Does nothing unless EnableScalingDebug is set; otherwise it sends one message per
		/// settable type.
		/// </summary>
		private void SendDebugScaleLevelsUpdate()
		{
			if (EnableScalingDebug == false)
			{
				return;
			}

			foreach (var controlType in canSetControlTypes)
			{
				SendDebugScaleLevelsUpdate(controlType);
			}
		}

		/// <summary>
		/// Lists levels from top to bottom, one per line. The current level is in brackets and the
		/// pending level is in asterisks; levels with no track are left out.
		/// </summary>
		private void SendDebugScaleLevelsUpdate(ControlType controlType)
		{
			var msg = new System.Text.StringBuilder();
			AddControlTypeToDebugMessage(msg, controlType);

			var scale = scaleControlsInfo[controlType].Scale;
			var pend = int.MinValue;
			if (scaleControlsInfo[controlType].Pending.HasPending)
			{
				pend = scaleControlsInfo[controlType].Pending.Scale;
			}

			var valuesDictionary = ScaleValuesForControlType(controlType);
			for (int i = maxScaleLevel; i >= minScaleLevel; i--)
			{
				if (valuesDictionary.TryGetValue(i, out double value))
				{
					value = GetControlValueForDebugMessage(controlType, value);
					AddScaleValuesToDebugMessage(msg, i, scale, pend, value);
				}
			}

			_debugScaleLevels.OnNext((MetricConversions.ControlTypeToMetricType(controlType), msg.ToString()));
		}

		private void AddControlTypeToDebugMessage(System.Text.StringBuilder msg, ControlType controlType)
		{
			if (controlType == ControlType.Mps)
			{
				var metric = isMetric ? "KPH" : "MPH";
				msg.AppendLine($"{metric}");
			}
			else if (controlType == ControlType.Resistance)
			{
				msg.AppendLine("Resist");
			}
			else
			{
				msg.AppendLine($"{controlType}");
			}
		}

		private double GetControlValueForDebugMessage(ControlType controlType, double value)
		{
			if (controlType != ControlType.Mps)
			{
				return value;
			}

			return isMetric
				? UnitUtil.EnsureKph(SpeedUnit.Mps, value, 1)
				: UnitUtil.EnsureMph(SpeedUnit.Mps, value, 1);
		}

		private void AddScaleValuesToDebugMessage(System.Text.StringBuilder msg, int scale, int currScale, int pendingScale, double value)
		{
			if (scale == currScale)
			{
				msg.AppendLine($"[{scale}={value}]");
			}
			else if (scale == pendingScale)
			{
				msg.AppendLine($"*{scale}={value}*");
			}
			else
			{
				msg.AppendLine($"{scale}={value}");
			}
		}

		/// <summary>
		/// Shows the raw m/s value followed by the display-unit value at one decimal.
		/// </summary>
		private string DebugMpsToCurrent(double value)
		{
			if (isMetric)
			{
				return $"{value} [{UnitUtil.EnsureKph(SpeedUnit.Mps, value, 1)} kph]";
			}
			else
			{
				return $"{value} [{UnitUtil.EnsureMph(SpeedUnit.Mps, value, 1)} mph]";
			}
		}
	}
}
