// Stand-in for MvvmCross 5.x MvvmCross.Droid.Support.V7.RecyclerView (IMvxRecyclerAdapter, MvxRecyclerAdapter,
// MvxRecyclerViewHolder, MvxRecyclerView): a recycler view over a bound items source (followed through
// INotifyCollectionChanged); each item's view is inflated from the item template with its own binding context and
// bound to the item; a tap on it runs the ItemClick command with the item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platform.WeakSubscription;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public interface IMvxRecyclerAdapter
    {
        IEnumerable ItemsSource { get; set; }

        int ItemTemplateId { get; set; }

        ICommand ItemClick { get; set; }

        ICommand ItemLongClick { get; set; }

        object GetItem(int position);
    }

    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, IMvxBindingContextOwner
    {
        private ICommand click;
        private ICommand longClick;
        private bool clickSubscribed;

        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView)
        {
            BindingContext = context;
        }

        public MvxRecyclerViewHolder(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public ICommand Click
        {
            get => click;
            set
            {
                click = value;
                if (click != null && !clickSubscribed && ItemView != null)
                {
                    ItemView.Click += OnItemViewClick;
                    clickSubscribed = true;
                }
            }
        }

        /// <summary>Kept for the adapter; a long press is not raised here.</summary>
        public ICommand LongClick
        {
            get => longClick;
            set => longClick = value;
        }

        private void OnItemViewClick(object sender, EventArgs e)
        {
            var command = click;
            var item = DataContext;
            if (command != null && command.CanExecute(item))
                command.Execute(item);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (clickSubscribed && ItemView != null)
                    ItemView.Click -= OnItemViewClick;
                BindingContext?.ClearAllBindings();
            }
            base.Dispose(disposing);
        }
    }

    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter, IMvxRecyclerAdapter
    {
        private IEnumerable itemsSource;
        private IDisposable subscription;
        private int itemTemplateId;

        public MvxRecyclerAdapter()
            : this(MvxAndroidBindingContextHelpers.Current())
        {
        }

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        public MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }

        public ICommand ItemLongClick { get; set; }

        [MvxSetToNullAfterBinding]
        public virtual IEnumerable ItemsSource
        {
            get => itemsSource;
            set => SetItemsSource(value);
        }

        public virtual int ItemTemplateId
        {
            get => itemTemplateId;
            set
            {
                if (itemTemplateId == value)
                    return;
                itemTemplateId = value;
                if (itemsSource != null)
                    NotifyDataSetChanged();
            }
        }

        protected virtual void SetItemsSource(IEnumerable value)
        {
            if (ReferenceEquals(itemsSource, value))
                return;
            subscription?.Dispose();
            subscription = null;
            itemsSource = value;
            if (itemsSource is INotifyCollectionChanged observable)
                subscription = observable.WeakSubscribe(OnItemsSourceCollectionChanged);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Every collection change, whatever its action, redraws the whole list in this stub,
        /// whereas the MvvmCross adapter sends item-range notices for adds, removes, replaces and
        /// moves and redraws everything only on a reset.
        /// </summary>
        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        public override int ItemCount => itemsSource.Count();

        public virtual object GetItem(int position) => itemsSource.ElementAt(position);

        /// <summary>The view type is the item template's layout id.</summary>
        public override int GetItemViewType(int position) => ItemTemplateId;

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext?.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
            => bindingContext.BindingInflate(viewType, parent, false);

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            if (holder is MvxRecyclerViewHolder bindable)
                bindable.DataContext = GetItem(position);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                subscription?.Dispose();
                subscription = null;
            }
            base.Dispose(disposing);
        }
    }

    public class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxRecyclerAdapter())
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, IMvxRecyclerAdapter adapter)
            : base(context, attrs)
        {
            if (adapter == null)
                return;
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
        }

        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new IMvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as IMvxRecyclerAdapter;
            set
            {
                var existing = Adapter;
                if (existing == value)
                    return;
                if (value != null && existing != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                    value.ItemClick = existing.ItemClick;
                    value.ItemLongClick = existing.ItemLongClick;
                }
                SetAdapter(value as Adapter);
                if (existing != null)
                    existing.ItemsSource = null;
            }
        }

        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set
            {
                if (Adapter != null)
                    Adapter.ItemsSource = value;
            }
        }

        public int ItemTemplateId
        {
            get => Adapter?.ItemTemplateId ?? 0;
            set
            {
                if (Adapter != null)
                    Adapter.ItemTemplateId = value;
            }
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set
            {
                if (Adapter != null)
                    Adapter.ItemClick = value;
            }
        }

        public ICommand ItemLongClick
        {
            get => Adapter?.ItemLongClick;
            set
            {
                if (Adapter != null)
                    Adapter.ItemLongClick = value;
            }
        }
    }
}
