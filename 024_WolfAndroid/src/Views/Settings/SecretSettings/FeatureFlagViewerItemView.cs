/*
 * Read-only row for a feature flag viewer list. It inflates its own template, creates an MvvmCross
 * binding context from the host context, and binds the name and value texts one-way to a
 * FeatureFlagViewerItemViewModel. DataContext forwards to that context, and disposal clears the
 * bindings.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Shire.Android.Controls;
using System.Linq.Expressions;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.ViewModels.Settings.SecretSettings;

namespace Wolf.Android.Views.Settings.SecretSettings
{
    public class FeatureFlagViewerItemView : RelativeLayout, IMvxListItem
    {
        IMvxBindingContext _bindingContext;
        public IMvxBindingContext BindingContext
        {
            get { return _bindingContext; }
            set => _bindingContext = value;
        }

        public int TemplateId => Resource.Layout.feature_flag_viewer_list_view_item;

        /// <summary>
        /// Forwards to the binding context and skips reassigning the same model. This needs Init to
        /// have run, which the JNI constructor does not do.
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

        public FeatureFlagViewerItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FeatureFlagViewerItemView(Context context) : base(context)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            var view = LayoutInflater.From(context).Inflate(TemplateId, this, true);
            var tvFlagName = FindViewById<FenrevioTextView>(Resource.Id.tv_flag_name);
            var tvFlagValue = FindViewById<FenrevioTextView>(Resource.Id.tv_flag_value);

            // The host context must implement IMvxLayoutInflaterHolder or the cast throws. It is
            // created before the binding set because the set binds through BindingContext.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            var set = this.CreateBindingSet<FeatureFlagViewerItemView, FeatureFlagViewerItemViewModel>();

            // Both bindings are one-way: the row only displays the flag and never writes back to
            // the model.
            set.Bind(tvFlagName)
                .For(v => v.Text)
                .To(vm => vm.FlagName);

            set.Bind(tvFlagValue)
                .For(v => v.Text)
                .To(vm => vm.FlagValue);

            set.Apply();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Runs after the base disposal and clears the bindings, so model changes no longer
            // reach the released views.
            _bindingContext?.ClearAllBindings();
        }
    }
}
