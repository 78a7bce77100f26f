// Stand-in for MvvmCross 5.x MvvmCross.Binding.Droid.Views list views (MvxListView, MvxGridView, MvxSpinner: adapter
// views over an Mvx adapter whose item template is the layout's MvxItemTemplate attribute, with a bindable
// ItemsSource, and an ItemClick command run with the tapped item) and MvxImageView (an image named by a drawable name).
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
    /// <summary>What the Mvx adapter views share: the adapter from the layout's templates, item commands, adapter swaps.</summary>
    internal static class MvxAdapterViews
    {
        public static void Init(AdapterView view, Context context, IAttributeSet attrs, IMvxAdapter adapter, Func<ICommand> itemClick)
        {
            adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
            adapter.DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs);
            // the item of the adapter the view holds then (the app may have put its own in)
            view.ItemClick += (s, e) => Execute(itemClick(), (view as MvxListView)?.Adapter ?? (view as MvxGridView)?.Adapter ?? adapter, e.Position);
        }

        /// <summary>Runs an item command with the item at the tapped position.</summary>
        public static void Execute(ICommand command, IMvxAdapter adapter, int position)
        {
            if (command == null || adapter == null)
                return;
            var item = adapter.GetRawItem(position);
            if (item == null || !command.CanExecute(item))
                return;
            command.Execute(item);
        }

        /// <summary>Hands the old adapter's items and the templates its layout named to the new one; false when it is the same adapter.</summary>
        public static bool Replace(IMvxAdapter existing, IMvxAdapter value)
        {
            if (existing == value)
                return false;
            if (value != null && existing != null)
            {
                value.ItemsSource = existing.ItemsSource;
                // a template the layout named (0: none; the new adapter keeps its own)
                if (existing.ItemTemplateId != 0)
                    value.ItemTemplateId = existing.ItemTemplateId;
                if (existing.DropDownItemTemplateId != 0)
                    value.DropDownItemTemplateId = existing.DropDownItemTemplateId;
                existing.ItemsSource = null;
            }
            return true;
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
            MvxAdapterViews.Init(this, context, attrs, adapter, () => ItemClick);
            Adapter = adapter;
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
                if (MvxAdapterViews.Replace(Adapter, value))
                    base.Adapter = value;
            }
        }

        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public new ICommand ItemClick { get; set; }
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
            MvxAdapterViews.Init(this, context, attrs, adapter, () => ItemClick);
            Adapter = adapter;
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set
            {
                if (MvxAdapterViews.Replace(Adapter, value))
                    base.Adapter = value;
            }
        }

        [MvxSetToNullAfterBinding]
        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public new ICommand ItemClick { get; set; }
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
            MvxAdapterViews.Init(this, context, attrs, adapter, () => null);
            Adapter = adapter;
            ItemSelected += (s, e) => MvxAdapterViews.Execute(HandleItemSelected, Adapter, e.Position);
        }

        public new IMvxAdapter Adapter
        {
            get => base.Adapter as IMvxAdapter;
            set
            {
                if (MvxAdapterViews.Replace(Adapter, value))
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

    /// <summary>An image view whose image is named by a drawable name.</summary>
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

        private string drawableName;

        /// <summary>Shows the drawable resource of that name.</summary>
        public string DrawableName
        {
            get => drawableName;
            set
            {
                drawableName = value;
                SetImageResource(string.IsNullOrEmpty(value) ? 0 : Resources?.GetIdentifier(value, "drawable", Context?.PackageName) ?? 0);
            }
        }
    }
}
