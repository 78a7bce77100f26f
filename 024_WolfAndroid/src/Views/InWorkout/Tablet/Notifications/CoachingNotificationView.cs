/*
 * A fragment that renders one coaching notification card. It binds its texts, visibilities, header
 * icon and arrow direction to the view model. It also turns raw touches into either a tap, which
 * runs ActionSelected, or a move, which dismisses the notification. The trainer avatar is
 * downloaded on a background task and then set on the main thread. Callers can await ViewCreated
 * to know that views and bindings exist before they call Init or ReloadNotificationData, which
 * forward a guid to the view model. CleanUp dismisses the notification and disposes every view
 * wrapper and the cached bitmap.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.Content.Resources;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Converters;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Xamarin.Essentials;
using MvvmCross.Plugins.Visibility;
using fenreVio.Logger.Android;
using MvvmCross.Platform.Converters;
using Shire.Core.ShireMvx;
using Shire.Core.Services.InAppNotifications;
using Shire.Android.Util;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public class CoachingNotificationView : BaseFragment<CoachingNotificationViewModel>, IAsyncViewCreator
    {
        /// <summary>
        /// Largest Down-to-Up distance, in touch coordinates, that still counts as a tap. For
        /// example, Down at (10,10) and Up at (14,15) gives sqrt(16+25) ≈ 6.4, which is a tap,
        /// while Up at (20,10) gives 10, which dismisses.
        /// </summary>
        private const double slop = 8.0;
        private const string Tag = "CoachingNotificationView";
        /// <summary>
        /// Holds the most recent Down position, and is mutated in place on each press.
        /// </summary>
        private PointF down = new PointF();

        private BasicImageView headerIcon;
        private BasicImageView arrowIcon;
        private BasicImageView trainerAvatar;
        private FenrevioTextView trainerName;
        private View littleCircle;
        private FenrevioTextView message;
        private BasicImageView messageIcon;
        private FenrevioTextView notificationTypeText;
        private FenrevioTextView actionItem;
        /// <summary>
        /// Completed with true at the end of OnViewCreated, without waiting for the avatar
        /// download.
        /// </summary>
        public TaskCompletionSource<bool> ViewCreated { get; set; } = new TaskCompletionSource<bool>();
        /// <summary>
        /// Once set, SetTrainingAvatar skips the download. It stays null when there is no URL or
        /// the download fails, and CleanUp disposes it.
        /// </summary>
        private Bitmap CachedTrainerBitmap { get; set; }

        public bool IsSystemNotification => ViewModel.IsSystemNotification;

        protected override int LayoutId => Resource.Layout.view_coaching_notification_tablet;

        private readonly SemaphoreSlim getTrainerImageLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Binding target for the view model's Arrow. The setter swaps the arrow drawable only for
        /// Left and Right, and any other value leaves the current drawable in place.
        /// </summary>
        public CoachingNotificationArrow Arrow
        {
            get => CoachingNotificationArrow.None;
            set
            {
                switch (value)
                {
                    case CoachingNotificationArrow.Left:
                        arrowIcon.ResourceId = Resource.Drawable.icon_notif_arrow_left;
                        break;
                    case CoachingNotificationArrow.Right:
                        arrowIcon.ResourceId = Resource.Drawable.icon_notif_arrow_right;
                        break;
                }
            }
        } 

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            trainerAvatar = view.FindViewById<BasicImageView>(Resource.Id.coaching_notification_trainer_avatar);
            trainerName = view.FindViewById<FenrevioTextView>(Resource.Id.coaching_notification_trainer_name);
            littleCircle = view.FindViewById<View>(Resource.Id.coaching_notification_circle);
            headerIcon = view.FindViewById<BasicImageView>(Resource.Id.coaching_notification_header_icon);
            arrowIcon = view.FindViewById<BasicImageView>(Resource.Id.coaching_notification_arrow_icon);
            message = view.FindViewById<FenrevioTextView>(Resource.Id.coaching_notification_title);
            messageIcon = view.FindViewById<BasicImageView>(Resource.Id.coaching_notification_icon);
            notificationTypeText = view.FindViewById<FenrevioTextView>(Resource.Id.coaching_notification_name);
            actionItem = view.FindViewById<FenrevioTextView>(Resource.Id.coaching_notification_action_item);

            //Bindings for better performance
            var set = this.CreateBindingSet<CoachingNotificationView, CoachingNotificationViewModel>();

            set.Bind(notificationTypeText).For(x => x.Text).To(vm => vm.NotificationType);

            set.Bind(trainerAvatar).For(x => x.Visibility).To(vm => vm.IsAlertNotification).
                WithConversion(new InvertedVisibilityGoneValueConverter());

            set.Bind(trainerName).For(x => x.Text).To(vm => vm.HeaderTitle);

            set.Bind(littleCircle).For(x => x.Visibility).To(vm => vm.IsAlertNotification).
                WithConversion(new VisibilityGoneValueConverter(false));

            // Binds the fragment's own Arrow property one way, so view-model changes call the
            // setter above and nothing is written back.
            set.Bind(this).For(x => x.Arrow).To(vm => vm.Arrow).OneWay();

            set.Bind(message).For(x => x.Text).To(vm => vm.Message);

            set.Bind(actionItem).For(x => x.Visibility).To(vm => vm.IsActionVisible).
                WithConversion(new VisibilityGoneValueConverter(false));

            set.Bind(actionItem).For(x => x.Text).To(vm => vm.ActionMessage);

            set.Bind(arrowIcon).For(x => x.Visibility).To(vm => vm.IsArrowVisible).
                WithConversion(new VisibilityGoneValueConverter(false));

            // The header icon's drawable resource is chosen from TriggerType by the converter.
            set.Bind(headerIcon).For(x => x.ResourceId).To(vm => vm.TriggerType).
                WithConversion(new CoachingNotificationIconTypeConverter());

            set.Apply();
                        
            // Unsubscribing first prevents a second HandleTouch subscription on the same view,
            // which would process each touch twice.
            View.Touch -= HandleTouch;
            View.Touch += HandleTouch;
            // Fire-and-forget, so that the avatar download does not delay OnViewCreated. Download
            // errors are caught inside SetupCoachImage.
            _ = Task.Run(async () =>
            {
                await SetTrainingAvatar(ViewModel.IsSystemNotification).ConfigureAwait(false);
            });

            ViewCreated.SetResult(true);
        }

        private void HandleTouch(object s, View.TouchEventArgs e)
        {
            // On release, the Down point is compared with the Up point to tell a tap from a drag.
            if (e.Event.Action == MotionEventActions.Up)
            {
                float deltaX = down.X - e.Event.GetX();
                float deltaY = down.Y - e.Event.GetY();
                double distance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                if (distance < slop)
                {
                    // A tap runs the action command with no parameter and consumes the event. Any
                    // longer movement dismisses the notification instead.
                    ViewModel.ActionSelected.Execute(null);
                    e.Handled = true;
                }
                else
                {
                    ViewModel?.DismissNotification();
                }
            }
            else if (e.Event.Action == MotionEventActions.Down)
            {
                down.X = e.Event.GetX();
                down.Y = e.Event.GetY();
            }
        }

        private async Task SetupCoachImage()
        {
            // Without a URL nothing is downloaded, and the bitmap stays as it was, so the
            // anonymous avatar is used.
            if (!string.IsNullOrEmpty(ViewModel.TrainerImageUrl.Value))
            {
                // GetDimension returns a float pixel size, which is truncated to int for both the
                // width and the height of the download.
                var trainerAvatarSize = Resources.GetDimension(Resource.Dimension.coaching_notification_trainer_avatar_size);
                try
                {
                    this.CachedTrainerBitmap = await ImageUtil.DownloadImage(ViewModel.TrainerImageUrl.Value, (int)trainerAvatarSize, (int)trainerAvatarSize);
                }
                catch (Exception ex)
                {
                    // Leaving the bitmap null on failure makes SetTrainingAvatar fall back to the
                    // anonymous avatar.
                    CachedTrainerBitmap = null;
                    fenreVio.Logger.Log.Error("Images", $"Exception thrown and caught while downloading trainer image. {ex}");
                }
            }
        }

        /// <summary>
        /// Downloads the trainer image only if none is cached. It uses the anonymous avatar for
        /// system notifications or when no bitmap exists, and otherwise wraps the cached bitmap.
        /// </summary>
        public async Task SetTrainingAvatar(bool isSystemNotification)
        {
            if (CachedTrainerBitmap == null)
            {
                await SetupCoachImage();
            }

            Drawable notificationImage = null;
            if (isSystemNotification || CachedTrainerBitmap == null)
            {
                notificationImage = ResourcesCompat.GetDrawable(this.Resources, Resource.Drawable.anon_trainer_avatar, null);
            }
            else
            {
                notificationImage = new BitmapDrawable(Resources, CachedTrainerBitmap);
            }

            // The drawable is applied on the main thread because this method runs from a
            // background task. The null-conditional covers CleanUp having cleared trainerAvatar
            // before the posted action runs.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.trainerAvatar?.SetImageDrawable(notificationImage);
            });
        }

        public async Task Init(string guid)
        {
            await base.ViewModel.Init(guid);
        }

        public async Task ReloadNotificationData(string guid)
        {
            await ViewModel.ReloadNotificationContent(guid);
        }

        /// <summary>
        /// Disposes the view model separately from CleanUp, so the caller decides when that
        /// happens.
        /// </summary>
        public void ViewModelDispose()
        {
            this.ViewModel.Dispose();
        }

        protected override void CleanUp()
        {
            // The notification is dismissed before the views are released.
            ViewModel?.DismissNotification();
            
            trainerAvatar?.Dispose();
            trainerAvatar = null;

            headerIcon?.Dispose();
            headerIcon = null;

            arrowIcon?.Dispose();
            arrowIcon = null;

            trainerName?.Dispose();
            trainerName = null;

            littleCircle?.Dispose();
            littleCircle = null;

            message?.Dispose();
            message = null;

            messageIcon?.Dispose();
            messageIcon = null;

            notificationTypeText?.Dispose();
            notificationTypeText = null;

            actionItem?.Dispose();
            actionItem = null;

            CachedTrainerBitmap?.Dispose();
            CachedTrainerBitmap = null;

            // The fragment's View may already be gone here, so the touch handler is detached only
            // when it still exists.
            if (View != null)
                View.Touch -= HandleTouch;
        }
    }
}
