/*
 * Sets up full-screen web view activities with a close button bound to the view model's
 * CloseViewModel command. It also provides a helper that watches global layout passes to detect
 * the soft keyboard. The helper compares the visible display frame's bottom against the root view
 * height. It then either resizes the first child of a container or only reports keyboard state to
 * the view model. The activity disposes that helper in CleanUp.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views
{
    public abstract class BaseFullScreenWebViewView<TBaseWebViewViewModel> : BaseWebViewView<TBaseWebViewViewModel>
        where TBaseWebViewViewModel : BaseWebViewViewModel, IDisposable
    {
        protected override int LayoutResId => Wolf.Resource.Layout.layout_webview_full_screen;

        /// <summary>
        /// Points at the same container id that the keyboard helper uses by default.
        /// </summary>
        protected override int? MainLayoutId => Wolf.Resource.Id.PageWrapper;

        /// <summary>
        /// Released and cleared in CleanUp, after the base cleanup runs.
        /// </summary>
        protected AndroidBug5497WorkaroundForXamarinAndroid AssistActivity { get; set; }

        /// <summary>
        /// Subclasses can return false to keep the close button hidden.
        /// </summary>
        protected virtual bool ShowWhoopsViewCloseButton => true;

        protected override void OnCreate(Bundle bundle)
        {
            // This is actually a full screen activity, but the css from the webpage is missing some positions, so this initial
            // hide is needed for it to look right.
            base.OnCreate(bundle);
            SetupWebView(false);

            if (ShowWhoopsViewCloseButton)
            {
                SetupWhoopsViewCloseButton();
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            AssistActivity?.Dispose();
            AssistActivity = null;
        }

        void SetupWhoopsViewCloseButton()
        {
            // Either the button is made visible or the lookup yields null. The binding below wires
            // its click to CloseViewModel.
            var button = FindViewById<ImageButton>(Wolf.Resource.Id.Close);

            if (button is not null)
            {
                button.Visibility = ViewStates.Visible;
            }

            var bindingSet = this.CreateBindingSet<BaseFullScreenWebViewView<TBaseWebViewViewModel>, BaseWebViewViewModel>();

            _ = bindingSet.Bind(button)
                          .For(MvxBindingHelpers.ClickEvent(button))
                          .To(vm => vm.CloseViewModel);

            bindingSet.Apply();
        }
    }

    public sealed class AndroidBug5497WorkaroundForXamarinAndroid : IDisposable
    {
        BaseWebViewViewModel viewModel;
        readonly View mChildOfContent;
        int usableHeightPrevious = 0;
        ViewGroup.LayoutParams relativeLayoutParams;
        ViewGroup content;
        Rect r;
        readonly bool shouldResizeNatively;

        /// <summary>
        /// Construction subscribes to layout events immediately, so callers must Dispose the result
        /// to unsubscribe.
        /// </summary>
        public static AndroidBug5497WorkaroundForXamarinAndroid AssistActivity(Activity activity, BaseWebViewViewModel model, bool shouldResizeNatively = true, int layoutId = 0)
        {
            return new AndroidBug5497WorkaroundForXamarinAndroid(activity, model, shouldResizeNatively, layoutId);
        }

        ViewTreeObserver viewTreeObserver => mChildOfContent?.ViewTreeObserver;

        AndroidBug5497WorkaroundForXamarinAndroid(Activity activity, BaseWebViewViewModel model, bool shouldResizeNatively = true, int layoutId = 0)
        {
            viewModel = model;
            this.shouldResizeNatively = shouldResizeNatively;
            // A layoutId of 0 selects the PageWrapper container.
            layoutId = layoutId == 0 ? Wolf.Resource.Id.PageWrapper : layoutId;
            content = (ViewGroup)activity.FindViewById(layoutId);
            // Only the container's first child is resized, so the layout must put the content
            // there.
            mChildOfContent = content.GetChildAt(0);
            var observer = mChildOfContent.ViewTreeObserver;

            if (observer is not null)
            {
                observer.GlobalLayout -= OnGlobalLayout;
                // Removing the handler before adding it avoids a double subscription on the same
                // observer.
                observer.GlobalLayout += OnGlobalLayout;
            }

            // These layout params are held and edited directly, so a height set later takes effect
            // on RequestLayout.
            relativeLayoutParams = mChildOfContent.LayoutParameters;
            // Seeding the previous height means the first layout pass does not register a change.
            usableHeightPrevious = ComputeUsableHeight();
        }

        void OnGlobalLayout(object sender, EventArgs e)
        {
            PossiblyResizeChildOfContent();
        }

        void PossiblyResizeChildOfContent()
        {
            try
            {
                int usableHeightNow = ComputeUsableHeight();
                int absDifference = Math.Abs(usableHeightNow - usableHeightPrevious);
                // Changes of 150 pixels or less are ignored as noise. The stored height is still
                // updated below.
                if (absDifference > 150)
                {
                    int rootHeight = mChildOfContent.RootView.Height;
                    int usableHeightSansKeyboard = rootHeight;
                    int heightDifference = usableHeightSansKeyboard - usableHeightNow;
                    // The keyboard is assumed shown when more than a quarter of the root height is
                    // covered. Example: root 2000, usable now 1200 gives a difference of 800,
                    // which exceeds 500. The height becomes 1200 and UpdateKeyboardState(true,
                    // 800) is called. When usable returns to 2000 the difference is 0, so the
                    // height becomes 2000 and the state is false.
                    if (heightDifference > (usableHeightSansKeyboard / 4))
                    {
                        // keyboard probably just became visible
                        if (shouldResizeNatively)
                        {
                            relativeLayoutParams.Height = usableHeightSansKeyboard - heightDifference;
                        }

                        viewModel.UpdateKeyboardState(true, heightDifference);
                    }
                    else
                    {
                        // keyboard probably just became hidden
                        if (shouldResizeNatively)
                        {
                            relativeLayoutParams.Height = usableHeightSansKeyboard;
                        }

                        viewModel.UpdateKeyboardState(false, 0);
                    }

                    mChildOfContent.RequestLayout();
                }

                // Updated on every pass, so the 150-pixel check compares consecutive layouts
                // rather than the original height.
                usableHeightPrevious = usableHeightNow;
            }
            catch (ObjectDisposedException e)
            {
                Log.Error("WebView", "Error accessing object that has already been disposed",  e);
            }
        }

        int ComputeUsableHeight()
        {
            r = new Rect();
            mChildOfContent.GetWindowVisibleDisplayFrame(r);
            // Bottom of the visible window frame, which moves up when the keyboard covers the
            // lower part.
            return r.Bottom;
        }

        public void Dispose()
        {
            try
            {
                if (viewTreeObserver is not null)
                {
                    // The observer is read again here, since the one captured at construction may
                    // no longer be the view's current one.
                    viewTreeObserver.GlobalLayout -= OnGlobalLayout;
                }
            }
            catch (ObjectDisposedException e)
            {
                Log.Error("WebView", "Error accessing object that has already been disposed", e);
            }

            viewModel = null;
            relativeLayoutParams?.Dispose();
            relativeLayoutParams = null;
            content?.Dispose();
            content = null;
            r?.Dispose();
            r = null;
        }
    }
}
