/*
 * Dashboard tiles are built entirely in code. The base tile stacks a title and a description in a
 * vertical content layout inside a FrameLayout, with a lock image layered over it. Subclasses add
 * their own views to that content layout: a type label at the top, stats, labels or Start buttons
 * below. Each public property writes straight to its view, so bindings can drive the tile. Tiles
 * made through the JNI-handle constructors build no child views.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;

namespace Wolf.Android.Views.Dashboard
{
    /// <summary>
    /// A tile of the no-wifi dashboard, bound to its DashboardTileModel (DashboardTileExtensions): title,
    /// description, a lock while the workout is not available to the user, and its background, from a URL or a
    /// drawable named by the model. WorkoutTileCategory names the tile's kind for analytics.
    /// </summary>
    public abstract class BaseDashboardTile : FrameLayout, IMvxBindingContextOwner
    {
        /// <summary>
        /// These are protected so that subclasses can insert their own views into content and
        /// restyle the title.
        /// </summary>
        protected readonly TextView titleView;
        protected readonly TextView descriptionView;
        protected readonly ImageView lockView;
        protected readonly LinearLayout content;
        private string backgroundResourceName;
        private bool nonPremium;

        protected BaseDashboardTile(Context context) : base(context)
        {
            // The binding context starts with no data context. Dispose clears its bindings.
            BindingContext = new MvxAndroidBindingContext(context, null);
            content = new LinearLayout(context) { Orientation = Orientation.Vertical };
            titleView = new TextView(context);
            descriptionView = new TextView(context);
            // The lock stays hidden until NonPremium is set to true.
            lockView = new ImageView(context) { Visibility = ViewStates.Gone };
            content.AddView(titleView);
            content.AddView(descriptionView);
            AddView(content);
            // The lock is added after the content, so the FrameLayout draws it on top of the text.
            AddView(lockView);
            // The whole tile receives taps, not only its text views.
            Clickable = true;
        }

        /// <summary>
        /// This constructor runs when the runtime wraps an existing Java object. It creates no
        /// child views, so the readonly view fields stay null on such an instance.
        /// </summary>
        protected BaseDashboardTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public string WorkoutTileCategory { get; set; }

        public string Title
        {
            get => titleView.Text;
            set => titleView.Text = value;
        }

        public string Description
        {
            get => descriptionView.Text;
            set => descriptionView.Text = value;
        }

        public bool NonPremium
        {
            get => nonPremium;
            set
            {
                nonPremium = value;
                // Gone rather than Invisible, so a hidden lock takes no space.
                lockView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>The image's address; the image itself is fetched by the platform's image loader.</summary>
        public string BackgroundUrl { get; set; }

        public string BackgroundResourceName
        {
            get => backgroundResourceName;
            set
            {
                backgroundResourceName = value;
                // The background is applied as soon as the name is set.
                SetBackgroundByName(value);
            }
        }

        protected void SetBackgroundByName(string name)
        {
            // A null or empty name leaves the current background as it is.
            if (string.IsNullOrEmpty(name))
                return;
            // GetIdentifier returns 0 when no drawable has that name, and then the background is
            // left unchanged. For example, "tile_bg" resolves to the id of the drawable of that
            // name in this package.
            var id = Context.Resources.GetIdentifier(name, "drawable", Context.PackageName);
            if (id != 0)
                SetBackgroundResource(id);
        }

        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared only on an explicit dispose, before the base releases the Java
            // peer.
            if (disposing)
                BindingContext?.ClearAllBindings();
            base.Dispose(disposing);
        }
    }

    /// <summary>A workout tile that also shows the workout's kind (Type) in its colour.</summary>
    public abstract class BaseTypedDashboardTile : BaseDashboardTile
    {
        protected readonly TextView typeView;

        protected BaseTypedDashboardTile(Context context) : base(context)
        {
            typeView = new TextView(context);
            // Index 0 puts the type above the title, so the order is type, title, description.
            content.AddView(typeView, 0);
        }

        protected BaseTypedDashboardTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Type
        {
            get => typeView.Text;
            set => typeView.Text = value;
        }

        public Color TypeColor
        {
            // The colour is rebuilt from the view's current ARGB text colour integer.
            get => new Color(typeView.CurrentTextColor);
            set => typeView.SetTextColor(value);
        }

        public Color TitleColor
        {
            get => new Color(titleView.CurrentTextColor);
            set => titleView.SetTextColor(value);
        }
    }

    /// <summary>The manual-workout tile: its label and start label both start a manual workout.</summary>
    public class ManualWorkoutTile : BaseDashboardTile
    {
        internal readonly TextView manualLabel;
        internal readonly TextView startLabel;

        public ManualWorkoutTile(Context context) : base(context)
        {
            manualLabel = new TextView(context);
            startLabel = new TextView(context);
            // These labels follow the description, giving the order title, description, manual
            // label, start label.
            content.AddView(manualLabel);
            content.AddView(startLabel);
        }

        protected ManualWorkoutTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string ManualText
        {
            get => manualLabel.Text;
            set => manualLabel.Text = value;
        }

        public string StartText
        {
            get => startLabel.Text;
            set => startLabel.Text = value;
        }
    }

    /// <summary>A program's tile.</summary>
    public class ProgramTile : BaseTypedDashboardTile
    {
        public ProgramTile(Context context) : base(context)
        {
        }

        protected ProgramTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// A recent workout's tile: its calories, time and distance, and a Start button on the large tile. The error
    /// background stands in while the image at BackgroundUrl cannot be had.
    /// </summary>
    public class DashboardTile : BaseTypedDashboardTile
    {
        private readonly TextView statsView;
        /// <summary>
        /// Each stat is kept in its own field because the single stats line is rebuilt from all of
        /// them together.
        /// </summary>
        private string calories, time, distanceUnit, errorBackgroundResourceName;
        private double distance;
        private bool largeTile;

        public DashboardTile(Context context) : base(context)
        {
            statsView = new TextView(context);
            // Start stays hidden unless LargeTile is set to true.
            Start = new Button(context) { Visibility = ViewStates.Gone };
            content.AddView(statsView);
            // The order inside content is type, title, description, stats, Start.
            content.AddView(Start);
        }

        protected DashboardTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Button Start { get; }

        public string CalorieUnit { get; set; }

        public bool LargeTile
        {
            get => largeTile;
            set
            {
                largeTile = value;
                Start.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public string Calories
        {
            get => calories;
            // Every stat setter rebuilds the whole line, so a stat that has not been set yet shows
            // as empty. CalorieUnit has no such side effect, so a new unit shows only after the
            // next stat change.
            set { calories = value; ShowStats(); }
        }

        public string Time
        {
            get => time;
            set { time = value; ShowStats(); }
        }

        public double Distance
        {
            get => distance;
            set { distance = value; ShowStats(); }
        }

        public string DistanceUnit
        {
            get => distanceUnit;
            set { distanceUnit = value; ShowStats(); }
        }

        public string ErrorBackgroundResourceName
        {
            get => errorBackgroundResourceName;
            set
            {
                errorBackgroundResourceName = value;
                // The error image is used only if, when it is assigned, no URL and no resource
                // name have been set. A resource name set later replaces it.
                if (string.IsNullOrEmpty(BackgroundUrl) && string.IsNullOrEmpty(BackgroundResourceName))
                    SetBackgroundByName(value);
            }
        }

        private void ShowStats()
        {
            // For example, "250", "kcal", "30:00", 3.456 and "km" give "250 kcal  30:00  3.46 km".
            // A distance of 3.0 prints as "3". The number is formatted in the current culture.
            statsView.Text = $"{Calories} {CalorieUnit}  {Time}  {Distance:0.##} {DistanceUnit}";
        }
    }

    /// <summary>The library's tile.</summary>
    public class LibraryTile : BaseDashboardTile
    {
        public LibraryTile(Context context) : base(context)
        {
        }

        protected LibraryTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>The favourites' tile.</summary>
    public class FavoritesTile : BaseDashboardTile
    {
        public FavoritesTile(Context context) : base(context)
        {
        }

        protected FavoritesTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    /// <summary>The draw-a-route tile, with its Start button.</summary>
    public class MapTile : BaseDashboardTile
    {
        public MapTile(Context context) : base(context)
        {
            // Unlike the DashboardTile's Start, this button is always visible.
            Start = new Button(context);
            content.AddView(Start);
        }

        protected MapTile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Button Start { get; }

        public string ButtonText
        {
            get => Start.Text;
            set => Start.Text = value;
        }
    }
}
