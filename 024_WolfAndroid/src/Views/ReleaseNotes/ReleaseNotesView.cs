/*
 * An activity that shows the release notes page in a WebView behind a loading view. The WebView
 * client calls LoadComplete to swap the loading view for the page. On a load error it calls
 * ErrorReceived, which shows a message and closes the view model once the message-shown event
 * fires.
 */
using System;
using Android.App;
using Android.Webkit;
using Android.Widget;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using System.Reactive.Linq;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.ReleaseNotes;

namespace Wolf.Android.Views.ReleaseNotes
{
    [Activity(Theme = "@style/SettingsTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ReleaseNotesView : BaseActivity<ReleaseNotesViewModel>
    {
        View loading;
        WebView webView;
        /// <summary>
        /// Created in ErrorReceived and disposed in Close.
        /// </summary>
        IDisposable messageShownSub;

        protected override int LayoutResId => Resource.Layout.release_notes_view;

        protected override void SetupView()
        {
            base.SetupView();
            Toolbar.TitleText = AppStrings.release_notes;

            loading = FindViewById<View>(Resource.Id.release_notes_loading);
            webView = FindViewById<WebView>(Resource.Id.release_notes_web_view);
            // The client is installed before LoadUrl so that the callbacks for this load reach
            // LoadComplete and ErrorReceived.
            webView.SetWebViewClient(new LoadCompleteWebClient(LoadComplete, ErrorReceived));
            webView.LoadUrl(ViewModel.ReleaseNotesUrl);

            using (var set = this.CreateBindingSet<ReleaseNotesView, ReleaseNotesViewModel>())
            {
                set.Bind(Toolbar.BackButton).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButton)).To(vm => vm.CloseViewModel);
                set.Apply();
            }
        }

        void LoadComplete()
        {
            // The loading view is removed from layout entirely, and the page is revealed only
            // after the load completes.
            loading.Visibility = global::Android.Views.ViewStates.Gone;
            webView.Visibility = global::Android.Views.ViewStates.Visible;
        }

        void ErrorReceived()
        {
            // The subscription is made before ShowMessage so the shown event raised for this
            // message is not missed. Close receives the event pattern argument and ignores it.
            messageShownSub = Observable.FromEventPattern(
                 h => OnMessageShown += h,
                 h => OnMessageShown -= h)
                                    .Subscribe(Close);
            ShowMessage(AppStrings.release_notes_error);
        }

        void Close(object _)
        {
            // Disposed first so that later message-shown events do not close the screen again.
            messageShownSub?.Dispose();
            // Does nothing if the view model or its command is null.
            ViewModel?.CloseViewModel?.SafeExecute();
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
