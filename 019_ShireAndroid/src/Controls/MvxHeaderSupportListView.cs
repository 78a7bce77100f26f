/*
 * A ListView that binds through an MvvmCross adapter while supporting header rows. Once headers
 * are added, ListView wraps its adapter, so the Adapter property unwraps it. Item clicks are
 * shifted by the number of headers added through AddHeaderView before the bound item is looked up.
 * ItemClick and ItemLongClick commands hook the native events the first time a non-null command is
 * set, and the handlers are detached on dispose.
 */
using Object = Java.Lang.Object;
using System;
using System.Collections;
using System.Windows.Input;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Util;
using Android.Widget;

using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Droid.Views;

namespace Shire.Android.Controls
{
    public class MvxHeaderSupportListView : ListView
    {
        /// <summary>
        /// The XML constructor uses a new MvxAdapter with the item template named in the
        /// attributes.
        /// </summary>
        public MvxHeaderSupportListView(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxHeaderSupportListView(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs)
        {
            // With no adapter nothing is set, and ItemsSource or ItemTemplateId need an adapter
            // assigned before use.
            if (adapter == null)
            {
                return;
            }

            var itemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            adapter.ItemTemplateId = itemTemplateId;
            Adapter = adapter;
        }

        protected MvxHeaderSupportListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Counts headers added through this override; removals are not subtracted.
        /// </summary>
        int headerCount = 0;
        public override void AddHeaderView(View v)
        {
            headerCount++;
            base.AddHeaderView(v);
        }

        public new IMvxAdapter Adapter
        {
            get
            {
                // With headers present, ListView holds a HeaderViewListAdapter around the set
                // adapter. This returns the inner adapter, or null when it is not an IMvxAdapter.
                return ((base.Adapter as HeaderViewListAdapter)?.WrappedAdapter ?? base.Adapter) as IMvxAdapter;
            }
            set
            {
                var oldMvxAdapter = Adapter;
                if (oldMvxAdapter == value)
                {
                    return;
                }

                // Replacing an adapter carries the items and template over. The old adapter's
                // ItemsSource is cleared after the swap, so it no longer holds the items.
                if (value != null && oldMvxAdapter != null)
                {
                    value.ItemsSource = oldMvxAdapter.ItemsSource;
                    value.ItemTemplateId = oldMvxAdapter.ItemTemplateId;
                }

                // The value must also be an IListAdapter for this cast.
                base.Adapter = (IListAdapter)value;

                if (oldMvxAdapter != null)
                {
                    oldMvxAdapter.ItemsSource = null;
                }
            }
        }


        /// <summary>
        /// MvvmCross sets this to null when the binding is torn down.
        /// </summary>
        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get
            {
                return Adapter.ItemsSource;
            }
            set
            {
                Adapter.ItemsSource = value;
            }
        }

        public int ItemTemplateId
        {
            get
            {
                return Adapter.ItemTemplateId;
            }
            set
            {
                Adapter.ItemTemplateId = value;
            }
        }

        ICommand _itemClick = null;
        bool _itemClickOverloaded;

        public new ICommand ItemClick
        {
            get
            {
                return _itemClick;
            }
            set
            {
                _itemClick = value;
                // Setting null keeps the handler attached; ExecuteCommandOnItem then ignores the
                // click.
                if (_itemClick != null)
                    EnsureItemClickOverloaded();
            }
        }

        void EnsureItemClickOverloaded()
        {
            if (_itemClickOverloaded)
                return;

            // The flag makes the subscription happen once, however often commands are assigned.
            _itemClickOverloaded = true;
            base.ItemClick += OnItemClick;
        }

        ICommand _itemLongClick = null;
        bool _itemLongClickOverloaded;

        public new ICommand ItemLongClick
        {
            get
            {
                return _itemLongClick;
            }
            set
            {
                _itemLongClick = value;
                if (_itemLongClick != null)
                    EnsureItemLongClickOverloaded();
            }
        }

        void EnsureItemLongClickOverloaded()
        {
            if (_itemLongClickOverloaded)
                return;

            _itemLongClickOverloaded = true;
            base.ItemLongClick += OnItemLongClick;
        }

        protected virtual void ExecuteCommandOnItem(ICommand command, int position)
        {
            if (command == null)
                return;
            // Positions count header rows: with 2 headers, position 5 maps to item 3. Positions 0
            // and 1 give negative indexes and are ignored.
            var index = position - headerCount;
            if (index < 0)
                return;
            var dataContext = Adapter.GetRawItem(index);
            if (dataContext == null)
                return;

            // Null items, and commands that refuse the item, are skipped.
            if (!command.CanExecute(dataContext))
                return;

            command.Execute(dataContext);
        }

        void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ExecuteCommandOnItem(ItemClick, e.Position);
        }

        void OnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            ExecuteCommandOnItem(ItemLongClick, e.Position);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                base.ItemLongClick -= OnItemLongClick;
                base.ItemClick -= OnItemClick;
            }
            base.Dispose(disposing);
        }
    }
}
