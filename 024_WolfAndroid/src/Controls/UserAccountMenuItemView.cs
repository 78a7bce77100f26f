using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Api.DataObjects;
using Shire.Android.Util;
using Wolf.Core.Controls.NavigationDrawer;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// One account slot of the accounts drawer: the user's picture and name, a description under it
    /// (hidden while empty) and an icon at the end (a checkmark or the switch button). The row is the
    /// click target. (UserAccountMenuItem, the name the drawer's view gives it, is now the accounts
    /// list's row holder.)
    /// </summary>
    [Register("wolf.android.controls.UserAccountMenuItemView")]
    public class UserAccountMenuItemView : LinearLayout
    {
        private AvatarImage avatar;
        private TextView titleView;
        private TextView descriptionView;
        private ImageView rightImage;
        private User user;
        private UserViewRightImageType rightImageType;

        public UserAccountMenuItemView(Context context) : base(context)
        {
            Initialize(context);
        }

        public UserAccountMenuItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        protected UserAccountMenuItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The account shown: its picture and full name (empty while none).</summary>
        public User User
        {
            get => user;
            set
            {
                user = value;
                avatar.User = value;
                titleView.Text = value == null ? string.Empty : (string.IsNullOrWhiteSpace(value.FullName) ? value.Username : value.FullName);
            }
        }

        /// <summary>Hidden while empty.</summary>
        public string DescriptionText
        {
            get => descriptionView.Text;
            set
            {
                descriptionView.Text = value;
                descriptionView.Visibility = string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>None hides the icon; the others show the drawable named by ToAssetName.</summary>
        public UserViewRightImageType RightImageType
        {
            get => rightImageType;
            set
            {
                rightImageType = value;
                if (value == UserViewRightImageType.None)
                {
                    rightImage.Visibility = ViewStates.Gone;
                    return;
                }
                rightImage.Visibility = ViewStates.Visible;
                rightImage.SetImageResource(ImageUtil.GetImageResourceFromName(global::Android.App.Application.Context, value.ToAssetName()));
            }
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Horizontal;
            Clickable = true;

            avatar = new AvatarImage(context);
            var texts = new LinearLayout(context) { Orientation = Orientation.Vertical };
            titleView = new TextView(context);
            descriptionView = new TextView(context) { Visibility = ViewStates.Gone };
            rightImage = new ImageView(context) { Visibility = ViewStates.Gone };

            texts.AddView(titleView);
            texts.AddView(descriptionView);
            AddView(avatar);
            AddView(texts, new LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f));
            AddView(rightImage);
        }
    }
}
