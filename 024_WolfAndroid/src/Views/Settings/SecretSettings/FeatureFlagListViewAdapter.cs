/*
 * Feature flag list for the secret settings screen. The adapter builds each row as a
 * FeatureFlagToggleListItem and assigns the row model as its DataContext. Each row inflates its
 * own template and creates an MvvmCross binding context. It binds the flag name, a two-way switch
 * for the enabled state, and a click on the whole row to ToggleFeature. Disposing a row clears its
 * bindings.
 */
using System;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using Android.Runtime;
using Android.Content;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Android.Widget;
using Android.Media;
using static Android.Widget.RelativeLayout;
using MvvmCross.Binding.BindingContext;
using Android.Views;
using MvvmCross.Platform;
using System.Linq.Expressions;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Android.Text;
using Android.Support.V7.Widget;
using Wolf.Core.Services;
using Android.Graphics.Drawables;
using Android.App;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    internal class FeatureFlagListViewAdapter : MvxListViewAdapter<FeatureFlagToggleModel>
    {
        /// <summary>
        /// Constructor used by the Xamarin runtime when it wraps an existing Java object.
        /// </summary>
        public FeatureFlagListViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// The layout passed to the base is not what rows display, because CreateViewBasedOnInfo
        /// ignores templateId and each row inflates its own template.
        /// </summary>
        public FeatureFlagListViewAdapter(Context context, MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext) : base(context, bindingContext, Resource.Layout.user_profile_metric_cell) { }

        protected override MvvmCross.Binding.Droid.Views.IMvxListItemView CreateViewBasedOnInfo(FeatureFlagToggleModel dataContext, int templateId)
        {
            return new FeatureFlagToggleListItem(Context) { DataContext = dataContext };
        }
    }

    public class FeatureFlagToggleListItem : RelativeLayout, IMvxListItem
    {
        IMvxBindingContext _bindingContext;
        public IMvxBindingContext BindingContext
        {
            get { return _bindingContext; }
            set => _bindingContext = value;
        }
        public int TemplateId => Resource.Layout.feature_flag_toggle_list_view_item;

        /// <summary>
        /// Reads and writes go straight to the binding context, and reassigning the same model is
        /// skipped. Instances built through the JNI constructor never run Init, so _bindingContext
        /// is null for them.
        /// </summary>
        public object DataContext
        {
            get
            {
                return _bindingContext.DataContext;
            }
            set
            {
                if (_bindingContext.DataContext == value)
                {
                    return;
                }
                _bindingContext.DataContext = value;
            }
        }

        public FeatureFlagToggleListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FeatureFlagToggleListItem(Context context) : base(context)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(TemplateId, this, true);

            var tvFlagName = FindViewById<FenrevioTextView>(Resource.Id.tv_flag_name);
            var switchIsEnabled = FindViewById<SwitchCompat>(Resource.Id.switch_is_enabled);
            // Taps do not toggle the switch directly. The row's click runs ToggleFeature, and the
            // switch follows IsFeatureEnabled through its binding.
            switchIsEnabled.Clickable = false;

            // Requires the context to implement IMvxLayoutInflaterHolder, otherwise the cast
            // throws. It must be assigned before CreateBindingSet, which binds through this item's
            // BindingContext.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            var set = this.CreateBindingSet<FeatureFlagToggleListItem, FeatureFlagToggleModel>();

            set.Bind(tvFlagName)
                .For(x => x.Text)
                .To(vm => vm.FeatureFlagName);

            set.Bind(switchIsEnabled)
                .For(x => x.Checked)
                .To(vm => vm.IsFeatureEnabled)
                .TwoWay();

            set.Bind(view)
                .For(MvxBindingHelpers.ClickEvent(view))
                .To(vm => vm.ToggleFeature);

            set.Apply();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Clears bindings so that the view model no longer updates a disposed view.
            _bindingContext?.ClearAllBindings();
        }
    }
}
