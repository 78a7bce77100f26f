/*
 * Base activity that builds MvvmCross fragments and dialog fragments from type names, resolving
 * the view in viewAssembly and the view model in viewModelAssembly through the
 * IMvxViewModelLoader. Each built fragment is pushed into a replay subject that OnCreate
 * subscribes to AddFragment or AddDialogFragment, and launch intent extras can name one of each to
 * open at start. Shown dialogs are indexed by view model type in vmTypeToFragment, which is how
 * the close methods find them. Resume and pause mirror visibility into the view model, and
 * OnDestroy tears down once, guarded by isCleanedUp.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using Newtonsoft.Json;
using Shire.Core.Interfaces;
using Shire.Android.ShireMvx.MvxBaseModified;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using Shire.Core.ShireMvx;
using Shire.Core.PropertyDependency;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Shire.Core.Extensions;
using Task = System.Threading.Tasks.Task;

namespace Shire.Android.ShireMvx
{
	public abstract class ShireActivity : ShireMvxFragmentActivity, IShowMessage, IMvxBindingContextOwner, IShowAlertMessage
	{
		/// <summary>
		/// One entry per view model type, so a second dialog whose view model has the same type
		/// overwrites the entry and only the newer one can be closed by type.
		/// </summary>
		protected ConcurrentDictionary<Type, ShireDialogFragment> vmTypeToFragment = new ConcurrentDictionary<Type, ShireDialogFragment>();

		/// <summary>
		/// Replay subjects hand every pushed fragment to new subscribers too; OnCreate subscribes
		/// before reading the launch intent, so the fragment built from the extras reaches
		/// AddFragment synchronously.
		/// </summary>
		protected readonly ReplaySubject<ShireFragment> targetFragmentChanged = new ReplaySubject<ShireFragment>();
		protected readonly ReplaySubject<ShireDialogFragment> targetDialogFragmentChanged = new ReplaySubject<ShireDialogFragment>();
		private readonly object removeDialogFragmentLock = new object();
		private const string Tag = "ShireActvity";
		
		public event EventHandler OnMessageShown;

		/// <summary>
		/// A view and view model name pair opens a fragment or dialog at launch, the parent key
		/// sets its ParentType, and the parameters key holds a JSON object of string pairs.
		/// </summary>
		public const string ExtraTargetFragmentView = "ExtraTargetFragmentView";
		public const string ExtraTargetFragmentViewModel = "ExtraTargetFragmentViewModel";
		public const string ExtraParentFragmentViewModel = "ExtraParentFragmentViewModel";
		public const string ExtraTargetFragmentViewModelParameters = "ExtraTargetFragmentViewModelParameters";
		public const string ExtraTargetDialogFragmentView = "ExtraTargetDialogFragmentView";
		public const string ExtraTargetDialogFragmentViewModel = "ExtraTargetDialogFragmentViewModel";

		protected IDisposable whenTargetFragmentChanged;
		protected IDisposable whenTargetDialogFragmentChanged;
		protected ShireDialogFragment visibleDialogFragment;
		private IMvxViewModelLoader viewModelLoader;
		/// <summary>
		/// Set once OnDestroy has torn down; OnResume and a repeated OnDestroy skip their work when
		/// it is true.
		/// </summary>
		protected bool isCleanedUp;
		/// <summary>
		/// True from OnPause to the next OnResume; AddDialogFragment drops dialogs pushed in that
		/// window instead of queuing them.
		/// </summary>
		protected bool isPaused;
		protected ShireBaseViewModel baseViewModel => ViewModel as ShireBaseViewModel;
		protected bool IsCurrentlyDisplaying => baseViewModel.IsVisible;
		/// <summary>
		/// When true, the keep-screen-on window flag is added in OnResume and cleared in OnPause.
		/// </summary>
		protected virtual bool KeepScreenOn => false;

		protected ShireActivity()
		{
		}

		protected ShireActivity(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		private void SetKeepScreenOn(bool enabled)
		{
			if (enabled)
			{
				this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
			}
			else
			{
				this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
			}
		}
		protected abstract int LayoutResId { get; }
		protected abstract Assembly viewAssembly { get; }
		protected abstract Assembly viewModelAssembly { get; }
		protected abstract string AlertAcknowledgeString { get; }

		/// <summary>
		/// The loader is resolved before the watchers run because a launch fragment loads its view
		/// model at once; if resolution fails the field stays null and the load error is caught and
		/// logged. A LayoutResId of zero or less skips SetContentView.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Mvx.TryResolve(out viewModelLoader);

			if (LayoutResId > 0)
			{
				SetContentView(LayoutResId);
			}
			WatchFragments();
			WatchDialogFragments();
			SetupView();
		}

		protected virtual void SetupView() { }

		protected override void OnResume()
		{
			base.OnResume();
			
			// Once cleaned up, the view model is not marked visible again.
			if (isCleanedUp)
			{
				return;
			}
			isPaused = false;
			if (baseViewModel != null)
			{
				baseViewModel.IsVisible = true;
			}
			
			if (KeepScreenOn)
			{
				SetKeepScreenOn(true);
			}

			// The view is up: the view model's after-shown step runs once its shown step has started.
			baseViewModel?.OnAfterViewShown();
		}

		/// <summary>
		/// Immersive sticky full screen; IsSystemUiRemoved compares for exact equality with this
		/// set, so any extra or missing flag reads as not removed.
		/// </summary>
		private const StatusBarVisibility hiddenSystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable |
																		SystemUiFlags.LayoutHideNavigation |
																		SystemUiFlags.LayoutFullscreen |
																		SystemUiFlags.HideNavigation |
																		SystemUiFlags.Fullscreen |
																		SystemUiFlags.ImmersiveSticky);
		
		protected override void OnPause()
		{
			base.OnPause();
			isPaused = true;
			if (baseViewModel != null)
			{
				baseViewModel.IsVisible = false;
			}
			
			if (KeepScreenOn)
			{
				SetKeepScreenOn(false);
			}
		}

		protected abstract void CleanUp();

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			if (DataContext is ShireBaseViewModel b)
			{
				// A weak reference, so the view model doesn't keep a finished activity alive.
				b.View = new WeakReference<IMvxView>(this);
			}
			// The view model's notifying fields raise its own property changes, so the properties that depend on them follow.
			this.RegisterDependencies();
		}

		private void WatchFragments()
		{
			whenTargetFragmentChanged = targetFragmentChanged.Subscribe(AddFragment);
			string viewModel = Intent?.Extras?.GetString(ExtraTargetFragmentViewModel);
			string view = Intent?.Extras?.GetString(ExtraTargetFragmentView);
			string parentFragmentViewModel = Intent?.Extras?.GetString(ExtraParentFragmentViewModel);
			// Both the view and the view model extras must be present, or nothing opens at launch.
			if (viewModel != null && view != null)
			{
				CreateTargetFragment(view, viewModel, parentFragmentViewModel, CreateParametersBundleFromIntent());
			}
		}
		
		private void WatchDialogFragments()
		{
			whenTargetDialogFragmentChanged = targetDialogFragmentChanged.Subscribe(AddDialogFragment);
			string viewModel = Intent?.Extras?.GetString(ExtraTargetDialogFragmentViewModel);
			string view = Intent?.Extras?.GetString(ExtraTargetDialogFragmentView);
			// Reads the same parent and parameters extras as WatchFragments, so a launch fragment
			// and dialog share them.
			string parentFragmentViewModel = Intent?.Extras?.GetString(ExtraParentFragmentViewModel);
			if (viewModel != null && view != null)
			{
				CreateTargetDialogFragment(view, viewModel, parentFragmentViewModel, CreateParametersBundleFromIntent());
			}
		}
		
		/// <summary>
		/// Returns null when the extra is missing, blank, or not a JSON string-to-string map; for
		/// example {"id":"7"} becomes a bundle with key id and value 7.
		/// </summary>
		protected IMvxBundle CreateParametersBundleFromIntent()
		{
			string modelParams = Intent?.Extras?.GetString(ExtraTargetFragmentViewModelParameters);
			if (string.IsNullOrWhiteSpace(modelParams))
			{
				return null;
			}
			
			IMvxBundle parametersBundle;
			try
			{
				var paramsDictionary = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(modelParams);
				parametersBundle = new MvvmCross.Core.ViewModels.MvxBundle(paramsDictionary);
			}
			catch
			{
				parametersBundle = null;
			}
			return parametersBundle;
		}

		public virtual void CreateTargetFragment(string view, IMvxViewModel viewModel)
		{
			// view must be a full type name found in viewAssembly; the view model is used as
			// given, and a type that isn't a ShireFragment is dropped.
			Type fragType = viewAssembly.GetType(view);
			if (Activator.CreateInstance(fragType) is ShireFragment targetFrag)
			{
				targetFrag.ViewModel = viewModel;
				targetFragmentChanged.OnNext(targetFrag);
			}
		}

		/// <summary>
		/// Create a frag to be shown in the activity
		/// </summary>
		/// <param name="view">The view to be shown</param>
		/// <param name="viewModel">The view models requested name</param>
		/// <param name="parentViewModel">The parent views name</param>
		/// <param name="parameters">Parameters for the view model</param>
		public virtual void CreateTargetFragment(string view, string viewModel, string parentViewModel, IMvxBundle parameters)
		{
			Type fragType = viewAssembly.GetType(view);
			Type vmType = viewModelAssembly.GetType(viewModel);

			// A failed load still pushes the fragment, without a view model; a type that isn't a
			// ShireFragment pushes null, which AddFragment ignores.
			ShireFragment targetFrag = Activator.CreateInstance(fragType) as ShireFragment;
			var request = new MvxViewModelRequest(vmType, parameters, null);
			try
			{
				if (targetFrag != null)
				{ 
					targetFrag.ViewModel = viewModelLoader.LoadViewModel(request, null);
				}
			}
			catch (Exception e)
			{
				fenreVio.Logger.Log.Error(Tag, "CreateTargetFragment -> viewModelLoader was not resolved correctly", e);
			}
			// ParentType is assigned after loading, so it is unset while the loader initializes
			// the view model.
			if (parentViewModel != null && targetFrag != null)
			{
				if (targetFrag.ViewModel is ShireBaseViewModel vm)
				{
					vm.ParentType = viewModelAssembly.GetType(parentViewModel);
				}
			}
			targetFragmentChanged.OnNext(targetFrag);
		}

		/// <summary>
		/// Create a frag to be shown in the activity
		/// </summary>
		/// <param name="view">The view to be shown</param>
		/// <param name="viewModel">The view models requested name</param>
		/// <param name="parentViewModel">The parent views name</param>
		/// <param name="parameters">Parameters for the view model</param>
		public void CreateTargetDialogFragment(string view, string viewModel, string parentViewModel, IMvxBundle parameters, object arbitraryData = null, bool cancelOnBackgroundTap = false)
		{
			
			var fragType = viewAssembly.GetType(view);
			var vmType = viewModelAssembly.GetType(viewModel);

			var targetFrag = Activator.CreateInstance(fragType) as ShireDialogFragment;
			if (targetFrag != null)
			{
				targetFrag.CancelOnBackgroundTap = cancelOnBackgroundTap;
			}
			var request = new MvxViewModelRequest(vmType, parameters, null);
			try
			{
				if (targetFrag != null)
				{
					targetFrag.ViewModel = viewModelLoader.LoadViewModel(request, null);
					if (targetFrag.ViewModel is ShireBaseViewModel vm)
					{
						// ArbitraryData is assigned before InitWithArbitraryData so the init step
						// can read it.
						vm.ArbitraryData = arbitraryData;
						vm.InitWithArbitraryData();
					}
				}
			}
			catch (Exception e)
			{
				fenreVio.Logger.Log.Error(Tag, "CreateTargetDialogFragment -> viewModelLoader was not resolved correctly", e);
			}
			if (parentViewModel != null && targetFrag != null)
			{
				if (targetFrag.ViewModel is ShireBaseViewModel vm)
				{
					vm.ParentType = viewModelAssembly.GetType(parentViewModel);
				}
			}
			targetDialogFragmentChanged.OnNext(targetFrag);
		}
		
		public void ReplaceDialogFragmentContent(string view, string viewModel, string parentViewModel, IMvxBundle parameters, object arbitraryData = null)
		{
			var fragType = viewAssembly.GetType(view);
			var vmType = viewModelAssembly.GetType(viewModel);

			// Builds a plain ShireFragment and hands it to the open dialog whose tag comes from
			// parentViewModel; without parentViewModel, or with no dialog under that tag, the
			// fragment is never shown.
			var targetFrag = Activator.CreateInstance(fragType) as ShireFragment;
			var request = new MvxViewModelRequest(vmType, parameters, null);
			try
			{
				if (targetFrag != null)
				{
					targetFrag.ViewModel = viewModelLoader.LoadViewModel(request, null);
					if (targetFrag.ViewModel is ShireBaseViewModel vm)
					{
						vm.ArbitraryData = arbitraryData;
						vm.InitWithArbitraryData();
					}
				}
			}
			catch (Exception e)
			{
				fenreVio.Logger.Log.Error(Tag, "ReplaceDialogFragmentContent -> viewModelLoader was not resolved correctly", e);
			}
			if (parentViewModel != null)
			{
				if (targetFrag != null)
				{
					if (targetFrag.ViewModel is ShireBaseViewModel vm)
					{
						var parentModelType = viewModelAssembly.GetType(parentViewModel);
						vm.ParentType = parentModelType;
					}
				}
				var parentDialogFragment = SupportFragmentManager?.FindFragmentByTag(ShireDialogFragmentUtil.GetTag(parentViewModel));
				(parentDialogFragment as ShireDialogFragment)?.DialogFragmentContentChanged(targetFrag);
			}
		}

		protected virtual void AddFragment(ShireFragment fragment)
		{
			// Only classes carrying FragmentPresentationAttribute are placed; null and unmarked
			// fragments are ignored.
			var fragAttribute = fragment?.GetType().GetCustomAttribute<FragmentPresentationAttribute>();
			if (fragAttribute != null)
			{
				var parentFrameResId = fragAttribute.FrameResourceId;
				var frameTransaction =
				SupportFragmentManager.BeginTransaction()
						.Add(parentFrameResId, fragment);
				if (fragAttribute.AddToBackStack)
				{
					frameTransaction.AddToBackStack(fragment.GetType().ToString());
				}
				frameTransaction.Commit();
			}
		}

		/// <summary>
		/// Show a modal dialog in the activity
		/// </summary>
		/// <param name="dialogFragment">The fragment being added</param>
		public virtual void AddDialogFragment(ShireDialogFragment dialogFragment)
		{
			if (dialogFragment?.ViewModel == null || isPaused)
				return;

			var ft = SupportFragmentManager.BeginTransaction();

			// Keyed by the view model's runtime type, which CloseDialogFragment looks up later.
			vmTypeToFragment[dialogFragment.ViewModel.GetType()] = dialogFragment;
			dialogFragment.Show(ft, ShireDialogFragmentUtil.GetTag(dialogFragment));
		}

		/// <summary>
		/// A dialog shown by other means is found (and closed) by its view model's type too.
		/// </summary>
		public void RegisterDialogFragment(Type viewModelType, ShireDialogFragment dialogFragment)
		{
			vmTypeToFragment[viewModelType] = dialogFragment;
		}

        /// <summary>
        /// Close a Fragment
        /// </summary>
        /// <param name="fragmentViewModel">The FragmentViewModel to close</param>
        public virtual void CloseFragment(IMvxViewModel fragmentViewModel)
		{
			// Pops the newest back-stack entry synchronously, whichever view model is passed.
			SupportFragmentManager.PopBackStackImmediate();
		}

		public virtual void CloseDialogFragment(IMvxViewModel viewModel)
		{
			// A type with no registered dialog, including one already closed, is ignored.
			if (!vmTypeToFragment.TryGetValue(viewModel.GetType(), out ShireDialogFragment dFrag))
				return;
			
			RemoveDialogFragment(dFrag);
		}

		// Blocks and server requests will sometimes face a race condition where they are already closed.
		// Don't remove again. This will cause and NPE and prevent drive end from loading.
		private void RemoveDialogFragment(ShireDialogFragment dFrag)
		{
			lock (removeDialogFragmentLock)
			{
				// The check and removal run under one lock, so concurrent closes of the same
				// dialog dismiss it at most once; DialogClosed also runs inside the lock.
				if (dFrag?.ViewModel == null || !vmTypeToFragment.ContainsKey(dFrag.ViewModel.GetType()))
					return;
				
				vmTypeToFragment.TryRemove(dFrag.ViewModel.GetType(), out ShireDialogFragment removeMe);
				dFrag.DismissAllowingStateLoss();
				DialogClosed(dFrag);
			}
		}

		public void CloseAllDialogs()
		{
			// Values are copied to a list first since each removal changes the dictionary being
			// walked.
			vmTypeToFragment.Select(x => x.Value).ToList().ForEach(RemoveDialogFragment);
		}

		protected virtual void DialogClosed(ShireDialogFragment dialogFragment) { }

		/// <summary>
		/// Shows a message on screen in a Toast
		/// </summary>
		public virtual void ShowMessage(string message)
		{
			try
			{
				// Posted to the UI thread so any thread may call this; failures are swallowed.
				RunOnUiThread(() => { Toast.MakeText(this, message, ToastLength.Long).Show(); });
			}
			catch { }

			// OnMessageShown fires on a thread-pool thread 3.5 seconds later, about as long as a
			// long toast stays up, whether or not the toast appeared.
			Task.Run(async () =>
			{
				await Task.Delay(3500);
				OnMessageShown?.Invoke(this, EventArgs.Empty);
			});
		}

		public void ShowAlertMessage(string message)
		{
			// Cancelable alert whose single button only closes it.
			var builder = new AlertDialog.Builder(this);
			builder.SetMessage(message);
			builder.SetCancelable(true);
			builder.SetPositiveButton(AlertAcknowledgeString, delegate { });
			builder.Create().Show();
		}

		public void RemoveAllSystemUi()
		{
			if (Window?.DecorView != null)
			{
				Window.DecorView.SystemUiVisibility = hiddenSystemUiVisibility;
			}
		}

		public bool IsSystemUiRemoved()
		{
			var current = Window.DecorView.SystemUiVisibility;
			return current == hiddenSystemUiVisibility;
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
		}

		public override void OnRestoreInstanceState(Bundle savedInstanceState, PersistableBundle persistentState)
		{
			base.OnRestoreInstanceState(savedInstanceState, persistentState);
		}
		
		/// <summary>
		/// Sealed so subclasses tear down through CleanUp; isCleanedUp is set only after CleanUp
		/// returns, then the view model is disposed and detached and the dialog map emptied.
		/// </summary>
		protected override sealed void OnDestroy()
		{
			base.OnDestroy();
			if (isCleanedUp)
			{
				return;
			}
			BindingContext?.ClearAllBindings();
			whenTargetFragmentChanged?.Dispose();
			targetFragmentChanged?.Dispose();
			targetDialogFragmentChanged?.Dispose();

			whenTargetFragmentChanged?.Dispose();
			whenTargetDialogFragmentChanged?.Dispose();

			CleanUp();
			isCleanedUp = true;
			baseViewModel?.Dispose();
			vmTypeToFragment?.Clear();
			ViewModel = null;
			Dispose();
			GC.Collect(1);
		}
		
		protected override sealed void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
