/*
 * Base activity that resolves app services from the MvvmCross container and applies
 * device-specific orientation, theme, status bar styling and enter and exit animations. OnCreate
 * spots a restored process whose services are unavailable and relaunches the app instead of
 * building the screen. Otherwise orientation and theme are set before base.OnCreate. Each resume
 * restyles the status bar and can animate the main layout in, and each pause can animate it out.
 * SetupView reports analytics, binds the toolbar and can add a version overlay, and CleanUp
 * disposes the views it kept.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using fenreVio.CrashReporter;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using Shire.Android.ShireMvx;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Services.Theme;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views
{
    public abstract class BaseActivity : ShireActivity
    {
        /// <summary>
        /// Picks which status bar flag set OnResume applies.
        /// </summary>
        protected enum StatusTextColorOptions
        {
            Grey,
            White
        }
                
        protected override System.Reflection.Assembly viewAssembly => typeof(BaseActivity).Assembly;
        protected override System.Reflection.Assembly viewModelAssembly => typeof(BaseViewModel).Assembly;
        protected override string AlertAcknowledgeString => AppStrings.ok;
        /// <summary>
        /// Screens under this diagonal count as small. When deviceInformation is null, the lifted
        /// comparison is false, so IsSmallScreenSize is false.
        /// </summary>
        private const double LargeDisplayInches = 8.0;

        /// <summary>
        /// The configuration changes an activity handles itself, so a rotation, keyboard or theme (UiMode)
        /// change does not recreate it: the theme service restyles it in place.
        /// </summary>
        protected const ConfigChanges THEME_CONFIG_CHANGES = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize;
        /// <summary>
        /// Same flags as THEME_CONFIG_CHANGES under a second name.
        /// </summary>
        protected const ConfigChanges ActivityConfigChanges = THEME_CONFIG_CHANGES;

        /// <summary> Rotation and keyboard changes are handled in place; a theme (UiMode) change recreates the activity. </summary>
        protected const ConfigChanges NO_CONFIG_CHANGES = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize;

        /// <summary>
        /// LightStatusBar asks for dark status bar icons. LayoutFullscreen with LayoutStable lets
        /// content draw under a transparent status bar.
        /// </summary>
        protected const StatusBarVisibility StatusBarTransparentGreyText =
            (StatusBarVisibility)( SystemUiFlags.LightStatusBar | SystemUiFlags.LayoutFullscreen | SystemUiFlags.LayoutStable );

        /// <summary>
        /// Leaves out LightStatusBar, so the status bar icons stay light.
        /// </summary>
        protected const StatusBarVisibility StatusBarTransparentWhiteText =
            (StatusBarVisibility)( SystemUiFlags.LayoutFullscreen | SystemUiFlags.LayoutStable );

        protected FenrevioToolbar Toolbar { get; private set; }

        /// <summary>
        /// White only on a tablet whose current theme is a dark variant. Phones, light themes and a
        /// missing theme service all give grey.
        /// </summary>
        protected virtual StatusTextColorOptions StatusTextColor
        {
            get
            {
                bool statusBarIsWhite = IsTablet &&
                                        ( themeService?.IsCurrentThemeDarkVariant() ?? false );
                return statusBarIsWhite ? StatusTextColorOptions.White : StatusTextColorOptions.Grey;
            }
        }

        /// <summary>
        /// Defaults to false. When a subclass returns true, OnResume hides all system UI instead of
        /// styling the status bar.
        /// </summary>
        protected virtual bool HideStatusBar { get; }

        /// <summary>
        /// Defaults to whether the device is a strength mirror.
        /// </summary>
        protected virtual bool IsLandscapeInPortrait => IsStrengthMirror;

        /// <summary>
        /// Each device query is false when deviceInformation was not resolved.
        /// </summary>
        protected bool IsTablet => deviceInformation?.IsTablet ?? false;
        protected bool IsBuiltIn => deviceInformation?.IsBuiltIn ?? false;
        protected bool IsStrengthMirror => deviceInformation?.IsStrengthMirror ?? false;
        protected bool IsSmallScreenSize => deviceInformation?.DisplaySizeInches < LargeDisplayInches;
        protected bool UseHeadlessBikeTheme => deviceInformation?.UseHeadlessBikeTheme ?? false;

        protected IAndroidThemeService ThemeService => themeService;

        protected virtual bool ShouldAnimate { get; set; } = true;

        protected IWolfAnalytics Analytics => analytics;

        private IWolfAnalytics analytics;
        private IDeviceInformation deviceInformation;
        private IAndroidThemeService themeService;
        private ILocalSettings localSettings;

        private ICurrentConsoleService currentConsoleService;
        private IWorkoutSettings workoutSettings;
        /// <summary>
        /// Readonly, so only the parameterless constructor can set it. HandleWarmStart does not
        /// resolve it again.
        /// </summary>
        private readonly IDeveloperSettings developerSettings;
        private ILastGoodStateReporter lastGoodStateReporter;

        private ViewGroup content;
        private RelativeLayout container;
        private View mainView;

        /// <summary>
        /// True only when a subclass gives both a show and a hide animation. StartActivity and
        /// Finish then pass 0, 0 to OverridePendingTransition to turn off the system transition, so
        /// the view animations stand alone.
        /// </summary>
        public bool OverrideActivityAnimations => ShowAnimationId.HasValue && HideAnimationId.HasValue;


        protected virtual int? MainLayoutId { get; }
        protected virtual int? ShowAnimationId { get; }
        protected virtual int? HideAnimationId { get; }

        /// <summary>
        /// Set together by SuppressMainLayoutAnimationsOnce. OnResume clears the show flag and
        /// OnPause the hide flag, each after one call, whether or not an animation was due.
        /// </summary>
        private bool suppressMainLayoutShowAnimation;
        private bool suppressMainLayoutHideAnimation;

        /// <summary>
        /// Used unless the device is a strength mirror, which uses StrengthMirrorOrientation.
        /// </summary>
        protected virtual ScreenOrientation TabletOrientation { get; } = ScreenOrientation.SensorLandscape;
        protected virtual ScreenOrientation PhoneOrientation { get; } = ScreenOrientation.Portrait;
        protected virtual ScreenOrientation StrengthMirrorOrientation { get; } = ScreenOrientation.SensorPortrait;

        /// <summary>
        /// Resolves every service up front. A null deviceInformation is what IsAppWarmStart later
        /// reads as a container that was not ready.
        /// </summary>
        protected BaseActivity()
        {
            Mvx.TryResolve( out analytics );
            Mvx.TryResolve( out deviceInformation );
            Mvx.TryResolve( out currentConsoleService );
            Mvx.TryResolve( out themeService );
            Mvx.TryResolve( out lastGoodStateReporter );
            Mvx.TryResolve( out developerSettings );
            Mvx.TryResolve( out localSettings );
            Mvx.TryResolve( out workoutSettings );
        }

        /// <summary>
        /// This constructor resolves nothing, so the service fields stay null unless
        /// HandleWarmStart fills them.
        /// </summary>
        public BaseActivity( IntPtr handle, JniHandleOwnership transfer ) : base( handle, transfer )
        {
        }

        protected override void OnCreate( Bundle bundle )
        {
            if( this.Window?.Attributes != null )
            {
                this.Window.Attributes.RotationAnimation = WindowRotationAnimation.Rotate;
            }

            // A warm start is a restore with saved state but no device information. The app is
            // relaunched, and base.OnCreate is still called, as Android requires, with fragment
            // state stripped so old fragments are not rebuilt.
            if( IsAppWarmStart( bundle ) )
            {
                HandleWarmStart();
                base.OnCreate( createBundleNoFragmentRestore( bundle ) );
                return;
            }

            // Orientation and theme must be set before base.OnCreate so that views inflated during
            // creation use them.
            SetUpOrientation( IsTablet, IsStrengthMirror );

            int? theme = themeService?.GetStyleForActivity(this);
                if (theme != null)
                {
                    this.SetTheme(theme.Value);
                }

            base.OnCreate( bundle );
        }

        /// <summary>
        /// Runs on every resume. On API 23 (M) and later, the decor view gets the grey or white
        /// flag set. Earlier versions are left unchanged because LightStatusBar needs API 23.
        /// </summary>
        private void SetUpStatusBar()
        {
            if( HideStatusBar )
            {
                RemoveAllSystemUi();
                return;
            }

            if( Window?.DecorView != null &&
                (int) Build.VERSION.SdkInt >= (int) BuildVersionCodes.M )
            {
                Window.DecorView.SystemUiVisibility = StatusTextColor == StatusTextColorOptions.White
                    ? StatusBarTransparentWhiteText
                    : StatusBarTransparentGreyText;
            }
        }

        /// <summary>
        /// Makes sure the MvvmCross setup is initialized, resolves the services again, and sets the
        /// orientation. It then starts the package's launch intent with NewTask, ClearTask and
        /// ClearTop, so the task is replaced by a fresh launch, and finishes this activity.
        /// </summary>
        private void HandleWarmStart()
        {
            var setup = MvxAndroidSetupSingleton
                .EnsureSingletonAvailable( ApplicationContext );
            setup.EnsureInitialized();

            Mvx.TryResolve(out analytics);
            Mvx.TryResolve(out deviceInformation);
            Mvx.TryResolve(out currentConsoleService);
            Mvx.TryResolve(out themeService);
            Mvx.TryResolve(out lastGoodStateReporter);

            // Resolve additional managers
            Mvx.TryResolve(out localSettings);

            Mvx.TryResolve(out workoutSettings);

            SetUpOrientation( IsTablet, IsStrengthMirror );

            var restartIntent = BaseContext.PackageManager.GetLaunchIntentForPackage( BaseContext.PackageName );
            restartIntent.SetFlags( ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.ClearTop );
            StartActivity( restartIntent );
            Finish();
        }

        private bool IsAppWarmStart( Bundle bundle )
        {
            return bundle != null && deviceInformation == null;
        }

        /// <summary>
        /// Removes the saved fragment state stored under "android:fragments". A null bundle is
        /// returned as is.
        /// </summary>
        private Bundle createBundleNoFragmentRestore( Bundle bundle )
        {
            if (bundle == null) return bundle;
            bundle.Remove( "android:fragments" );

            return bundle;
        }

        /// <summary>
        /// An intent that no activity can handle is logged instead of started, so no
        /// activity-not-found exception escapes from here.
        /// </summary>
        public override void StartActivity( Intent intent )
        {
            if( intent.ResolveActivity( PackageManager ) != null )
            {
                base.StartActivity( intent );
                if( OverrideActivityAnimations )
                {
                    OverridePendingTransition( 0, 0 );
                }
            }
            else
            {
                Log.Error( "Navigation", $"Couldn't find activity for intent {intent}" );
            }
        }

        public override void Finish()
        {
            base.Finish();
            if( OverrideActivityAnimations )
            {
                OverridePendingTransition( 0, 0 );
            }
        }
        
        /// <summary>
        /// When the base reports that cleanup has already run, the show animation is skipped and a
        /// fatal entry is logged. The main view is looked up afresh each time and may be missing,
        /// hence the null check.
        /// </summary>
        protected override void OnResume()
        {
            SetUpStatusBar();

            if( isCleanedUp )
            {
                Log.Fatal("DeviceAdmin", $"{GetType( )} invoked OnResume post-cleanup" );
            }
            else
            {
                if( MainLayoutId.HasValue )
                {
                    if( ShowAnimationId.HasValue && !suppressMainLayoutShowAnimation )
                    {
                        mainView = FindViewById<View>( MainLayoutId.Value );
                        var animation = AnimationUtils.LoadAnimation( this, ShowAnimationId.Value );
                        mainView?.StartAnimation( animation );
                    }
                }
                suppressMainLayoutShowAnimation = false;
            }
            base.OnResume();
        }

        /// <summary>
        /// Mirrors OnResume with the hide animation. It runs before base.OnPause.
        /// </summary>
        protected override void OnPause()
        {
            if( MainLayoutId.HasValue )
            {
                if( HideAnimationId.HasValue && !suppressMainLayoutHideAnimation)
                {
                    mainView = FindViewById<View>(MainLayoutId.Value);
                    var animation = AnimationUtils.LoadAnimation(
                        this, HideAnimationId.Value );
                    mainView?.StartAnimation( animation );
                }
            }
            suppressMainLayoutHideAnimation = false;

            base.OnPause();
        }

        /// <summary>
        /// A strength mirror overrides the tablet and phone choice. An IllegalStateException from
        /// setting the orientation goes to error analytics. Any other exception is logged and sent
        /// to the crash reporter, if one resolves, and it is never rethrown.
        /// </summary>
        protected virtual void SetUpOrientation( bool isTablet, bool isStrengthMirror )
        {
            try
            {
                if (isStrengthMirror)
                {
                    RequestedOrientation = StrengthMirrorOrientation;
                }
                else
                { 
                    RequestedOrientation = isTablet ? TabletOrientation : PhoneOrientation;
                    RequestedOrientation = isTablet ? TabletOrientation : PhoneOrientation;
                }
            }
            catch( Java.Lang.IllegalStateException illegalStateException )
            {
                WolfErrorAnalytics.HandledSetUpOrientationError(analytics, illegalStateException);
            }
            catch (Exception ex)
            {
                Log.Error("Navigation", "Unable to set orientation", ex );
                if (Mvx.TryResolve(out ICrashReporter crashReporter))
                {
                    crashReporter.ReportError(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Screen analytics run on the thread pool without being awaited, so they never delay view
        /// setup.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            if (Analytics != null)
            {
                if (ViewModel is BaseViewModel vm)
                {
                    Task.Run(() => vm.ScreenAnalytics(Analytics));
                }
            }

            if( ViewModel != null )
            { 
                // Tells the last-good-state reporter which view model type is now shown.
                lastGoodStateReporter?.OnViewModelChanged( ViewModel.GetType().Name );
            }

            SetupToolbar();

            // With the developer overlay on, a full-size RelativeLayout with bottom gravity is
            // added over the content root, and the version overlay inside it spans the width at
            // its natural height, so it sits along the bottom edge.
            if(developerSettings?.AppVersionOverlayEnabled ?? false)
            {
                content = FindViewById<ViewGroup>( global::Android.Resource.Id.Content );
                container = new RelativeLayout(this)
                {
                    LayoutParameters = new ViewGroup.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent )
                };
                container.SetGravity(GravityFlags.Bottom);

                content?.AddView(container);

                AppVersionOverlay overlay = new AppVersionOverlay(this);
                var overlayLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                overlay.LayoutParameters = overlayLayoutParams;

                container.AddView(overlay);
            }
        }

        /// <summary>
        /// Disposes the toolbar and the views this class kept. The ?. skips any that were never
        /// set, and each field gets back what DisposeSafe returns.
        /// </summary>
        protected override void CleanUp()
        {
            this.Toolbar = this.Toolbar?.DisposeSafe();
            this.content = this.content?.DisposeSafe();
            this.container = this.container?.DisposeSafe();
            this.mainView = this.mainView?.DisposeSafe();
        }

        /// <summary>
        /// Only layouts that contain a view with the toolbar id get an action bar.
        /// </summary>
        private void SetupToolbar()
        {
            Toolbar = FindViewById<FenrevioToolbar>( Resource.Id.toolbar );
            if (Toolbar != null )
            {
                SetActionBar( Toolbar );
            }
        }

        /// <summary>
        /// Skips the next main layout show animation and the next hide animation, one time each.
        /// </summary>
        public void SuppressMainLayoutAnimationsOnce()
        {
            suppressMainLayoutHideAnimation = true;
            suppressMainLayoutShowAnimation = true;
        }

        /// <summary>
        /// Runs the action on the UI thread. A null action is ignored, and exceptions are logged
        /// rather than passed on, so they cannot bring the app down.
        /// </summary>
        protected void SafeRunOnUiThread( Action action )
        {
            RunOnUiThread(
                () =>
                {

                    try
                    {
                        action?.Invoke();
                    }
                    catch( Exception exception )
                    {
                        Log.Error("MvxTrace", $@"{GetType( ).Name} - Error occurred when invoking action in {nameof( SafeRunOnUiThread )}", exception );
                    }
                }
            );
        }
        
        /// <summary>
        /// Caps the font scale at 1 by changing the given configuration in place. For example,
        /// FontScale 1.3 with Density 2.0 becomes FontScale 1, and ScaledDensity goes from 2.6 to
        /// 2.0. Scales of 1 or less are left alone. On API 25 and later CreateConfigurationContext
        /// is called; on earlier versions the base context's resources are updated directly.
        /// </summary>
        protected void AdjustFontScale( Configuration configuration )
        {
            Log.Info("Workout", $"AdjustFontScale: current={configuration?.FontScale}" +
                                $" metrics={Resources?.DisplayMetrics} build version={(int) Build.VERSION.SdkInt}" );

            if (configuration == null || !(configuration.FontScale > 1.0))
            {
                return;
            }
            configuration.FontScale = 1;
            var metrics = Resources?.DisplayMetrics;
            WindowManager?.DefaultDisplay?.GetMetrics(metrics);
            if (metrics != null)
            {
                metrics.ScaledDensity = configuration.FontScale * metrics.Density;

                if ((int) Build.VERSION.SdkInt >= 25)
                {
                    CreateConfigurationContext(configuration);
                }
                else
                {
                    BaseContext?.Resources?.UpdateConfiguration( configuration, metrics );
                }
            }
        }
    }

    /// <summary>
    /// Typed view of the same view model. The getter casts, so a view model of another type throws
    /// InvalidCastException, while null stays null.
    /// </summary>
    public abstract class BaseActivity<TViewModel> : BaseActivity
        where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => (TViewModel) base.ViewModel;
            set => base.ViewModel = value;
        }

        public BaseActivity( IntPtr handle, JniHandleOwnership transfer ) : base( handle, transfer )
        {
        }

        /// <summary>
        /// Chains to the parameterless base constructor, which resolves the services.
        /// </summary>
        public BaseActivity()
        {
        }
    }
}
