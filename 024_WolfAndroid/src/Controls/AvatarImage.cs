using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using IAttributeSet = Android.Util.IAttributeSet;
using Android.Widget;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Android.Util;
using Splat;
using Wolf.Core.Util;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The picture of a user: their image, generated initials when they have none, the default icon when no user is
    /// set (made and cached by the app's avatar factory).
    /// </summary>
    [Register("wolf.android.controls.AvatarImage")]
    public class AvatarImage : ImageView
    {
        private const string Tag = nameof(AvatarImage);
        private User user;

        public AvatarImage(Context context) : base(context)
        {
        }

        public AvatarImage(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AvatarImage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public User User
        {
            get => user;
            set
            {
                user = value;
                _ = ShowAvatar(value);
            }
        }

        private async Task ShowAvatar(User forUser)
        {
            try
            {
                if (!Mvx.TryResolve(out IUserAvatarImage avatars) || !(avatars is UserAvatarImageFactory factory))
                    return;
                var image = await factory.UserAvatarImageForUser(forUser).ConfigureAwait(true);
                // A later user may have been set while this one's image was made.
                if (!ReferenceEquals(forUser, user) || image == null)
                    return;
                SetImageDrawable(image.ToNative());
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"Could not show the avatar: {ex.Message}", ex);
            }
        }
    }
}
