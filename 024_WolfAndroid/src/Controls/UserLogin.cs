/*
 * A header view that shows a user's first name next to a circular image. Init inflates login_title
 * into this layout and looks up both children. Setting User updates the name label and skips the
 * work when the new value equals the current one.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using fenreVio.Api.DataObjects;
using Refractored.Controls;
using LinearLayout = Android.Widget.LinearLayout;

namespace Wolf.Android.Controls
{
    public class UserLogin : LinearLayout
    {
        ImageView image;
        FenrevioTextView username;

        User _user;
        public User User
        {
            get { return _user; }
            set 
            {
                // A null user clears the name.
                if (Equals(value, _user))
                    return;

                _user = value;

                username.Text = _user?.Firstname;
            }
        }

        #region Constructors
        public UserLogin(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public UserLogin(Context context) : base(context)
        {
            Init(context);
        }

        public UserLogin(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public UserLogin(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context);
        }

        public UserLogin(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context);
        }
        #endregion

        private void Init(Context context)
        {
            var inflater = LayoutInflater.From(context);
            inflater.Inflate(Resource.Layout.login_title, this, true);

            // The inflate call must come before these lookups, because until then this view has no
            // children to find.
            image = FindViewById<CircleImageView>(Resource.Id.image);
            username = FindViewById<FenrevioTextView>(Resource.Id.username);
        }
    }
}
