/*
 * Shows a tappable follow-state button, with an icon and a message, driven by a
 * FollowMessageViewModel. Init inflates the layout into the control, caches the icon and text
 * views, and creates a binding context whose bindings are held back until a DataContext is set.
 * The bindings then drive visibility, the icon (through the FollowButtonType setter), the message
 * text and the click command. Once the control is attached to a window, it enlarges its hit area
 * through a TouchDelegate on its parent.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using static Shire.Core.Services.InAppNotifications.FollowNotificationData;

namespace Wolf.Android.Controls
{
    public class FollowButton : ConstraintLayout, IMvxBindingContextOwner
    {
        BasicImageView followIcon;
        FenrevioTextView followText;

        /// <summary>
        /// Backing field for FollowButtonType; the property setter also swaps the icon.
        /// </summary>
        FollowNotificationType _followButtontype;

        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>
        /// Assigns to the binding context only when a different object is given, so setting the
        /// same object again leaves the existing bindings untouched.
        /// </summary>
        public object DataContext
        {
            get => BindingContext.DataContext;
            set
            {
                if (BindingContext.DataContext != value)
                {
                    BindingContext.DataContext = value;
                }
            }
        }

        public FollowNotificationType FollowButtonType
        {
            get => _followButtontype;
            set
            {
                _followButtontype = value;

                // Types not listed in the switch leave this at 0, and 0 is then assigned to the
                // icon unchanged.
                var resourceId = 0;

                switch (_followButtontype)
                {
                    case FollowNotificationType.Follower:
                        resourceId = Resource.Drawable.Follow_Follow;
                        break;
                    case FollowNotificationType.Following:
                        resourceId = Resource.Drawable.Follow_Following;
                        break;
                    case FollowNotificationType.FollowingRequest:
                        resourceId = Resource.Drawable.Follow_RequestPending;
                        break;
                    case FollowNotificationType.FollowNewRequest:
                        resourceId = Resource.Drawable.Follow_Request_New;
                        break;
                    case FollowNotificationType.FollowRequestApproved:
                        resourceId = Resource.Drawable.Follow_RequestApproved;
                        break;
                    default:
                        break;
                }

                // Runs on every set, even when the type is the same as before.
                followIcon.ResourceId = resourceId;
            }
        }

        public FollowButton(Context context) : base(context)
        {
            Init(context);
        }

        /// <summary>
        /// Runtime constructor for wrapping an existing Java peer; it does not call Init, so no
        /// views or binding context are set up here.
        /// </summary>
        protected FollowButton(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        void Init(Context context)
        {
            // With attachToRoot true the returned view is this control itself, so the lookups
            // below search its inflated children.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.InWorkoutFollowLayout, this, true);
            ClipToOutline = true;

            followIcon = view.FindViewById<BasicImageView>(Resource.Id.followIcon);
            followIcon.SetImageResource(2131231599);
            followText = view.FindViewById<FenrevioTextView>(Resource.Id.FollowText);

            // The hosting Context must implement IMvxLayoutInflaterHolder, or this cast throws.
            BindingContext = new MvxAndroidBindingContext(Context, (MvvmCross.Binding.Droid.Views.IMvxLayoutInflaterHolder)Context, null);
            // DelayBind holds BindProperties back until a DataContext is assigned.
            BindingContext.DelayBind(BindProperties);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Done here rather than in Init because the parent that will own the TouchDelegate is
            // only known after attachment.
            ExpandTouchArea(this);
        }

        void BindProperties()
        {
            var bindingSet = this.CreateBindingSet<FollowButton, FollowMessageViewModel>();

            // Visibility follows IsMessageVisible one way through the converter, so the whole
            // button can be hidden by the view model.
            bindingSet.Bind(this).For(x => x.Visibility).To(vm => vm.IsMessageVisible).OneWay().WithConversion(new VisibilityGoneValueConverter(false));

            // Feeds NotificationType into the FollowButtonType setter, which picks the icon.
            bindingSet.Bind(this).For(x => x.FollowButtonType).To(vm => vm.NotificationType);

            bindingSet.Bind(followText).For(x => x.Text).To(vm => vm.Message);

            // Clicks on the control invoke the ActionSelected command.
            bindingSet.Bind(this).For(MvxBindingHelpers.ClickEvent(this)).To(vm => vm.ActionSelected);

            bindingSet.Apply();
        }

        void ExpandTouchArea(View view)
        {
            View parent = (View)view.Parent;
            // Posted so that it runs after layout, when GetHitRect reports the real laid-out
            // bounds.
            parent.Post(() =>
            {
                var rect = new Rect();
                view.GetHitRect(rect);

                // GetDimension returns pixels as a float, truncated here; if Units_2 resolved to
                // 16px, a 100x40 hit rect would grow to 132x72.
                int size = (int)Resources.GetDimension(Resource.Dimension.Units_2);

                rect.Top -= size;
                rect.Left -= size;
                rect.Bottom += size;
                rect.Right += size;

                // A parent holds one TouchDelegate, so this replaces any delegate another child
                // set on the same parent.
                parent.TouchDelegate = new TouchDelegate(rect, view);
            });


        }
    }
}
