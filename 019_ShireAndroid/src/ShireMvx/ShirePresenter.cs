/*
 * Routes navigation and dialog requests for a single-activity-at-a-time Android app. Show drops
 * repeats seen recently, adds a fragment into the screen on top when its FragmentPresentation
 * parent matches, closes dialogs when the screen changes, and then branches on presentation keys:
 * a child fragment or a dialog is added to the current activity when it already has the right
 * type, otherwise a new activity is started with intent extras and the current one finished.
 * ShowDialog tracks one visible dialog in currentDialogViewModelName and, when asked to show
 * safely, queues later dialogs in dialogQueue. Close dismisses the fragment, dialog or activity
 * behind a view model and then shows the next queued dialog.
 */
using System.Collections.Concurrent;
using System;
using System.Reflection;
using Newtonsoft.Json;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using Shire.Core.PresentationFilters;
using Shire.Core.ShireMvx.PresentationHints;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Android.ShireMvx.MvxBaseModified;
using System.Linq;
using fenreVio.Logger;
using AndroidX.Fragment.App;
using Intent = Android.Content.Intent;

namespace Shire.Android.ShireMvx
{
    public abstract class ShirePresenter : MvxAndroidViewPresenter, IDialogPresenter
	{
        /// <summary>
        /// The first four names are matched as lowercase substrings in
        /// AttemptingToShowMultipleDialogs; the last two are compared exactly with type-name
        /// segments in Show.
        /// </summary>
        private const string BleScanningName = "BleScanning";
        private const string BleFoundName = "BleFoundViewModel";
        private const string RestartDialogName = "RestartDialogViewModel";
        private const string FanVolumeName = "FanVolumeDialogViewModel";
        private const string AccountSelectionName = "AccountSelectionViewModel";
        private const string ScreenSaverName = "ScreenSaverDialogViewModel";

		protected Assembly ViewModelAssembly { get; private set; }
		/// <summary>
		/// View model of the current activity when it is a ShireActivity holding a
		/// ShireBaseViewModel, otherwise null.
		/// </summary>
		public ShireBaseViewModel CurrentMainViewModel => (Activity as ShireActivity)?.ViewModel as ShireBaseViewModel;

		/// <summary>
		/// Holds dialogs requested with showSafely while another dialog is visible;
		/// ProcessDialogQueue takes one per close and CloseDialogs empties it.
		/// </summary>
		private readonly ConcurrentQueue<DialogPresentationRequest> dialogQueue =
		    new ConcurrentQueue<DialogPresentationRequest>();

		protected readonly IViewTypeLookup viewTypeLookup;
		protected readonly ValidPresenterRequestHelper dialogViewModelRequestHelper;
		protected readonly ValidPresenterRequestHelper viewModelRequestHelper;
		/// <summary>
		/// Full type name of the dialog view model last shown, or null when none is tracked as
		/// visible.
		/// </summary>
		private string currentDialogViewModelName;

		protected ShirePresenter(IViewTypeLookup viewTypeLookup, Assembly viewModelAssembly)
		{
			this.viewTypeLookup = viewTypeLookup;
			ViewModelAssembly = viewModelAssembly;
			// Separate helpers keep dialog recency and screen recency apart, so showing a dialog
			// does not make a screen request look like a repeat.
			dialogViewModelRequestHelper = new ValidPresenterRequestHelper(viewModelAssembly);
			viewModelRequestHelper = new ValidPresenterRequestHelper(viewModelAssembly);
		}

		public void ShowDialog<TDialogViewModel>
		    (IMvxBundle init = null, bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
        {
            ShowDialog(typeof(TDialogViewModel).FullName, init, showSafely, arbitraryData, cancelOnBackgroundTap);
        }

		public void ShowDialog<TDialogViewModel, TInit>
		    (TInit init, bool showSafely = false, object arbitraryData = null)
		{
			// The init object is flattened to a property dictionary for the bundle;
			// cancelOnBackgroundTap is left at its default of false here.
			var mvxBundle = new MvxBundle(init.ToSimplePropertyDictionary());
			ShowDialog<TDialogViewModel>(mvxBundle, showSafely, arbitraryData);
		}

		public void ShowDialog(string dialogFragmentViewModel, IMvxBundle init = null,
			bool showSafely = false, object arbitraryData = null, bool cancelOnBackgroundTap = false)
		{
		    var activity = Activity as ShireActivity;
            // Requests are dropped, not queued, unless the current activity's ShireBaseViewModel
            // reports IsVisible true.
            if ((activity?.ViewModel as ShireBaseViewModel)?.IsVisible != true)
            {
                return;
            }

            // Only safe requests wait behind an open dialog; a request without showSafely goes
            // ahead even when a dialog is already tracked.
            if (showSafely && currentDialogViewModelName != null)
			{
			    // Some duplicates are discarded outright instead of queued, see
			    // AttemptingToShowMultipleDialogs.
			    if (AttemptingToShowMultipleDialogs(dialogFragmentViewModel))
			    {
			        return;
			    }

				EnqueueDialog(dialogFragmentViewModel, init, arbitraryData, cancelOnBackgroundTap);
				Log.Trace("Navigation", $"A dialog - {currentDialogViewModelName} - is already visible, " +
					$"enqueuing dialog {dialogFragmentViewModel}");
				return;
			}
            // The presentation filters (the view-model overrides) may show another dialog in its place.
            dialogFragmentViewModel = Mvx.Resolve<IPresentationFilterResolver>().OnShowing(
                new MvxViewModelRequest(ViewModelAssembly.GetType(dialogFragmentViewModel), init, null)).ViewModelType.FullName;
            Log.Trace("Navigation", $"Showing dialog {dialogFragmentViewModel}");

			// The type is looked up again from the name the filters returned, so the view and
			// recency record belong to the dialog actually shown.
			var viewModelType = ViewModelAssembly.GetType(dialogFragmentViewModel);
			var view = viewTypeLookup.GetDialogFragmentType(viewModelType).FullName;
			dialogViewModelRequestHelper.UpdateLastShown(viewModelType);
			
			activity?.CreateTargetDialogFragment(view, dialogFragmentViewModel, null, init, arbitraryData, cancelOnBackgroundTap);
            // Recorded after creation, so a queued request shown later becomes the tracked current
            // dialog.
            currentDialogViewModelName = dialogFragmentViewModel;
		}

        /// <summary>
        /// Only called while a dialog is tracked. Returns true for a second BLE scan or found
        /// dialog over either of those, e.g. "X.BleFoundViewModel" over "X.BleScanningViewModel",
        /// and for any fan volume or restart dialog request. Comparison is case-insensitive.
        /// </summary>
        private bool AttemptingToShowMultipleDialogs(string dialogViewModelTypeName)
        {
            string bleScanName = BleScanningName.ToLower();
            string bleFoundName = BleFoundName.ToLower();
            string restartDialogName = RestartDialogName.ToLower();
            string fanVolumeName = FanVolumeName.ToLower();

            bool attemptingMultipleBleDialogsInARow = 
                (dialogViewModelTypeName.ToLower().Contains(bleScanName) || dialogViewModelTypeName.ToLower().Contains(bleFoundName)) &&
                  (currentDialogViewModelName.ToLower().Contains(bleScanName) || currentDialogViewModelName.ToLower().Contains(bleFoundName));
            bool attemptingMultipleFanVolumeDialogs = dialogViewModelTypeName.ToLower().Contains(fanVolumeName);
            bool attemptingToShowRestartDialogAgain = dialogViewModelTypeName.ToLower().Contains(restartDialogName);

            return attemptingMultipleBleDialogsInARow || attemptingMultipleFanVolumeDialogs || attemptingToShowRestartDialogAgain;
        }

        private void EnqueueDialog(string dialogViewModelTypeName, IMvxBundle init, object arbitraryData, bool cancelOnBackgroundTap)
	    {
	        // Stores every ShowDialog argument except showSafely, which ProcessDialogQueue passes
	        // as true when replaying.
	        DialogPresentationRequest request = new DialogPresentationRequest
	        {
	            DialogViewModelTypeName = dialogViewModelTypeName,
	            Bundle = init,
	            ArbitraryData = arbitraryData,
	            CancelOnBackgroundTap = cancelOnBackgroundTap
	        };

			dialogQueue.Enqueue(request);
	    }

		protected void ProcessDialogQueue(string closedViewModelName)
	    {
            // The tracked name is cleared only when the closed view model is that dialog; closing
            // anything else leaves the queue waiting.
            if (closedViewModelName == currentDialogViewModelName)
                currentDialogViewModelName = null;

            if (currentDialogViewModelName != null || dialogQueue.Count <= 0)
                return;

            DialogPresentationRequest request;
            // Takes one request per call; if ShowDialog then drops it, for example while the
            // screen is not visible, it is not put back.
            if (dialogQueue.TryDequeue(out request) && request != null)
	        {
	            ShowDialog(request.DialogViewModelTypeName, request.Bundle, true, request.ArbitraryData, request.CancelOnBackgroundTap);
	        }
	    }

        public bool IsDialogShown<TDialogViewModel>()
        {
            var name = typeof(TDialogViewModel).FullName;
            return IsDialogShown(name);
        }

        public bool IsDialogShown(string dialogFragmentViewModel)
		{
			var mvxActivity = (Activity as ShireMvxFragmentActivity);
			// The activity is cast to ShireMvxFragmentActivity here, and the fragment is found by
			// the same tag ShireDialogFragmentUtil gives dialogs.
			var fragment = mvxActivity?.SupportFragmentManager?.FindFragmentByTag(ShireDialogFragmentUtil.GetTag(dialogFragmentViewModel));
			var viewModelType = ViewModelAssembly.GetType(dialogFragmentViewModel);
			// True if a tagged fragment exists or the dialog helper reports the type as recently
			// shown, so a dialog still being created also counts.
			return fragment != null || dialogViewModelRequestHelper.WasRecentlyShown(viewModelType);
		}

		public TDialogViewModel CurrentDialogViewModel<TDialogViewModel>() where TDialogViewModel : ShireBaseViewModel
		{
			var name = typeof(TDialogViewModel).FullName;
			var mvxActivity = (Activity as ShireMvxFragmentActivity);
			// Null when no activity, no tagged fragment, or a view model of another type.
			var viewModel = (mvxActivity?.SupportFragmentManager?.FindFragmentByTag(ShireDialogFragmentUtil.GetTag(name)) as ShireDialogFragment)?.ViewModel;
			return viewModel as TDialogViewModel;
		}

		public override void Show(MvxViewModelRequest request)
		{
		    // Repeat requests made soon after are dropped unless they replace dialog content.
		    if (request?.PresentationValues?.ContainsKey("replaceDialogContent") != true &&
                viewModelRequestHelper.WasRecentlyShown(request))
            {
                return;
            }

		    // The whole request is serialized only to trace it.
		    var jsonRequest = JsonConvert.SerializeObject(request);
		    Log.Trace("Navigation","Navigating with request data " + jsonRequest);

			// A fragment whose FragmentPresentation names the screen on top as its parent is added into that screen.
			var fragmentType = viewTypeLookup?.GetFragmentType(request.ViewModelType);
			// Only a fragment whose declared parent equals the current main view model's type
			// takes this shortcut; those requests return before being recorded as shown.
			var parentType = fragmentType?.GetCustomAttribute<FragmentPresentationAttribute>()?.ParentType;
			if (parentType != null && parentType == CurrentMainViewModel?.GetType())
			{
				(Activity as ShireActivity)?.CreateTargetFragment(fragmentType.FullName, request.ViewModelType.FullName, parentType.FullName, new MvxBundle(request.ParameterValues));
				return;
			}

			// Navigating to a different screen closes all dialogs and empties the queue, except
			// when a screen saver dialog is open and the target is AccountSelectionViewModel; then
			// only the tracked name is cleared, leaving the dialog and queue in place.
			if (request.ViewModelType != (Activity as ShireActivity)?.ViewModel?.GetType())
		    {
		        Log.Trace("Navigation",$"Navigating from: {(Activity as ShireActivity)?.ViewModel?.GetType().Name} to: {request.ViewModelType.Name}, closing all dialogs.");
		        if (currentDialogViewModelName == null ||
		            (currentDialogViewModelName.Split('.').Last() != ScreenSaverName ||
		             request.ViewModelType.Name != AccountSelectionName))
		        {
		            CloseDialogs();
		        }
		        else
		        {
				    currentDialogViewModelName = null;
		        }
            }

			// Recorded after the repeat check, so the next identical request counts as recent.
			viewModelRequestHelper.UpdateLastShown(request);
			// childViewModel names a fragment to host inside the requested screen's activity.
			if (request?.PresentationValues?.ContainsKey("childViewModel") == true)
			{
				var nestedViewModelName = request.PresentationValues["childViewModel"];
				var viewModelType = ViewModelAssembly.GetType(nestedViewModelName);
				var view = viewTypeLookup?.GetFragmentType(viewModelType).FullName;
				var activityType = viewTypeLookup?.GetActivityType(request.ViewModelType);
                
                // Only update the ontop activity (not a new one), as this will cause a new
                // BaseActivity to be launched - resulting in two BaseActivity's in the backstack.
                if (Activity != null && Activity.GetType() == activityType)
                {
					var activity = Activity as ShireActivity;
					activity?.CreateTargetFragment(view, nestedViewModelName, request?.ViewModelType?.FullName, new MvxBundle(request.ParameterValues));
                    return;
                }

			    // Otherwise the requested activity is started with the child fragment's view, view
			    // model, parent and JSON parameters as extras.
			    var intent = CreateIntentForRequest(request);
				intent.PutExtra("ExtraTargetFragmentViewModel", nestedViewModelName);
				intent.PutExtra("ExtraTargetFragmentView", view);
				intent.PutExtra("ExtraParentFragmentViewModel", request?.ViewModelType?.FullName);
				intent.PutExtra("ExtraTargetFragmentViewModelParameters", JsonConvert.SerializeObject(request.ParameterValues));

			    ShowActivity(request, intent);
                return;
            }

		    // dialogViewModel names a dialog to open over the requested screen's activity.
		    if (request?.PresentationValues?.ContainsKey("dialogViewModel") == true)
			{
				var dialogViewModelName = request.PresentationValues["dialogViewModel"];
				var viewModelType = ViewModelAssembly.GetType(dialogViewModelName);
				var view = viewTypeLookup.GetDialogFragmentType(viewModelType).FullName;
				var activityType = viewTypeLookup.GetActivityType(request.ViewModelType);

                // Only update the ontop activity (not a new one), as this will cause a new
                // BaseActivity to be launched - resulting in two BaseActivity's in the backstack.
                if (Activity != null && Activity.GetType() == activityType)
                {
                    var activity = Activity as ShireActivity;
                    // Without replaceDialogContent a new dialog fragment is created; with it, the
                    // key's value names a view model whose fragment replaces the open dialog's
                    // content.
                    if (request?.PresentationValues?.ContainsKey("replaceDialogContent") == false)
                    {
                        activity?.CreateTargetDialogFragment(view, dialogViewModelName, request?.ViewModelType?.FullName,
                            new MvxBundle(request.ParameterValues),
                            null);
                        return;
                    }

                    var innerViewModelName = request.PresentationValues["replaceDialogContent"];
                    var innerViewModelType = ViewModelAssembly.GetType(innerViewModelName);
                    var innerView = viewTypeLookup.GetFragmentType(innerViewModelType).FullName;
                    activity?.ReplaceDialogFragmentContent(innerView, innerViewModelName, viewModelType.FullName,
                        new MvxBundle(request.ParameterValues), null);

                    return;
                }

                // A different activity is needed, so the dialog's view, view model, parent and
                // parameters travel as intent extras.
                var i = CreateIntentForRequest(request);
                i.PutExtra("ExtraTargetDialogFragmentViewModel", dialogViewModelName);
                i.PutExtra("ExtraTargetDialogFragmentView", view);
                i.PutExtra("ExtraParentFragmentViewModel", request.ViewModelType?.FullName);
                i.PutExtra("ExtraTargetFragmentViewModelParameters", JsonConvert.SerializeObject(request.ParameterValues));

                ShowActivity(request, i);

                return;
            }

            if (request?.PresentationValues?.ContainsKey("dismissChildren") == true)
			{
				(Activity as IDismissible)?.Dismiss();
				return;
			}

			// Flags are not set here; ShowActivity adds them because the same key is present.
			if (request?.PresentationValues?.ContainsKey("clearAllButRequested") == true)
			{
				ClearAllAndShowActivity(request);
				return;
			}

			base.Show(request);
		}

		/// <summary>
		/// Clears all stacked activities before showing the newly requested activity. 
		/// </summary>
		/// <param name="request"></param>
		private void ClearAllAndShowActivity(MvxViewModelRequest request)
		{
			var intent = CreateIntentForRequest(request);
			ShowActivity(request, intent);
		}

        /// <summary>
        /// Closes all dialogs, clears the current dialog view model name and empties the dialog queue.
        /// </summary>
        private void CloseDialogs()
        {
            currentDialogViewModelName = null;
            dialogQueue.Clear();
            (Activity as ShireActivity)?.CloseAllDialogs();
        }

        private void ShowActivity(MvxViewModelRequest request, Intent intent)
        {
            // With clearAllButRequested, NewTask, ClearTask and ClearTop clear the task before the
            // new activity starts, and a fade transition replaces the default animation.
            bool revertTransitionAnimations = request?.PresentationValues?.ContainsKey("clearAllButRequested") == true;

            if (revertTransitionAnimations)
            {
                intent.AddFlags(global::Android.Content.ActivityFlags.NewTask |
                                global::Android.Content.ActivityFlags.ClearTask |
                                global::Android.Content.ActivityFlags.ClearTop);
            }

            base.Show(intent);

            // The current activity is finished in every case, so only the newly started one
            // remains on top.
            Activity?.Finish();

            if (revertTransitionAnimations)
            {
                // Supress animations
                Activity?.OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
            }
        }

		public override void ChangePresentation(MvxPresentationHint hint)
		{
			// ClearDialogsPresentationHint is consumed here; all other hints go to the base.
			if (hint is ClearDialogsPresentationHint)
			{
                CloseDialogs();
				return;
			}

			base.ChangePresentation(hint);
		}

		public override void Close(IMvxViewModel viewModel)
		{
		    try
		    {
		        var dismissibleActivity = Activity as ShireActivity;
		        // A null view model throws here and is logged by the general catch below.
		        var type = viewModel.GetType();

		        Log.Trace("Navigation", $"ShirePresenter closing view model {type.FullName}");

		        // Checked in order: fragment type, then dialog fragment type, then an activity
		        // held by the view model's View reference, then the base close.
		        var fragment = viewTypeLookup.GetFragmentType(type);
		        if (fragment != null)
		        {
		            dismissibleActivity?.CloseFragment(viewModel);
		            // Each close path ends by replaying the next queued dialog, which only happens
		            // when the closed type was the tracked dialog.
		            ProcessDialogQueue(type.FullName);
		            return;
		        }

		        // Could be a dialog fragment
		        var dialogFragment = viewTypeLookup.GetDialogFragmentType(type);
		        if (dialogFragment != null)
		        {
		            dismissibleActivity?.CloseDialogFragment(viewModel);
		            ProcessDialogQueue(type.FullName);
		            return;
		        }

                IMvxView result = null;
		        // TryGetTarget succeeds only while the View reference still holds a target, and
		        // only a ShireActivity target is finished directly.
		        if (((viewModel as ShireBaseViewModel)?.View)?.TryGetTarget(out result) == true &&
		            result is ShireActivity activity)
		        {
		            _CloseActivity(activity);
		        }
		        else
		        {
		            base.Close(viewModel);
		        }
		        ProcessDialogQueue(type.FullName);
		    }
		    catch (ObjectDisposedException)
		    {
		        // Handle it, silently. Def. not worth logging.
		    }
		    catch (Exception exp)
		    {
                Log.Error("Navigation", $"Failed to Close {viewModel?.GetType()?.Name}", exp);
		    }
		}

        private void _CloseActivity(ShireActivity activity)
        {
            activity.Finish();
        }

        /// <summary>
        /// Holds the arguments of a deferred ShowDialog call until ProcessDialogQueue replays it.
        /// </summary>
        private class DialogPresentationRequest
        {
            public string DialogViewModelTypeName { get; set; }
            public IMvxBundle Bundle { get; set; }
            public object ArbitraryData { get; set; }
            public bool CancelOnBackgroundTap { get; set; }
        }
	}
}
