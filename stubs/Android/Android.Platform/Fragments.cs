// Stand-in for Android.App.Fragment, FragmentManager, FragmentTransaction, DialogFragment, Dialog and
// AlertDialog (Mono.Android). A fragment follows its activity's (or parent fragment's) lifecycle:
// attach, create, create view (added to its container), activity created, start, resume, and back down
// (pause, stop, destroy view - removed from its container -, destroy, detach). A transaction runs on the
// main loop after Commit (at once with CommitNow or ExecutePendingTransactions); AddToBackStack lets Back
// undo it. A dialog shown is listed in HostEnvironment.ShownDialogs until dismissed; an AlertDialog's
// buttons are views with the framework's ids (android:id/button1..3) that a click on them works.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[Register ("android/app/Fragment", DoNotGenerateAcw = true)]
	public partial class Fragment : Java.Lang.Object
	{
		FragmentManager childFragmentManager;
		internal FragmentManager.State state;
		internal bool hidden;

		public Fragment () { }
		protected Fragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Bundle Arguments { get; set; }
		public virtual View View { get; internal set; }
		public virtual int Id { get; internal set; }
		public virtual string Tag { get; internal set; }
		internal FragmentManager Manager { get; set; }
		public FragmentManager FragmentManager => Manager;
		public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager (null, this));
		internal FragmentManager ChildManagerIfAny => childFragmentManager;
		public virtual Fragment ParentFragment => Manager?.ParentFragment;
		public Activity Activity => Manager?.HostActivity;
		public virtual Context Context => Activity;
		public virtual Android.Content.Res.Resources Resources => (Context ?? Application.Context)?.Resources;
		public virtual LayoutInflater LayoutInflater => LayoutInflater.From (Context);
		public virtual bool IsAdded => Manager != null && state > FragmentManager.State.Initial;
		public virtual bool IsHidden => hidden;
		public virtual bool IsVisible => IsAdded && !hidden && View != null && View.Visibility == ViewStates.Visible;
		public virtual bool IsResumed => state == FragmentManager.State.Resumed;
		public virtual bool IsRemoving { get; internal set; }
		/// <summary>
		/// IsDetached is always false in this stub, even after Detach, unlike Android, where it
		/// becomes true once the fragment has been detached.
		/// </summary>
		public virtual bool IsDetached => false;
		public virtual bool IsInLayout => false;
		public virtual bool IsStateSaved => false;
		public virtual bool RetainInstance { get; set; }
		public virtual bool UserVisibleHint { get; set; } = true;
		public virtual bool HasOptionsMenu { get; private set; }
		public virtual Fragment TargetFragment { get; private set; }
		public virtual int TargetRequestCode { get; private set; }

		public void SetHasOptionsMenu (bool hasMenu) => HasOptionsMenu = hasMenu;
		public virtual void SetMenuVisibility (bool menuVisible) { }
		public virtual void SetTargetFragment (Fragment fragment, int requestCode) { TargetFragment = fragment; TargetRequestCode = requestCode; }
		public string GetString (int resId) => Resources.GetString (resId);
		public string GetString (int resId, params Java.Lang.Object [] formatArgs) => Resources.GetString (resId, formatArgs);
		public virtual void StartActivity (Intent intent) => Activity?.StartActivity (intent);
		public virtual void StartActivityForResult (Intent intent, int requestCode) => Activity?.StartActivityForResult (intent, requestCode);
		public virtual void RequestPermissions (string [] permissions, int requestCode) => Activity?.RequestPermissions (permissions, requestCode);

		public virtual void OnAttach (Context context) { }
		public virtual void OnAttach (Activity activity) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnViewStateRestored (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnSaveInstanceState (Bundle outState) { }
		public virtual void OnHiddenChanged (bool hidden) { }
		public virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string [] permissions, Android.Content.PM.Permission [] grantResults) { }
		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
		public virtual void OnLowMemory () { }
		public virtual void OnAttachFragment (Fragment childFragment) { }
		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		/// <summary>Called after OnCreate, before OnCreateView (a dialog fragment makes its dialog here).</summary>
		internal virtual void BeforeCreateView (Bundle savedInstanceState) { }
	}

	[Register ("android/app/FragmentManager", DoNotGenerateAcw = true)]
	public partial class FragmentManager : Java.Lang.Object
	{
		internal enum State
		{
			Initial,
			Created,
			Started,
			Resumed,
		}

		readonly List<Fragment> added = new List<Fragment> ();
		readonly List<FragmentTransaction> backStack = new List<FragmentTransaction> ();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction> ();
		readonly List<IOnBackStackChangedListener> backStackListeners = new List<IOnBackStackChangedListener> ();
		State state;
		int nextCommitId;

		/// <summary>The manager of an activity's fragments (parent null) or of a fragment's children.</summary>
		protected internal FragmentManager (Activity activity, Fragment parent)
		{
			HostActivity = activity;
			ParentFragment = parent;
			state = parent != null ? parent.state : activity == null ? State.Initial
				: activity.IsResumed ? State.Resumed : activity.IsStarted ? State.Started : activity.IsCreated ? State.Created : State.Initial;
		}

		internal Activity HostActivity { get; }

		internal Fragment ParentFragment { get; }

		Activity Activity => HostActivity ?? ParentFragment?.Activity;

		public virtual IList<Fragment> Fragments => added.ToList ();
		public virtual int BackStackEntryCount => backStack.Count;
		/// <summary>
		/// IsDestroyed is always false here, unlike Android, where it turns true once the host has
		/// been destroyed.
		/// </summary>
		public virtual bool IsDestroyed => false;
		public virtual bool IsStateSaved => false;

		public virtual FragmentTransaction BeginTransaction () => new FragmentTransaction (this);

		public virtual Fragment FindFragmentById (int id) => added.LastOrDefault (f => f.Id == id) ?? added.Select (f => f.ChildManagerIfAny?.FindFragmentById (id)).FirstOrDefault (f => f != null);

		public virtual Fragment FindFragmentByTag (string tag) => tag == null ? null : added.LastOrDefault (f => f.Tag == tag) ?? added.Select (f => f.ChildManagerIfAny?.FindFragmentByTag (tag)).FirstOrDefault (f => f != null);

		public virtual bool ExecutePendingTransactions ()
		{
			var ran = false;
			while (true) {
				FragmentTransaction next;
				lock (pending) {
					if (pending.Count == 0)
						return ran;
					next = pending [0];
					pending.RemoveAt (0);
				}
				Execute (next);
				ran = true;
			}
		}

		public virtual void PopBackStack () => new Handler (Looper.MainLooper).Post (() => PopBackStackImmediate ());

		public virtual void PopBackStack (string name, PopBackStackFlags flags) => new Handler (Looper.MainLooper).Post (() => PopBackStackImmediate (name, flags));

		/// <summary>
		/// This stub ignores id and flags and pops only the top entry, unlike Android, which pops
		/// back to the entry with that id (and that entry too with Inclusive).
		/// </summary>
		public virtual void PopBackStack (int id, PopBackStackFlags flags) => new Handler (Looper.MainLooper).Post (() => PopBackStackImmediate ());

		public virtual bool PopBackStackImmediate ()
		{
			ExecutePendingTransactions ();
			if (backStack.Count == 0)
				return false;
			var last = backStack [backStack.Count - 1];
			backStack.RemoveAt (backStack.Count - 1);
			last.Reverse ();
			BackStackChanged ();
			return true;
		}

		/// <summary>Pops down to the entry of that name (and it too with Inclusive); null pops the top.</summary>
		public virtual bool PopBackStackImmediate (string name, PopBackStackFlags flags)
		{
			ExecutePendingTransactions ();
			if (name == null && flags == PopBackStackFlags.None)
				return PopBackStackImmediate ();
			var index = name == null ? 0 : backStack.FindLastIndex (t => t.Name == name);
			if (index < 0)
				return false;
			if ((flags & PopBackStackFlags.Inclusive) == 0 && name != null)
				index++;
			if (index >= backStack.Count)
				return false;
			while (backStack.Count > index) {
				var last = backStack [backStack.Count - 1];
				backStack.RemoveAt (backStack.Count - 1);
				last.Reverse ();
			}
			BackStackChanged ();
			return true;
		}

		public virtual void AddOnBackStackChangedListener (IOnBackStackChangedListener listener) => backStackListeners.Add (listener);

		public virtual void RemoveOnBackStackChangedListener (IOnBackStackChangedListener listener) => backStackListeners.Remove (listener);

		void BackStackChanged ()
		{
			foreach (var listener in backStackListeners.ToArray ())
				listener.OnBackStackChanged ();
		}

		[Register ("android/app/FragmentManager$OnBackStackChangedListener", "", "Android.App.FragmentManager/IOnBackStackChangedListenerInvoker")]
		public partial interface IOnBackStackChangedListener : IJavaObject
		{
			void OnBackStackChanged ();
		}

		internal int Schedule (FragmentTransaction transaction)
		{
			lock (pending)
				pending.Add (transaction);
			new Handler (Looper.MainLooper).Post (() => ExecutePendingTransactions ());
			// The returned number counts every commit in this stub, unlike Android, where commit
			// returns the back-stack entry's id only if AddToBackStack was called and a negative
			// number otherwise.
			return nextCommitId++;
		}

		internal void Execute (FragmentTransaction transaction)
		{
			transaction.Run ();
			if (transaction.Name != null || transaction.AddedToBackStack) {
				backStack.Add (transaction);
				BackStackChanged ();
			}
		}

		internal void AddFragment (Fragment fragment)
		{
			if (added.Contains (fragment))
				throw new Java.Lang.IllegalStateException ("Fragment already added: " + fragment);
			added.Add (fragment);
			fragment.Manager = this;
			fragment.IsRemoving = false;
			Move (fragment, state);
		}

		internal void RemoveFragment (Fragment fragment)
		{
			if (!added.Remove (fragment))
				return;
			fragment.IsRemoving = true;
			Move (fragment, State.Initial);
			fragment.Manager = null;
		}

		internal IEnumerable<Fragment> InContainer (int containerId) => added.Where (f => f.Id == containerId).ToList ();

		internal void SetHidden (Fragment fragment, bool hidden)
		{
			if (fragment.hidden == hidden)
				return;
			fragment.hidden = hidden;
			if (fragment.View != null)
				fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			fragment.OnHiddenChanged (hidden);
		}

		/// <summary>The host (activity or parent fragment) reached a state: every fragment follows.</summary>
		internal void MoveTo (State newState)
		{
			state = newState;
			foreach (var fragment in added.ToArray ())
				Move (fragment, newState);
		}

		void Move (Fragment f, State target)
		{
			while (f.state < target) {
				switch (f.state) {
				case State.Initial:
					var activity = Activity;
					// This stub calls both OnAttach overloads directly, so OnAttach(Activity) runs
					// even when an override of OnAttach(Context) skips the base call. In Android,
					// only the base OnAttach(Context) forwards to OnAttach(Activity).
					f.OnAttach ((Context) activity);
					f.OnAttach (activity);
					if (ParentFragment != null)
						ParentFragment.OnAttachFragment (f);
					else
						activity?.OnAttachFragment (f);
					// savedInstanceState is null in every lifecycle call of this stub, so a
					// fragment never gets saved state back, unlike Android after a recreation.
					f.OnCreate (null);
					f.BeforeCreateView (null);
					var container = f.Id == 0 ? null : (ParentFragment?.View ?? (View) activity?.Window.DecorView)?.FindViewById (f.Id) as ViewGroup;
					if (f.Id != 0 && container == null)
						throw new Java.Lang.IllegalArgumentException ("No view found for id 0x" + f.Id.ToString ("x") + " (" + (Android.Runtime.ResourceTable.GetName (f.Id) ?? "unknown") + ") for fragment " + f.GetType ().Name);
					var inflater = f.LayoutInflater;
					var view = f.OnCreateView (inflater, container, null);
					f.View = view;
					if (view != null) {
						if (container != null)
							container.AddView (view);
						if (f.hidden)
							view.Visibility = ViewStates.Gone;
						f.OnViewCreated (view, null);
					}
					f.state = State.Created;
					f.OnActivityCreated (null);
					f.OnViewStateRestored (null);
					f.ChildManagerIfAny?.MoveTo (State.Created);
					break;
				case State.Created:
					f.state = State.Started;
					f.OnStart ();
					f.ChildManagerIfAny?.MoveTo (State.Started);
					break;
				case State.Started:
					f.state = State.Resumed;
					f.OnResume ();
					f.ChildManagerIfAny?.MoveTo (State.Resumed);
					break;
				}
			}
			while (f.state > target) {
				switch (f.state) {
				case State.Resumed:
					f.ChildManagerIfAny?.MoveTo (State.Started);
					f.OnPause ();
					f.state = State.Started;
					break;
				case State.Started:
					f.ChildManagerIfAny?.MoveTo (State.Created);
					f.OnStop ();
					f.state = State.Created;
					break;
				case State.Created:
					f.ChildManagerIfAny?.MoveTo (State.Initial);
					f.OnDestroyView ();
					if (f.View?.Parent is ViewGroup parent)
						parent.RemoveView (f.View);
					f.View = null;
					f.OnDestroy ();
					f.state = State.Initial;
					f.OnDetach ();
					break;
				}
			}
		}
	}

	[Flags]
	public enum PopBackStackFlags
	{
		None = 0,
		Inclusive = 1,
	}

	[Register ("android/app/FragmentTransaction", DoNotGenerateAcw = true)]
	public partial class FragmentTransaction : Java.Lang.Object
	{
		enum Op { Add, Remove, Show, Hide }

		sealed class Step
		{
			public Op Op;
			public Fragment Fragment;
			public int ContainerId;
			public string Tag;
			public bool Replace;
			public List<Fragment> Replaced;
		}

		readonly FragmentManager manager;
		readonly List<Step> steps = new List<Step> ();
		bool committed;

		protected internal FragmentTransaction (FragmentManager manager)
		{
			this.manager = manager;
		}

		internal string Name { get; private set; }
		internal bool AddedToBackStack { get; private set; }

		public virtual bool IsEmpty => steps.Count == 0;

		FragmentTransaction Do (Op op, Fragment fragment, int containerId = 0, string tag = null, bool replace = false)
		{
			steps.Add (new Step { Op = op, Fragment = fragment, ContainerId = containerId, Tag = tag, Replace = replace });
			return this;
		}

		public virtual FragmentTransaction Add (Fragment fragment, string tag) => Do (Op.Add, fragment, 0, tag);
		public virtual FragmentTransaction Add (int containerViewId, Fragment fragment) => Do (Op.Add, fragment, containerViewId);
		public virtual FragmentTransaction Add (int containerViewId, Fragment fragment, string tag) => Do (Op.Add, fragment, containerViewId, tag);
		public virtual FragmentTransaction Replace (int containerViewId, Fragment fragment) => Do (Op.Add, fragment, containerViewId, null, true);
		public virtual FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag) => Do (Op.Add, fragment, containerViewId, tag, true);
		public virtual FragmentTransaction Remove (Fragment fragment) => Do (Op.Remove, fragment);
		public virtual FragmentTransaction Show (Fragment fragment) => Do (Op.Show, fragment);
		public virtual FragmentTransaction Hide (Fragment fragment) => Do (Op.Hide, fragment);
		/// <summary>
		/// In this stub, Detach removes the fragment like Remove, taking it through OnDestroy and
		/// OnDetach. In Android, detach destroys only its view hierarchy, and the fragment stays
		/// with its manager.
		/// </summary>
		public virtual FragmentTransaction Detach (Fragment fragment) => Do (Op.Remove, fragment);
		/// <summary>
		/// In this stub, Attach adds the fragment anew, so OnAttach and OnCreate run again. In
		/// Android, attach only rebuilds the view hierarchy of a detached fragment.
		/// </summary>
		public virtual FragmentTransaction Attach (Fragment fragment) => Do (Op.Add, fragment, fragment.Id, fragment.Tag);

		public virtual FragmentTransaction AddToBackStack (string name)
		{
			AddedToBackStack = true;
			Name = name;
			return this;
		}

		/// <summary>
		/// This stub ignores the call; in Android, a later AddToBackStack on this transaction
		/// throws IllegalStateException.
		/// </summary>
		public virtual FragmentTransaction DisallowAddToBackStack () => this;
		/// <summary>
		/// This stub ignores animations and transitions, so fragments change at once where Android
		/// would animate them.
		/// </summary>
		public virtual FragmentTransaction SetCustomAnimations (int enter, int exit) => this;
		public virtual FragmentTransaction SetCustomAnimations (int enter, int exit, int popEnter, int popExit) => this;
		public virtual FragmentTransaction SetTransition (int transit) => this;
		public virtual FragmentTransaction SetReorderingAllowed (bool reorderingAllowed) => this;
		public virtual FragmentTransaction SetBreadCrumbTitle (string text) => this;
		public virtual FragmentTransaction AddSharedElement (View sharedElement, string name) => this;

		/// <summary>Schedules the transaction on the main loop; a second commit is an IllegalStateException.</summary>
		public virtual int Commit ()
		{
			if (committed)
				throw new Java.Lang.IllegalStateException ("commit already called");
			committed = true;
			return manager.Schedule (this);
		}

		public virtual int CommitAllowingStateLoss () => Commit ();

		public virtual void CommitNow ()
		{
			if (committed)
				throw new Java.Lang.IllegalStateException ("commit already called");
			committed = true;
			manager.Execute (this);
		}

		public virtual void CommitNowAllowingStateLoss () => CommitNow ();

		internal void Run ()
		{
			foreach (var step in steps) {
				switch (step.Op) {
				case Op.Add:
					if (step.Replace) {
						step.Replaced = manager.InContainer (step.ContainerId).Where (f => f != step.Fragment).ToList ();
						foreach (var old in step.Replaced)
							manager.RemoveFragment (old);
					}
					step.Fragment.Id = step.ContainerId;
					if (step.Tag != null)
						step.Fragment.Tag = step.Tag;
					manager.AddFragment (step.Fragment);
					break;
				case Op.Remove:
					manager.RemoveFragment (step.Fragment);
					break;
				case Op.Show:
					manager.SetHidden (step.Fragment, false);
					break;
				case Op.Hide:
					manager.SetHidden (step.Fragment, true);
					break;
				}
			}
		}

		/// <summary>Undoes the transaction (Back on a back-stack entry).</summary>
		internal void Reverse ()
		{
			for (var i = steps.Count - 1; i >= 0; i--) {
				var step = steps [i];
				switch (step.Op) {
				case Op.Add:
					manager.RemoveFragment (step.Fragment);
					foreach (var old in step.Replaced ?? new List<Fragment> ())
						manager.AddFragment (old);
					break;
				case Op.Remove:
					manager.AddFragment (step.Fragment);
					break;
				case Op.Show:
					manager.SetHidden (step.Fragment, true);
					break;
				case Op.Hide:
					manager.SetHidden (step.Fragment, false);
					break;
				}
			}
		}
	}

	public enum DialogFragmentStyle
	{
		/// <summary>
		/// Only NoFrame is defined here; Android also has STYLE_NORMAL (0), STYLE_NO_TITLE (1) and
		/// STYLE_NO_INPUT (3).
		/// </summary>
		NoFrame = 2,
	}

	[Register ("android/app/DialogFragment", DoNotGenerateAcw = true)]
	public partial class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
	{
		bool dismissed;

		public DialogFragment () { }
		protected DialogFragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Dialog Dialog { get; private set; }
		public virtual bool Cancelable { get; set; } = true;
		public virtual bool ShowsDialog { get; set; } = true;
		public virtual int Theme { get; private set; }

		/// <summary>
		/// This stub ignores the style and keeps only the theme, unlike Android, where the style
		/// also shapes the dialog's window (NoFrame drops its frame).
		/// </summary>
		public virtual void SetStyle (DialogFragmentStyle style, int theme) => Theme = theme;

		public virtual void Show (FragmentManager manager, string tag)
		{
			dismissed = false;
			manager.BeginTransaction ().Add (this, tag).Commit ();
		}

		public virtual int Show (FragmentTransaction transaction, string tag)
		{
			dismissed = false;
			return transaction.Add (this, tag).Commit ();
		}

		public virtual void ShowNow (FragmentManager manager, string tag)
		{
			dismissed = false;
			manager.BeginTransaction ().Add (this, tag).CommitNow ();
		}

		public virtual void Dismiss () => DismissInternal ();

		public virtual void DismissAllowingStateLoss () => DismissInternal ();

		void DismissInternal ()
		{
			if (dismissed)
				return;
			dismissed = true;
			Dialog?.Dismiss ();
			var manager = FragmentManager;
			if (manager != null)
				manager.BeginTransaction ().Remove (this).Commit ();
		}

		public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity, Theme);

		public virtual void OnCancel (IDialogInterface dialog) { }

		public virtual void OnDismiss (IDialogInterface dialog)
		{
			if (!dismissed)
				DismissInternal ();
		}

		internal override void BeforeCreateView (Bundle savedInstanceState)
		{
			if (ShowsDialog)
				Dialog = OnCreateDialog (savedInstanceState);
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);
			if (Dialog == null)
				return;
			if (View != null)
				Dialog.SetContentView (View);
			Dialog.SetOwnerActivity (Activity);
			Dialog.SetCancelable (Cancelable);
			Dialog.SetOnCancelListener (this);
			Dialog.SetOnDismissListener (this);
		}

		public override void OnStart ()
		{
			base.OnStart ();
			Dialog?.Show ();
		}

		public override void OnStop ()
		{
			base.OnStop ();
			Dialog?.Hide ();
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			if (Dialog != null) {
				dismissed = true;
				Dialog.Dismiss ();
				Dialog = null;
			}
		}
	}

	[Register ("android/app/Dialog", DoNotGenerateAcw = true)]
	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		Window window;
		bool created;
		bool cancelable = true;
		IDialogInterfaceOnDismissListener dismissListener;
		IDialogInterfaceOnCancelListener cancelListener;
		IDialogInterfaceOnShowListener showListener;

		public Dialog (Context context) : this (context, 0) { }

		/// <summary>
		/// This stub ignores themeResId, whereas Android applies that theme to the dialog.
		/// </summary>
		public Dialog (Context context, int themeResId)
		{
			Context = context;
		}

		protected Dialog (Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this (context)
		{
			this.cancelable = cancelable;
			this.cancelListener = cancelListener;
		}

		protected Dialog (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Context Context { get; }
		public virtual Window Window => window ?? (window = new PhoneWindow (Context));
		public virtual LayoutInflater LayoutInflater => Window.LayoutInflater;
		public virtual bool IsShowing { get; private set; }
		public Activity OwnerActivity { get; private set; }
		public virtual View CurrentFocus => null;
		public virtual string Title { get; private set; }

		public void SetOwnerActivity (Activity activity) => OwnerActivity = activity;
		public virtual void SetContentView (int layoutResID) => Window.SetContentView (layoutResID);
		public virtual void SetContentView (View view) => Window.SetContentView (view);
		public virtual void SetContentView (View view, ViewGroup.LayoutParams @params) => Window.SetContentView (view, @params);
		public virtual View FindViewById (int id) => Window.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;
		public virtual void SetTitle (string title) => Title = title;
		public virtual void SetTitle (int titleId) => Title = Context?.GetString (titleId);
		public virtual void SetCancelable (bool flag) => cancelable = flag;
		/// <summary>
		/// This stub ignores the flag, so a touch outside never cancels the dialog, unlike Android
		/// when it is true.
		/// </summary>
		public virtual void SetCanceledOnTouchOutside (bool cancel) { }
		public virtual void SetOnDismissListener (IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
		public virtual void SetOnCancelListener (IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
		public virtual void SetOnShowListener (IDialogInterfaceOnShowListener listener) => showListener = listener;
		/// <summary>
		/// This stub drops the key listener and never calls it, unlike Android, which passes key
		/// events to it.
		/// </summary>
		public virtual void SetOnKeyListener (IDialogInterfaceOnKeyListener onKeyListener) { }
		public virtual bool RequestWindowFeature (int featureId) => true;

		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		public event EventHandler ShowEvent;

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnStop () { }
		public virtual void OnAttachedToWindow () { }
		public virtual void OnDetachedFromWindow () { }
		public virtual void OnWindowFocusChanged (bool hasFocus) { }
		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e) => false;
		public virtual bool OnTouchEvent (MotionEvent e) => false;

		/// <summary>Back: a cancelable dialog is cancelled.</summary>
		public virtual void OnBackPressed ()
		{
			if (cancelable)
				Cancel ();
		}

		public virtual void Create ()
		{
			if (created)
				return;
			created = true;
			OnCreate (null);
		}

		/// <summary>Shows the dialog: created once, started, listed in HostEnvironment.ShownDialogs.</summary>
		public virtual void Show ()
		{
			if (IsShowing)
				return;
			Create ();
			OnStart ();
			IsShowing = true;
			Window.DecorView.Visibility = ViewStates.Visible;
			lock (HostEnvironment.shownDialogs)
				HostEnvironment.shownDialogs.Add (this);
			if (!Window.DecorView.IsAttachedToWindow) {
				Window.DecorView.DispatchAttachedToWindow ();
				OnAttachedToWindow ();
			}
			showListener?.OnShow (this);
			ShowEvent?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>Hides the dialog without dismissing it.</summary>
		public virtual void Hide ()
		{
			if (!IsShowing)
				return;
			Window.DecorView.Visibility = ViewStates.Gone;
			lock (HostEnvironment.shownDialogs)
				HostEnvironment.shownDialogs.Remove (this);
			IsShowing = false;
		}

		public virtual void Dismiss ()
		{
			var wasListed = false;
			lock (HostEnvironment.shownDialogs)
				wasListed = HostEnvironment.shownDialogs.Remove (this);
			if (!IsShowing && !wasListed && !created)
				return;
			var wasShowing = IsShowing;
			IsShowing = false;
			if (Window.DecorView.IsAttachedToWindow) {
				Window.DecorView.DispatchDetachedFromWindow ();
				OnDetachedFromWindow ();
			}
			if (wasShowing)
				OnStop ();
			created = false;
			dismissListener?.OnDismiss (this);
			DismissEvent?.Invoke (this, EventArgs.Empty);
		}

		public virtual void Cancel ()
		{
			cancelListener?.OnCancel (this);
			CancelEvent?.Invoke (this, EventArgs.Empty);
			Dismiss ();
		}
	}

	public enum DialogButtonType
	{
		Neutral = -3,
		Negative = -2,
		Positive = -1,
	}

	[Register ("android/app/AlertDialog", DoNotGenerateAcw = true)]
	public partial class AlertDialog : Dialog
	{
		readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> ();
		string message;
		View customView;
		string [] items;
		EventHandler<DialogClickEventArgs> itemsHandler;
		bool singleChoice;

		protected AlertDialog (Context context) : base (context) { }
		protected AlertDialog (Context context, int themeResId) : base (context, themeResId) { }

		public virtual void SetMessage (string message) => this.message = message;
		public virtual void SetView (View view) => customView = view;
		/// <summary>
		/// This stub ignores the icon; Android shows it beside the title.
		/// </summary>
		public virtual void SetIcon (int resId) { }

		public void SetButton (int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons [whichButton] = (text, handler);

		public virtual Button GetButton (int whichButton)
			=> FindViewById (whichButton == (int) DialogButtonType.Positive ? Android.Resource.Id.Button1 : whichButton == (int) DialogButtonType.Negative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3) as Button;

		/// <summary>Builds the dialog's views: title, message, custom view, items and buttons (button1..3).</summary>
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			var panel = new LinearLayout (Context) { Orientation = Orientation.Vertical };
			if (Title != null)
				panel.AddView (new TextView (Context) { Id = Android.Resource.Id.Title, Text = Title });
			if (message != null)
				panel.AddView (new TextView (Context) { Id = Android.Resource.Id.Message, Text = message });
			if (customView != null) {
				// the custom view sits in the dialog's own frame (android:id/custom)
				var frame = new FrameLayout (Context) { Id = Android.Resource.Id.Custom };
				frame.AddView (customView);
				panel.AddView (frame);
			}
			for (var i = 0; items != null && i < items.Length; i++) {
				var which = i;
				var item = new TextView (Context) { Id = Android.Resource.Id.Text1, Text = items [i] };
				item.Click += (s, e) => { itemsHandler?.Invoke (this, new DialogClickEventArgs (which)); if (!singleChoice) Dismiss (); };
				panel.AddView (item);
			}
			foreach (var which in new [] { (int) DialogButtonType.Positive, (int) DialogButtonType.Negative, (int) DialogButtonType.Neutral }) {
				if (!buttons.TryGetValue (which, out var button))
					continue;
				var view = new Button (Context) {
					Id = which == (int) DialogButtonType.Positive ? Android.Resource.Id.Button1 : which == (int) DialogButtonType.Negative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3,
					Text = button.text,
				};
				view.Click += (s, e) => { button.handler?.Invoke (this, new DialogClickEventArgs (which)); Dismiss (); };
				panel.AddView (view);
			}
			SetContentView (panel);
		}

		[Register ("android/app/AlertDialog$Builder", DoNotGenerateAcw = true)]
		public partial class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>> ();

			public Builder (Context context) { this.context = context; }
			/// <summary>
			/// This stub ignores themeResId, unlike Android, which builds the dialog with that
			/// theme.
			/// </summary>
			public Builder (Context context, int themeResId) : this (context) { }

			public virtual Context Context => context;

			Builder With (Action<AlertDialog> step)
			{
				steps.Add (step);
				return this;
			}

			static EventHandler<DialogClickEventArgs> Handler (IDialogInterfaceOnClickListener listener)
				=> listener == null ? null : (EventHandler<DialogClickEventArgs>) ((s, e) => listener.OnClick ((IDialogInterface) s, e.Which));

			public virtual Builder SetTitle (string title) => With (d => d.SetTitle (title));
			public virtual Builder SetTitle (int titleId) => With (d => d.SetTitle (titleId));
			public virtual Builder SetTitle (Java.Lang.ICharSequence title) => SetTitle (title?.ToString ());
			public virtual Builder SetMessage (string message) => With (d => d.SetMessage (message));
			public virtual Builder SetMessage (int messageId) => With (d => d.SetMessage (context.GetString (messageId)));
			public virtual Builder SetMessage (Java.Lang.ICharSequence message) => SetMessage (message?.ToString ());
			/// <summary>
			/// This stub ignores icons, which Android would show in the dialog's title.
			/// </summary>
			public virtual Builder SetIcon (int iconId) => this;
			public virtual Builder SetIcon (Android.Graphics.Drawables.Drawable icon) => this;
			public virtual Builder SetView (View view) => With (d => d.SetView (view));
			public virtual Builder SetView (int layoutResId) => With (d => d.SetView (LayoutInflater.From (context).Inflate (layoutResId, null)));
			public virtual Builder SetCancelable (bool cancelable) => With (d => d.SetCancelable (cancelable));
			public virtual Builder SetOnDismissListener (IDialogInterfaceOnDismissListener listener) => With (d => d.SetOnDismissListener (listener));
			public virtual Builder SetOnCancelListener (IDialogInterfaceOnCancelListener listener) => With (d => d.SetOnCancelListener (listener));
			public virtual Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) => With (d => d.SetButton ((int) DialogButtonType.Positive, text, handler));
			public virtual Builder SetPositiveButton (int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton (context.GetString (textId), handler);
			public virtual Builder SetPositiveButton (string text, IDialogInterfaceOnClickListener listener) => SetPositiveButton (text, Handler (listener));
			public virtual Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) => With (d => d.SetButton ((int) DialogButtonType.Negative, text, handler));
			public virtual Builder SetNegativeButton (int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton (context.GetString (textId), handler);
			public virtual Builder SetNegativeButton (string text, IDialogInterfaceOnClickListener listener) => SetNegativeButton (text, Handler (listener));
			public virtual Builder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler) => With (d => d.SetButton ((int) DialogButtonType.Neutral, text, handler));
			public virtual Builder SetNeutralButton (int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton (context.GetString (textId), handler);
			public virtual Builder SetItems (string [] items, EventHandler<DialogClickEventArgs> handler) => With (d => { d.items = items; d.itemsHandler = handler; });

			/// <summary>Items of which one is checked; a click tells the handler and leaves the dialog open.</summary>
			public virtual Builder SetSingleChoiceItems (string [] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => With (d => { d.items = items; d.itemsHandler = handler; d.singleChoice = true; });

			public virtual AlertDialog Create ()
			{
				var dialog = new AlertDialog (context);
				foreach (var step in steps)
					step (dialog);
				return dialog;
			}

			public virtual AlertDialog Show ()
			{
				var dialog = Create ();
				dialog.Show ();
				return dialog;
			}
		}
	}
}
