/*
 * Shows the accounts as a horizontal list with manage and refresh buttons, revealing them with a
 * staged fade-in. SetupView hides the header, list and buttons, binds them, and starts the header
 * fade, keeping its animator for disposal. When the header fade ends, OnAnimationEnd awaits
 * tcsAnimation, which the IsCollectionLoaded setter completes once the view model reports the
 * collection loaded, and then fades the list and buttons in. CleanUp detaches the adapter,
 * disposes the views and header animator, and drops the task, so loads reported later no longer
 * trigger the fade.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Android.Dialogs.Shop;
using Wolf.Android.Views;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.AccountSelection;
using Xamarin.Essentials;
using static Shire.Android.Controls.MvxBindingHelpers;

namespace Wolf.Android.Settings.AccountSelection
{
    [Activity(Theme = "@style/SelectAccountTheme.Light",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    public class AccountSelectionView : BaseActivity<AccountSelectionViewModel>
    {
        private FenrevioTextView headerText;
        private MvxRecyclerView users;
        private FenrevioButton buttonManageAccounts;
        private FenrevioButton buttonRefreshUsers;
        /// <summary>
        /// Completed by the IsCollectionLoaded setter and awaited in OnAnimationEnd; it is nulled
        /// after the fade runs or on CleanUp, so the fade happens at most once.
        /// </summary>
        private TaskCompletionSource<bool> tcsAnimation = new TaskCompletionSource<bool>();

        private bool isCollectionLoaded = default;

        protected override int LayoutResId => Resource.Layout.activity_account_selection;

        private const long HeaderStartDelay = 500;
        private const long CardLoadStartDelay = 200;

        /// <summary>
        /// Kept so CleanUp can dispose the header animator along with the views.
        /// </summary>
        private ViewPropertyAnimator headerAnimator;

        public bool IsCollectionLoaded
        {
            get { return isCollectionLoaded; }
            set
            {
                isCollectionLoaded = value;

                // Only true completes the task; TrySetResult ignores repeats, and false alone
                // leaves a pending fade waiting.
                if (value)
                    tcsAnimation?.TrySetResult(value);
            }
        }

        protected override void SetupView()
        {
            base.SetupView();

            headerText = FindViewById<FenrevioTextView>(Resource.Id.account_selection_header_text);
            headerText.Alpha = 0;

            buttonManageAccounts = FindViewById<FenrevioButton>(Resource.Id.button_manage_accounts);
            buttonManageAccounts.Alpha = 0;

            buttonRefreshUsers = FindViewById<FenrevioButton>(Resource.Id.button_refresh_users);
            buttonRefreshUsers.Alpha = 0;

            headerText.Text = AppStrings.settings_account_selection_header;
            buttonManageAccounts.Text = AppStrings.settings_manage_accounts.ToUpper();
            buttonRefreshUsers.Text = AppStrings.settings_account_selection_refresh_user;

            users = FindViewById<MvxRecyclerView>(Resource.Id.users);

            users.SetLayoutManager(new LinearLayoutManager(this, (int)Orientation.Horizontal, false));

            // Each account card comes from an adapter built on this activity's binding context and
            // is laid out in one horizontal row.
            users.Adapter = new AccountSelectionAdapter(BindingContext as IMvxAndroidBindingContext);

            users.Alpha = 0;

            DoBindingSet();

            var headerDuration = Resources.GetInteger(Resource.Integer.animation_duration_button_press);
            // The header fades in after 500 ms over the button-press duration resource; its end
            // triggers OnAnimationEnd.
            headerAnimator = headerText?.Animate()
                                        .Alpha(1)
                                        .SetDuration(headerDuration)
                                        .SetStartDelay(HeaderStartDelay)
                                        .SetListener(new AnimatorListener(null, OnAnimationEnd ));
               
        }

        private void DoBindingSet()
        {
            var set = this.CreateBindingSet<AccountSelectionView, AccountSelectionViewModel>();


            set.Bind(users).For(v => v.ItemsSource).To(vm => vm.ItemCollection);
            set.Bind(this).For(v => v.IsCollectionLoaded).To(vm => vm.IsCollectionLoaded);

            set.Bind(buttonManageAccounts).For(buttonManageAccounts.ClickEvent()).To(x => x.OpenManageAccountsCommand);
            set.Bind(buttonRefreshUsers).For(buttonRefreshUsers.ClickEvent()).To(x => x.RefreshUsersCommand);
            // The refresh button is shown or hidden from IsRefreshUsersAvailable through the gone
            // converter, independently of its fade-in alpha.
            set.Bind(buttonRefreshUsers).For("Visibility").To(vm => vm.IsRefreshUsersAvailable).WithConversion(new VisibilityGoneValueConverter(invert:false), null);

            set.Bind(this).For("Message").To(vm => vm.ToastMessage);

            set.Apply();
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            // Clean-up order: detach the list's adapter, dispose the views and animator, then drop
            // the task so a load reported later no longer reaches the fade.
            users?.SetAdapter(null);

            headerText?.Dispose();

            buttonManageAccounts?.Dispose();

            buttonRefreshUsers?.Dispose();

            headerAnimator = headerAnimator.DisposeSafe();

            tcsAnimation = null;
        }

        private async void OnAnimationEnd(Animator animation)
        {
            // Continues only while the task exists and has completed with true. If the collection
            // was already loaded, the await returns immediately; otherwise this waits for the
            // setter.
            if (tcsAnimation?.Task is not null && await tcsAnimation?.Task)
            {
                // The list and both buttons fade in together after 200 ms over the input duration
                // resource, and then the task is cleared so later animation ends skip this block.
                var headerDuration = Resources.GetInteger(Resource.Integer.animation_duration_input);
                users?.Animate()
                      .Alpha(1)
                      .SetDuration(headerDuration)
                      .SetStartDelay(CardLoadStartDelay)
                      .SetListener(null);

                buttonManageAccounts?.Animate()
                        ?.Alpha(1)
                        .SetDuration(headerDuration)
                        ?.SetStartDelay(CardLoadStartDelay)
                        .SetListener(null);

                buttonRefreshUsers?.Animate()
                        ?.Alpha(1)
                        .SetDuration(headerDuration)
                        ?.SetStartDelay(CardLoadStartDelay)
                        .SetListener(null);

                tcsAnimation = null;
            }
        }
    }
}
