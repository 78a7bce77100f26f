// Stand-in for AndroidX Fragment (Xamarin.AndroidX.Fragment): Fragment, FragmentActivity, FragmentManager,
// FragmentTransaction, DialogFragment and the fragment pager adapters. The lifecycle is Android's own order:
// a fragment added to an activity's manager follows the activity (created, activity created, started,
// resumed and back down); its view goes into the container view of the id it was added with; a dialog
// fragment shows its dialog while started. A transaction committed before the activity is started runs at
// its start, one committed later runs at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
	// the lifecycle states a fragment moves through, in order
	static class LifecycleState
	{
		internal const int Initializing = 0;
		internal const int Created = 1;
		internal const int ActivityCreated = 2;
		internal const int Started = 3;
		internal const int Resumed = 4;
	}

	[Register ("androidx/fragment/app/Fragment", DoNotGenerateAcw = true)]
	public partial class Fragment : Java.Lang.Object
	{
		internal int state;
		FragmentManager childFragmentManager;

		public Fragment () { }
		protected Fragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public FragmentActivity Activity => FragmentManager?.Host;
		public Context Context => Activity;
		public Bundle Arguments { get; set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public View View { get; private set; }
		public FragmentManager FragmentManager { get; internal set; }
		// made when first asked for, in the fragment's state (a pager's pages added to it after its view is up get theirs)
		public FragmentManager ChildFragmentManager
		{
			get {
				if (childFragmentManager == null) {
					childFragmentManager = new FragmentManager (null, this);
					childFragmentManager.Dispatch (state);
				}
				return childFragmentManager;
			}
		}
		public bool IsAdded => FragmentManager != null && state > LifecycleState.Initializing;
		public bool IsHidden { get; internal set; }
		public bool IsVisible => IsAdded && !IsHidden && View != null;
		internal bool IsRemoving { get; set; }

		public virtual void OnAttach (Context context) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnSaveInstanceState (Bundle outState) { }

		/// <summary>The inflater the fragment's view is made with: its activity's.</summary>
		public virtual LayoutInflater OnGetLayoutInflater (Bundle savedInstanceState) => LayoutInflater.From (Activity);

		/// <summary>
		/// With no activity this fails with a NullReferenceException, while the real fragment
		/// throws an IllegalStateException for not being attached.
		/// </summary>
		public void StartActivity (Intent intent) => Activity.StartActivity (intent);

		// one step of the lifecycle, up (to the next state) or down
		internal virtual void MoveUp (int to, ViewGroup container)
		{
			switch (to) {
			case LifecycleState.Created:
				OnAttach (Activity);
				// Saved state is always null here, since nothing keeps what OnSaveInstanceState
				// would save; the real manager gives a recreated fragment its saved bundle.
				OnCreate (null);
				break;
			case LifecycleState.ActivityCreated:
				View = OnCreateView (OnGetLayoutInflater (null), container, null);
				if (View != null) {
					// A container id with no view found leaves the fragment's view out of any
					// parent; the real manager throws an IllegalArgumentException for a missing
					// container.
					container?.AddView (View);
					if (IsHidden)
						View.Visibility = ViewStates.Gone;
					OnViewCreated (View, null);
				}
				OnActivityCreated (null);
				break;
			case LifecycleState.Started:
				OnStart ();
				break;
			case LifecycleState.Resumed:
				OnResume ();
				break;
			}
			state = to;
		}

		internal virtual void MoveDown (int from)
		{
			switch (from) {
			case LifecycleState.Resumed:
				OnPause ();
				break;
			case LifecycleState.Started:
				OnStop ();
				break;
			case LifecycleState.ActivityCreated:
				childFragmentManager?.Dispatch (LifecycleState.Initializing);
				OnDestroyView ();
				if (View?.Parent is ViewGroup parent)
					parent.RemoveView (View);
				View = null;
				break;
			case LifecycleState.Created:
				OnDestroy ();
				OnDetach ();
				break;
			}
			state = from - 1;
		}

		internal void MoveTo (int target, ViewGroup container)
		{
			while (state < target) {
				MoveUp (state + 1, container);
				childFragmentManager?.Dispatch (state);
			}
			while (state > target) {
				childFragmentManager?.Dispatch (state - 1);
				MoveDown (state);
			}
		}
	}

	[Register ("androidx/fragment/app/FragmentActivity", DoNotGenerateAcw = true)]
	public partial class FragmentActivity : Activity
	{
		FragmentManager supportFragmentManager;

		public FragmentActivity () { }
		protected FragmentActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager (this, null);

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SupportFragmentManager.Dispatch (LifecycleState.Created);
		}

		protected override void OnStart ()
		{
			base.OnStart ();
			SupportFragmentManager.Dispatch (LifecycleState.ActivityCreated);
			SupportFragmentManager.Dispatch (LifecycleState.Started);
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			SupportFragmentManager.Dispatch (LifecycleState.Resumed);
		}

		protected override void OnPause ()
		{
			SupportFragmentManager.Dispatch (LifecycleState.Started);
			base.OnPause ();
		}

		protected override void OnStop ()
		{
			SupportFragmentManager.Dispatch (LifecycleState.ActivityCreated);
			base.OnStop ();
		}

		protected override void OnDestroy ()
		{
			SupportFragmentManager.Dispatch (LifecycleState.Initializing);
			base.OnDestroy ();
		}

		/// <summary>Back pops the fragment back stack first; with none to pop, the activity handles it.</summary>
		public override void OnBackPressed ()
		{
			if (SupportFragmentManager.PopBackStackImmediate ())
				return;
			base.OnBackPressed ();
		}
	}

	/// <summary>The fragments of an activity (or of a parent fragment), and the transactions on them.</summary>
	[Register ("androidx/fragment/app/FragmentManager", DoNotGenerateAcw = true)]
	public partial class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity host;
		readonly List<Fragment> added = new List<Fragment> ();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction> ();
		readonly Stack<FragmentTransaction> backStack = new Stack<FragmentTransaction> ();
		int state;

		internal FragmentManager (FragmentActivity host, Fragment parent)
		{
			this.host = host;
			Parent = parent;
		}

		internal FragmentActivity Host => host ?? Parent?.Activity;
		internal Fragment Parent { get; }

		public IList<Fragment> Fragments => added.ToList ();
		public int BackStackEntryCount => backStack.Count;

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);

		/// <summary>
		/// Only added fragments are searched; the real manager also finds fragments that are still
		/// active though removed, such as one kept by a back stack entry.
		/// </summary>
		public Fragment FindFragmentByTag (string tag) => added.LastOrDefault (f => f.Tag == tag);

		public Fragment FindFragmentById (int id) => added.LastOrDefault (f => f.Id == id);

		public bool ExecutePendingTransactions ()
		{
			var ran = pending.Count > 0;
			while (pending.Count > 0) {
				var transaction = pending [0];
				pending.RemoveAt (0);
				Run (transaction, false);
			}
			return ran;
		}

		public bool PopBackStackImmediate ()
		{
			ExecutePendingTransactions ();
			if (backStack.Count == 0)
				return false;
			Run (backStack.Pop (), true);
			return true;
		}

		internal void Commit (FragmentTransaction transaction, bool now)
		{
			if (now) {
				ExecutePendingTransactions ();
				Run (transaction, false);
				return;
			}
			// as Android's: a commit runs on the main loop's next turn (a shown dialog's view model starts after Show returns)
			pending.Add (transaction);
			if (state >= LifecycleState.Started)
				new Handler (Looper.MainLooper).Post (() => { if (state >= LifecycleState.Started) ExecutePendingTransactions (); });
		}

		// the manager's owner moved to a state: so do its fragments
		internal void Dispatch (int newState)
		{
			state = newState;
			if (state >= LifecycleState.ActivityCreated)
				ExecutePendingTransactions ();
			foreach (var fragment in added.ToList ())
				fragment.MoveTo (Target (fragment), Container (fragment));
		}

		int Target (Fragment fragment) => fragment.IsRemoving ? LifecycleState.Initializing : state;

		ViewGroup Container (Fragment fragment)
		{
			if (fragment.Id == 0)
				return null;
			var root = Parent != null ? Parent.View : Host?.Window?.DecorView;
			return root?.FindViewById<ViewGroup> (fragment.Id);
		}

		void Run (FragmentTransaction transaction, bool reverse)
		{
			var ops = reverse ? transaction.Ops.AsEnumerable ().Reverse () : transaction.Ops;
			foreach (var op in ops) {
				var kind = op.Kind;
				if (reverse)
					kind = kind == FragmentTransaction.OpKind.Add ? FragmentTransaction.OpKind.Remove
						: kind == FragmentTransaction.OpKind.Remove ? FragmentTransaction.OpKind.Add
						: kind == FragmentTransaction.OpKind.Hide ? FragmentTransaction.OpKind.Show
						: kind == FragmentTransaction.OpKind.Show ? FragmentTransaction.OpKind.Hide : kind;
				switch (kind) {
				case FragmentTransaction.OpKind.Replace:
					foreach (var old in added.Where (f => f.Id == op.ContainerId).ToList ()) {
						op.Replaced.Add (old);
						Remove (old);
					}
					Add (op);
					break;
				case FragmentTransaction.OpKind.Add:
					if (reverse)
						foreach (var old in op.Replaced)
							Add (new FragmentTransaction.Op (FragmentTransaction.OpKind.Add, old.Id, old, old.Tag));
					else
						Add (op);
					break;
				case FragmentTransaction.OpKind.Remove:
					Remove (op.Fragment);
					break;
				case FragmentTransaction.OpKind.Hide:
				case FragmentTransaction.OpKind.Show:
					var hide = kind == FragmentTransaction.OpKind.Hide;
					if (op.Fragment.IsHidden != hide) {
						op.Fragment.IsHidden = hide;
						if (op.Fragment.View != null)
							op.Fragment.View.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
					}
					break;
				}
			}
			if (reverse && transaction.Ops.Any (o => o.Kind == FragmentTransaction.OpKind.Replace))
				foreach (var op in transaction.Ops.Where (o => o.Kind == FragmentTransaction.OpKind.Replace)) {
					Remove (op.Fragment);
					foreach (var old in op.Replaced)
						Add (new FragmentTransaction.Op (FragmentTransaction.OpKind.Add, old.Id, old, old.Tag));
				}
			if (!reverse && transaction.AddedToBackStack)
				backStack.Push (transaction);
		}

		void Add (FragmentTransaction.Op op)
		{
			var fragment = op.Fragment;
			// Adding a fragment that is already added does nothing here, while the real manager
			// throws an IllegalStateException.
			if (added.Contains (fragment))
				return;
			fragment.Id = op.ContainerId;
			fragment.Tag = op.Tag ?? fragment.Tag;
			fragment.FragmentManager = this;
			fragment.IsRemoving = false;
			added.Add (fragment);
			fragment.MoveTo (Target (fragment), Container (fragment));
		}

		void Remove (Fragment fragment)
		{
			if (!added.Contains (fragment))
				return;
			fragment.IsRemoving = true;
			fragment.MoveTo (LifecycleState.Initializing, null);
			added.Remove (fragment);
			fragment.FragmentManager = null;
		}
	}

	[Register ("androidx/fragment/app/FragmentTransaction", DoNotGenerateAcw = true)]
	public partial class FragmentTransaction : Java.Lang.Object
	{
		internal enum OpKind { Add, Replace, Remove, Hide, Show }

		internal sealed class Op
		{
			public Op (OpKind kind, int containerId, Fragment fragment, string tag)
			{
				Kind = kind;
				ContainerId = containerId;
				Fragment = fragment;
				Tag = tag;
			}

			public OpKind Kind { get; }
			public int ContainerId { get; }
			public Fragment Fragment { get; }
			public string Tag { get; }
			public List<Fragment> Replaced { get; } = new List<Fragment> ();
		}

		readonly FragmentManager manager;
		bool committed;

		internal FragmentTransaction (FragmentManager manager)
		{
			this.manager = manager;
		}

		internal List<Op> Ops { get; } = new List<Op> ();
		internal bool AddedToBackStack { get; private set; }

		FragmentTransaction With (OpKind kind, int containerId, Fragment fragment, string tag)
		{
			Ops.Add (new Op (kind, containerId, fragment, tag));
			return this;
		}

		public FragmentTransaction Add (int containerViewId, Fragment fragment) => With (OpKind.Add, containerViewId, fragment, null);
		public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag) => With (OpKind.Add, containerViewId, fragment, tag);
		public FragmentTransaction Add (Fragment fragment, string tag) => With (OpKind.Add, 0, fragment, tag);
		public FragmentTransaction Replace (int containerViewId, Fragment fragment) => With (OpKind.Replace, containerViewId, fragment, null);
		public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag) => With (OpKind.Replace, containerViewId, fragment, tag);
		public FragmentTransaction Remove (Fragment fragment) => With (OpKind.Remove, 0, fragment, null);
		public FragmentTransaction Hide (Fragment fragment) => With (OpKind.Hide, 0, fragment, null);
		public FragmentTransaction Show (Fragment fragment) => With (OpKind.Show, 0, fragment, null);

		// no screen here: animations are not played, and operations run in the order they were added
		public FragmentTransaction SetCustomAnimations (int enter, int exit) => this;
		public FragmentTransaction SetReorderingAllowed (bool reorderingAllowed) => this;

		public FragmentTransaction AddToBackStack (string name)
		{
			AddedToBackStack = true;
			return this;
		}

		public int Commit () => Run (false);
		public int CommitAllowingStateLoss () => Run (false);
		/// <summary>
		/// The back stack may be used with an immediate commit here; the real immediate commit
		/// throws an IllegalStateException when AddToBackStack was called.
		/// </summary>
		public void CommitNowAllowingStateLoss () => Run (true);

		int Run (bool now)
		{
			if (committed)
				throw new Java.Lang.IllegalStateException ("commit already called");
			committed = true;
			manager.Commit (this, now);
			return AddedToBackStack ? manager.BackStackEntryCount : -1;
		}
	}

	/// <summary>A fragment shown in a dialog: the dialog holds the fragment's view and shows while the fragment
	/// is started; dismissing it removes the fragment.</summary>
	[Register ("androidx/fragment/app/DialogFragment", DoNotGenerateAcw = true)]
	public partial class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
	{
		public const int StyleNormal = 0;
		public const int StyleNoTitle = 1;
		public const int StyleNoFrame = 2;
		public const int StyleNoInput = 3;

		bool dismissed;
		bool viewDestroyed;
		bool cancelable = true;

		public DialogFragment () { }
		protected DialogFragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Dialog Dialog { get; private set; }
		public bool ShowsDialog { get; set; } = true;
		public int Theme { get; private set; }

		public bool Cancelable {
			get => cancelable;
			set {
				cancelable = value;
				Dialog?.SetCancelable (value);
			}
		}

		public void SetStyle (int style, int theme)
		{
			// The style is ignored, so no title or frame is removed and no input is blocked as the
			// real SetStyle would do; only the theme is kept.
			Theme = theme;
		}

		public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity, Theme);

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

		public virtual void Dismiss () => DismissInternal (false);
		public virtual void DismissAllowingStateLoss () => DismissInternal (false);

		// dismisses the dialog (OnDismiss is called once, here or by the dialog) and removes the fragment
		void DismissInternal (bool fromOnDismiss)
		{
			if (dismissed)
				return;
			dismissed = true;
			if (Dialog != null) {
				Dialog.SetOnDismissListener (null);
				Dialog.Dismiss ();
				if (!fromOnDismiss)
					OnDismiss (Dialog);
			}
			viewDestroyed = true;
			// The fragment is always removed by a new transaction; the real one, when it was shown
			// with a transaction put on the back stack, pops that back stack entry instead.
			var removal = FragmentManager?.BeginTransaction ().Remove (this);
			// the removal runs on the main loop's next turn, as Android's commit does: the fragment keeps its dialog
			// through OnDismiss (dismissed by its dialog: Back, a tap outside), and its view model through what its
			// caller does after the dismissal (a date picker's activity reads the date picked)
			new Handler (Looper.MainLooper).Post (() => removal?.CommitAllowingStateLoss ());
		}

		public virtual void OnCancel (IDialogInterface dialog) { }

		public virtual void OnDismiss (IDialogInterface dialog)
		{
			if (!viewDestroyed)
				DismissInternal (true);
		}

		public override LayoutInflater OnGetLayoutInflater (Bundle savedInstanceState)
		{
			if (ShowsDialog && Dialog == null) {
				Dialog = OnCreateDialog (savedInstanceState);
				Dialog?.SetCancelable (cancelable);
				Dialog?.SetOnCancelListener (this);
				Dialog?.SetOnDismissListener (this);
			}
			return base.OnGetLayoutInflater (savedInstanceState);
		}

		internal override void MoveUp (int to, ViewGroup container)
		{
			if (to == LifecycleState.ActivityCreated && ShowsDialog) {
				// the view goes into the dialog, not into a container of the activity
				base.MoveUp (to, null);
				if (View != null && View.Parent == null)
					Dialog?.SetContentView (View);
				return;
			}
			base.MoveUp (to, container);
			if (to == LifecycleState.Started && Dialog != null) {
				viewDestroyed = false;
				Dialog.Show ();
			}
		}

		internal override void MoveDown (int from)
		{
			if (from == LifecycleState.Started)
				Dialog?.Hide ();
			if (from == LifecycleState.ActivityCreated && Dialog != null) {
				viewDestroyed = true;
				var dialog = Dialog;
				dialog.SetOnDismissListener (null);
				dialog.Dismiss ();
				if (!dismissed)
					OnDismiss (dialog);
				Dialog = null;
			}
			base.MoveDown (from);
		}
	}

	/// <summary>A pager adapter whose pages are fragments, added to the manager as the pager shows them.</summary>
	[Register ("androidx/fragment/app/FragmentPagerAdapter", DoNotGenerateAcw = true)]
	public abstract partial class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
	{
		readonly FragmentManager manager;

		protected FragmentPagerAdapter (FragmentManager fm)
		{
			manager = fm;
		}

		protected FragmentPagerAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract Fragment GetItem (int position);

		public override Java.Lang.Object InstantiateItem (ViewGroup container, int position)
		{
			// GetItem is asked for a new fragment each time a page is made; the real adapter first
			// looks for the one it made before, by its tag, and attaches it again.
			var fragment = GetItem (position);
			manager.BeginTransaction ().Add (container.Id, fragment).CommitNowAllowingStateLoss ();
			return fragment;
		}

		public override void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object)
		{
			// The page fragment is removed from the manager, while the real FragmentPagerAdapter
			// only detaches it, keeping the fragment for when the page comes back.
			if (@object is Fragment fragment)
				manager.BeginTransaction ().Remove (fragment).CommitNowAllowingStateLoss ();
		}

		public override bool IsViewFromObject (View view, Java.Lang.Object @object) => (@object as Fragment)?.View == view;
	}

	[Register ("androidx/fragment/app/FragmentStatePagerAdapter", DoNotGenerateAcw = true)]
	public abstract partial class FragmentStatePagerAdapter : FragmentPagerAdapter
	{
		/// <summary>
		/// This does just as its base does, adding and removing pages with no state kept; the real
		/// adapter saves each removed page's state and gives it back when the page returns.
		/// </summary>
		protected FragmentStatePagerAdapter (FragmentManager fm) : base (fm) { }
		protected FragmentStatePagerAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
