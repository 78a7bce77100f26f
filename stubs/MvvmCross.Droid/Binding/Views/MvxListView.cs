// Stand-in for MvvmCross 5.x MvvmCross.Binding.Droid.Views list views (MvxListView, MvxGridView, MvxSpinner) and
// MvxImageView: adapter views over an Mvx adapter, with the bindable ItemsSource and ItemTemplateId (the
// MvxItemTemplate attribute of the layout), and ItemClick/ItemLongClick commands run with the tapped item.
using System;
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MvvmCross.Binding.Attributes;

namespace MvvmCross.Binding.Droid.Views
{
    /// <summary>Runs an item command with the item at the tapped position.</summary>
    internal static class MvxItemCommands
    {
        public static void Execute(ICommand command, IMvxAdapter adapter, int position)
        {
            if (command == null || adapter == null)
                return;
            var item = adapter.GetRawItem(position);
            if (item == null || !command.CanExecute(item))
                return;
            command.Execute(item);
        }
    }

    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs)
        {
            if (adapter == null)
                return;
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
            base.ItemClick += (s, e) => MvxItemCommands.Execute(ItemClick, Adapter, e.Position);
            base.ItemLongClick += (s, e) => MvxItemCommands.Execute(ItemLongClick, Adapter, e.Position);
        }

        protected MvxListView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set
            {
                var existing = Adapter;
                if (existing == value)
                    return;
                if (value != null && existing != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                }
                base.Adapter = value;
                if (existing != null)
                    existing.ItemsSource = null;
            }
        }

        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter.ItemTemplateId;
            set => Adapter.ItemTemplateId = value;
        }

        public new ICommand ItemClick { get; set; }

        public new ICommand ItemLongClick { get; set; }
    }

    public class MvxGridView : GridView
    {
        public MvxGridView(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxGridView(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs)
        {
            if (adapter == null)
                return;
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            Adapter = adapter;
            base.ItemClick += (s, e) => MvxItemCommands.Execute(ItemClick, Adapter, e.Position);
            base.ItemLongClick += (s, e) => MvxItemCommands.Execute(ItemLongClick, Adapter, e.Position);
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set
            {
                var existing = Adapter;
                if (existing == value)
                    return;
                if (value != null && existing != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                }
                base.Adapter = value;
                if (existing != null)
                    existing.ItemsSource = null;
            }
        }

        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter.ItemTemplateId;
            set => Adapter.ItemTemplateId = value;
        }

        public new ICommand ItemClick { get; set; }

        public new ICommand ItemLongClick { get; set; }
    }

    /// <summary>A spinner over an Mvx adapter; HandleSelected runs with the item the user selects.</summary>
    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs)
        {
            if (adapter == null)
                return;
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            adapter.DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs);
            Adapter = adapter;
            ItemSelected += (s, e) => MvxItemCommands.Execute(HandleItemSelected, Adapter, e.Position);
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set
            {
                var existing = Adapter;
                if (existing == value)
                    return;
                if (value != null && existing != null)
                {
                    value.ItemsSource = existing.ItemsSource;
                    value.ItemTemplateId = existing.ItemTemplateId;
                    value.DropDownItemTemplateId = existing.DropDownItemTemplateId;
                }
                base.Adapter = value;
            }
        }

        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        /// <summary>The item at the selected position; setting it selects that item.</summary>
        public object SelectedItem
        {
            get => SelectedItemPosition >= 0 ? Adapter?.GetRawItem(SelectedItemPosition) : null;
            set
            {
                var position = Adapter?.GetPosition(value) ?? -1;
                if (position >= 0)
                    SetSelection(position);
            }
        }

        public ICommand HandleItemSelected { get; set; }
    }

    /// <summary>An image view whose image is named by a URL or a drawable name (no images are fetched or packaged here).</summary>
    public class MvxImageView : ImageView
    {
        public MvxImageView(Context context)
            : base(context)
        {
        }

        public MvxImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected MvxImageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public string ImageUrl { get; set; }

        public string DrawableName { get; set; }
    }
}
