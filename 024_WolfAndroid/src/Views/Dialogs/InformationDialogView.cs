/*
 * Shows a one-button information dialog: an image, a body message and an OK button, each bound to
 * InformationDialogViewModel. All content comes from the view model, and tapping OK runs its
 * OkTapped command.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Core.Interfaces;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.Models;
using Wolf.Core.ViewModels;
using Wolf.Core.Resources;
using System.Linq.Expressions;
using Wolf.Core.Util;
using Wolf.Android.Controls;

namespace Wolf.Android.Views.Dialogs
{
    public class InformationDialogView : BaseDialogFragment<InformationDialogViewModel>, IShowMessage
    {
        protected override int LayoutId
        {
            get { return Resource.Layout.dialog_information; }
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var bindingSet = this.CreateBindingSet<InformationDialogView, InformationDialogViewModel>();

            BasicImageView imageView = view.FindViewById<BasicImageView>(Resource.Id.imageViewController);
            // ImageSource is a string that StringToDrawableConverter turns into a drawable
            // resource id. The converter gets the image view's context, or null if the view is
            // missing.
            bindingSet.Bind(imageView).For(x => x.ResourceId).To(vm => vm.ImageSource)
                                          .WithConversion(new StringToDrawableConverter(imageView?.Context));

            TextView bodyText = view.FindViewById<TextView>(Resource.Id.bodyText);
            // OneWay, because the dialog only displays the message and never edits it.
            bindingSet.Bind(bodyText).For(x => x.Text).To(vm => vm.MessageDisplayString).OneWay();

            // Uses the fragment_clear_wod_delete_button id from the dialog_information layout.
            // Both its label and its click come from the view model.
            Button okButton = view.FindViewById<Button>(Resource.Id.fragment_clear_wod_delete_button);
            bindingSet.Bind(okButton).For(x => x.Text).To(vm => vm.OkButtonDisplayString).OneWay();
            bindingSet.Bind(okButton).For(okButton.ClickEvent()).To(vm => vm.OkTapped);
            bindingSet.Apply();
        }
    }
}
