/*
 * Runs the map search toolbox: a text field with an autocomplete dropdown of location predictions,
 * a clear button, a progress bar and a map tools button, all driven by view model bindings. Typed
 * text goes two-way to SearchText. Results come back through UpdateSearchResults, which refills
 * the adapter and sizes the dropdown and its shadow to the number of rows. The focus flag drives
 * OnBoolChanged, which moves focus and hides the keyboard. Tint requests from the view model
 * switch the tools icon and colour, but only once the four-argument Setup has stored the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using static fenreVio.Api.Google.PlaceAutoComplete;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using Prediction = fenreVio.Api.Google.PlaceAutoComplete.Prediction;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Shire.Core.Converters;
using Shire.Core.Maps;
using Wolf.Android.Bindings;
using Wolf.Android.Controls.DrawMap;
using Wolf.Android.Services.Theme;
using Wolf.Android.Views.DrawMap;
using Wolf.Core.Interfaces;
using Wolf.Core.Resources;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.DrawMap;
using Exception = Java.Lang.Exception;

namespace Wolf.Android.Controls
{
    public class DrawMapSearchBar : BaseDrawMapToolBox, IUpdateSearchResults, IOnBoolChanged
    {
        /// <summary>
        /// Feeds rows to the dropdown. Count and GetItem are overridden to read Results, so
        /// whatever list SetList last supplied decides what is shown.
        /// </summary>
        public class LocationResultsAdapter : ArrayAdapter, IFilterable
        {
            private int ItemLayoutId => Resource.Layout.drawmapsearchbar_item;

            public List<LocationResultsJavaObj> Results { get; private set; }
            public override int Count => Results.Count;

            public LocationResultsAdapter(Context context, int textViewResourceId, List<LocationResultsJavaObj> resultsList) :
                base(context, textViewResourceId, resultsList)
            {
                this.Results = resultsList;
            }

            /// <summary>
            /// Keeps the given list by reference and notifies the dropdown so it redraws with the
            /// new rows.
            /// </summary>
            public void SetList(List<LocationResultsJavaObj> res)
            {
                Results = res;
                NotifyDataSetChanged();
            }

            /// <summary>
            /// Ids are just positions, so they do not stay stable when SetList swaps the list.
            /// </summary>
            public override long GetItemId(int position)
            {
                return position;
            }

            /// <summary>
            /// Reuses convertView when the list hands one back and otherwise inflates the item
            /// layout without attaching it, then writes the prediction's description into the text
            /// view.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                try
                {
                    if (convertView == null)
                    {
                        convertView = LayoutInflater.From(Context).Inflate(ItemLayoutId, parent, false);
                    }

                    LocationResultsJavaObj prediction = this.GetItem(position) as LocationResultsJavaObj;
                    convertView.FindViewById<FenrevioTextView>(Resource.Id.drawmapsearchbar_item_resulttext).Text =
                        prediction.Results.Description;
                }
                catch (Exception e)
                {
                    fenreVio.Logger.Log.Trace("DrawMap", e.Message);
                }

                return convertView;
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return Results[position];
            }
        }
        
        private ImageButton mapTools;
        private ProgressBar searchProgress;
        private ImageButton clearSearchButton;
        
        /// <summary>
        /// Pixel sizes read once in SetupViews; UpdateSearchResults uses them to size the dropdown
        /// and inset its shadow layer.
        /// </summary>
        private int itemHeight;
        private int shadowHeight;
        private int bottomGradientLeftRight;
        private bool isMapToolsVisible;
        /// <summary>
        /// Set only by the four-argument Setup; while it is null, tint requests are ignored.
        /// </summary>
        private DrawMapViewModel viewModel;
        private LocationResultsAdapter Adapter;
        
        public DrawMapAutoComplete InputEditText { get; private set; }
        
        private IMvxInteraction<object> _updateMapToolsTintColor;

        protected override int LayoutId => Resource.Layout.drawmapsearchbar;
        protected override int ShowAnimationId => Resource.Animation.slide_down;
        protected override int HideAnimationId => Resource.Animation.slide_up;
        
        /// <summary>
        /// Turns HasSearchValue into a view visibility for the clear button.
        /// </summary>
        private readonly MvxVisibilityValueConverter visibilityConverter = new MvxVisibilityValueConverter();
        
        /// <summary>
        /// Optional background taken from the styled attribute; when it is null,
        /// UpdateSearchResults falls back to a drawable resource.
        /// </summary>
        private LayerDrawable searchBackground;
        
        public DrawMapSearchBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer){}
        public DrawMapSearchBar(Context context) : base(context) {}
        public DrawMapSearchBar(Context context, IAttributeSet attrs) : base(context, attrs) {}
        public DrawMapSearchBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {}

        public IMvxInteraction<object> UpdateMapToolsTintColor
        {
            get => _updateMapToolsTintColor;
            // Detaches the handler from the previous interaction before attaching it to the new
            // one, so a replaced interaction no longer triggers tint updates.
            set
            {
                if (_updateMapToolsTintColor != null)
                    _updateMapToolsTintColor.Requested -= OnUpdateMapToolsTintColor;
                
                _updateMapToolsTintColor = value;
                _updateMapToolsTintColor.Requested += OnUpdateMapToolsTintColor;
            }
        }
        
        /// <summary>
        /// Stores the view model that OnUpdateMapToolsTintColor reads and then runs the base setup.
        /// </summary>
        public void Setup(DrawMapView view, DrawMapBindingSetWrapper bindingSet, IMap map, DrawMapViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.Setup(view, bindingSet, map);
        }

        protected override void SetupViews()
        {
            // TypedArray is a pooled resource, so it is recycled as soon as the background has
            // been read.
            TypedArray a = Context.ObtainStyledAttributes(Resource.Styleable.DrawMapSearchBar);
            if (a != null)
            {
                this.searchBackground = a.GetDrawable(Resource.Styleable.DrawMapSearchBar_SearchBarBackground) as LayerDrawable;
                a.Recycle();
            }

            InputEditText = FindViewById<DrawMapAutoComplete>(Resource.Id.inputEditText);
            InputEditText.Hint = AppStrings.search_locations;

            clearSearchButton = FindViewById<ImageButton>(Resource.Id.drawmapsearchbar_clear);

            mapTools = FindViewById<ImageButton>(Resource.Id.drawmapsearchbar_maptools);

            searchProgress = FindViewById<ProgressBar>(Resource.Id.drawmapsearchbar_progress);

            // The adapter starts with an empty list and is filled later by UpdateSearchResults.
            Adapter = new LocationResultsAdapter(Context, Resource.Layout.drawmapsearchbar_item, new List<LocationResultsJavaObj>());
            
            InputEditText.Adapter = Adapter;

            var resources = Context.Resources;

            // A negative offset moves the dropdown left by the Margin_Large size.
            InputEditText.DropDownHorizontalOffset = -resources.GetDimensionPixelSize(Resource.Dimension.Margin_Large);

            // Treated as the height of one dropdown row in the height calculation in
            // UpdateSearchResults.
            itemHeight = resources.GetDimensionPixelSize(Resource.Dimension.Size_XXLarge);
            shadowHeight = resources.GetDimensionPixelSize(Resource.Dimension.TranslationZ_Small);
            bottomGradientLeftRight = resources.GetDimensionPixelSize(Resource.Dimension.Margin_Small);
        }

        protected override void AddBindings(DrawMapBindingSetWrapper bindingSet)
        {
            bindingSet.Bind(mapTools).For(mapTools.ClickEvent())
                .To(vm => vm.MapBuilderToolsButtonTapped);
            
            bindingSet.Bind(this).For(v => v.UpdateMapToolsTintColor)
                .To(vm => vm.UpdateMapToolsTintColor).OneWay();

            // Two-way, so typing updates SearchText and view model changes rewrite the field.
            bindingSet.Bind(InputEditText).For(x => x.TextWithCursorHack)
                .To(x => x.SearchText).TwoWay();

            // When the search input field is focused, we need to show the keyboard and show the list containing the results if there are any
            bindingSet.Bind(this).For("OnBoolChanged").To(x => x.SearchInputFieldFocused);
            bindingSet.Bind(this).For("UpdateSearchResults").To(x => x.SearchResults);

            // The progress bar is shown and hidden through its alpha, using a bool-to-float
            // converter built with 1 and 0.
            bindingSet.Bind(searchProgress).For(v => v.Alpha)
                .To(vm => vm.CurrentTextSearching)
                .WithConversion(new BoolToFloatValueConverter(1, 0));
            
            // Pressing enter and the SearchComplete event both run SearchCurrentText.
            bindingSet.Bind(InputEditText).For("OnEnterClickedEvent").To(vm => vm.SearchCurrentText);
            // Picking a row in the dropdown centres the map on that result.
            bindingSet.Bind(InputEditText).For(x => x.ItemClick).To(vm => vm.CenterMapAtSearchResult);
            bindingSet.Bind(InputEditText).For("SearchComplete").To(vm => vm.SearchCurrentText);

            bindingSet.Bind(clearSearchButton).For(clearSearchButton.ClickEvent()).To(vm => vm.ClearSearchText);
            bindingSet.Bind(clearSearchButton).For(x => x.Visibility).To(vm => vm.HasSearchValue)
                .WithConversion(visibilityConverter);
        }

        /// <summary>
        /// Wraps each prediction in a LocationResultsJavaObj for the Java-side adapter and then
        /// resizes the dropdown. The same LayerDrawable is changed in place on every call, so each
        /// call overwrites the inset left by the one before.
        /// </summary>
        public void UpdateSearchResults(List<Prediction> results)
        {
            Adapter.SetList(results.Select(x => new LocationResultsJavaObj(x)).ToList());

            // Uses the styled background when there is one and otherwise loads a drawable
            // resource; either way it is cast to LayerDrawable.
            var imageBitmap = (LayerDrawable)(searchBackground ?? (LayerDrawable)ContextCompat.GetDrawable(Context, Resource.Drawable.common_google_signin_btn_text_dark_normal_background));
            Drawable gradientDrawable = imageBitmap.FindDrawableByLayerId(Resource.Id.searchbar_dropshadow);
            
            int gradientLayerIndex = 0;

            // SetLayerInset takes a layer index, so the shadow layer found by id is matched by
            // reference to get its index. If no layer matches, the index stays 0 and the first
            // layer gets the inset.
            for (int i = 0; i < imageBitmap.NumberOfLayers; i++)
            {
                Drawable drawable = imageBitmap.GetDrawable(i);
                if (drawable == gradientDrawable)
                {
                    gradientLayerIndex = i;
                    break;
                }
            }
            
            // Left, top, right and bottom insets: the top inset pushes the shadow below the last
            // row. With itemHeight 56 and 3 results, the top inset is 168.
            imageBitmap.SetLayerInset(gradientLayerIndex, this.bottomGradientLeftRight, this.itemHeight * results.Count, this.bottomGradientLeftRight, 0);
            
            InputEditText.SetDropDownBackgroundDrawable(imageBitmap);
            
            // have to calculate the dropdown height on the fly since we need to get both the number of results and the height of the text views
            InputEditText.DropDownHeight = (itemHeight * results.Count) + shadowHeight;
        }

        //Have to do manually in lieu of the lack of data binding.
        private void OnUpdateMapToolsTintColor(object sender, MvxValueEventArgs<object> e)
        {
            if (viewModel == null)
                return;

            if (Mvx.TryResolve(out IAndroidThemeService themeService))
            {
                // Hidden tools show abc_tools, tinted light orange only in a light theme; in a
                // dark variant no colour filter is set on this path.
                if (viewModel.IsMapToolsHidden.Value)
                {
                    mapTools.SetImageResource(Resource.Drawable.abc_tools);
    
                    if (!themeService.IsCurrentThemeDarkVariant())
                        mapTools.SetColorFilter(Context.GetColorCompat(Resource.Color.izix_light_orange));
                }
                else
                {
                    // Enabled tools show abc_toolsenabled, tinted brand orange in a light theme
                    // and cyan in a dark variant.
                    mapTools.SetImageResource(Resource.Drawable.abc_toolsenabled);
                    
                    if (!themeService.IsCurrentThemeDarkVariant())
                    {
                        mapTools.SetColorFilter(Context.GetColorCompat(Resource.Color.brand_orange));
                    }
                    else
                    {
                        mapTools.SetColorFilter(Context.GetColorCompat(Resource.Color.cyan));
                    }
                }
            }
        }
        
        /// <summary>
        /// Driven by SearchInputFieldFocused. False clears focus and hides the soft keyboard using
        /// the field's window token; true only requests focus.
        /// </summary>
        public void OnBoolChanged(bool isFocused)
        {
            if (!isFocused)
            {
                InputEditText.ClearFocus();
                var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(InputEditText.WindowToken, HideSoftInputFlags.None);

                return;
            }

            InputEditText.RequestFocus();
        }

        /// <summary>
        /// Passes the show and hide lifecycle on to the input field after the base toolbox has
        /// handled it.
        /// </summary>
        public override void OnShown()
        {
            base.OnShown();
            InputEditText.OnShown();
        }
        
        public override void OnHidden()
        {
            base.OnHidden();
            InputEditText.OnHidden();
        }
        
        private bool disposed = false;
        /// <summary>
        /// The input field is disposed and cleared only on the first managed dispose. The flag is
        /// set on every path, including the finalizer path, and the base dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed & disposing)
            {
                InputEditText?.Dispose();
                InputEditText = null;
            }

            disposed = true;
            
            base.Dispose(disposing);
        }
    } 
}
