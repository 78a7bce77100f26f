/*
 * Acts as a RecyclerView holder for one account row in the navigation drawer, bound to a
 * UserAccountMenuItemModel. The constructor finds the avatar, the title and description texts, and
 * the right-side image in the item view. SetupBindings links them to the model, shows the
 * description only when the model has one, and sends row clicks to the model's command.
 * RightImageType is a bindable property that shows or hides the right image.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Converters;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Shire.Android.Util;
using Wolf.Core.Controls.NavigationDrawer;

namespace Wolf.Android.Controls
{
    public class UserAccountMenuItem : Wolf.Android.Views.BaseMvxRecyclerViewHolder<UserAccountMenuItem, UserAccountMenuItemModel>
	{
		readonly FenrevioTextView titleTextView, descriptionTextView;
		readonly AvatarImage Avatar;
		readonly View itemView;
        BasicImageView RightImage;
        UserViewRightImageType _rightImageType;
        public UserViewRightImageType RightImageType {
            get => _rightImageType;
            // The None value hides the image. Any other value is turned into a drawable name with
            // ToAssetName, then loaded through the application context.
            set {
                _rightImageType = value;

                if (value == UserViewRightImageType.None) {
                    RightImage.Visibility = ViewStates.Gone;
                } else {
                    RightImage.Visibility = ViewStates.Visible;
                    var imageResourceName = value.ToAssetName();
                    RightImage.SetImageResource(ImageUtil.GetImageResourceFromName(global::Android.App.Application.Context, imageResourceName));
                }
            }

        }

		public UserAccountMenuItem(View itemView,
			IMvxAndroidBindingContext context)
			: base(itemView, context) {
			this.itemView = itemView;
            Avatar = itemView.FindViewById<AvatarImage>(Resource.Id.avatarImage);
            titleTextView = itemView.FindViewById<FenrevioTextView>(Resource.Id.titleText);
			descriptionTextView = itemView.FindViewById<FenrevioTextView>(Resource.Id.descriptionText);
			RightImage = itemView.FindViewById<BasicImageView>(Resource.Id.rightImage);
		}

		protected override void SetupBindings(MvxFluentBindingDescriptionSet<UserAccountMenuItem, UserAccountMenuItemModel> bindingSet) {
			// Builds and applies its own binding set for this holder and this model type. The
			// bindingSet parameter is not used here.
			var set = this.CreateBindingSet<UserAccountMenuItem, UserAccountMenuItemModel>();
			set.Bind(titleTextView).For(v => v.Text).To(vm => vm.UserTitle);
			set.Bind(descriptionTextView).For(v => v.Text).To(vm => vm.DescriptionText);
			// MvxVisibilityValueConverter turns HasDescription into a view visibility, so the
			// description is shown when it is true.
			set.Bind(descriptionTextView).For(v => v.Visibility).To(vm => vm.HasDescription).WithConversion(new MvxVisibilityValueConverter());
			set.Bind(Avatar).For(v => v.User).To(vm => vm.ItemUser);
			set.Bind(this).For(v => v.RightImageType).To(vm => vm.RightImageType);
			// Binds a click anywhere on the row to the model's SelectedCommand.
			set.Bind(this).For(MvxBindingHelpers.ClickEvent(itemView)).To(vm => vm.SelectedCommand);
			set.Apply();
		}

	}
}
