// Stand-in for MvvmCross 5.x MvvmCross.Binding.Droid.Views adapters and items (IMvxAdapter, MvxAdapter,
// IMvxListItemView, MvxListItemView, MvxAttributeHelpers): an adapter over a bound items source (followed through
// INotifyCollectionChanged) that makes each item's view from the item template, bound to the item.
using System;
using System.Collections;
using System.Collections.Specialized;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.WeakSubscription;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
    {
        IEnumerable ItemsSource { get; set; }

        int ItemTemplateId { get; set; }

        int DropDownItemTemplateId { get; set; }

        int GetPosition(object value);

        object GetRawItem(int position);
    }

    public interface IMvxListItemView : IMvxDataConsumer
    {
        int TemplateId { get; }
    }

    /// <summary>An item's view: its template inflated into it, bound to the item.</summary>
    public class MvxListItemView : FrameLayout, IMvxListItemView, IMvxBindingContextOwner
    {
        private readonly int templateId;

        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, int templateId)
            : base(context)
        {
            this.templateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            if (templateId != 0)
                ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, this);
        }

        protected MvxListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public int TemplateId => templateId;

        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                if (BindingContext != null)
                    BindingContext.DataContext = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                BindingContext?.ClearAllBindings();
            base.Dispose(disposing);
        }
    }

    public class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private IEnumerable itemsSource;
        private IDisposable subscription;
        private int itemTemplateId;
        private int dropDownItemTemplateId;

        public MvxAdapter(Context context)
            : this(context, MvxAndroidBindingContextHelpers.Current())
        {
        }

        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext;
        }

        public MvxAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected Context Context { get; private set; }

        protected IMvxAndroidBindingContext BindingContext { get; private set; }

        /// <summary>Each set of the items source reloads, even when it is the same one.</summary>
        public bool ReloadOnAllItemsSourceSets { get; set; }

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

        public virtual int DropDownItemTemplateId
        {
            get => dropDownItemTemplateId;
            set
            {
                if (dropDownItemTemplateId == value)
                    return;
                dropDownItemTemplateId = value;
                if (itemsSource != null)
                    NotifyDataSetChanged();
            }
        }

        protected virtual void SetItemsSource(IEnumerable value)
        {
            if (ReferenceEquals(itemsSource, value) && !ReloadOnAllItemsSourceSets)
                return;
            subscription?.Dispose();
            subscription = null;
            itemsSource = value;
            if (itemsSource != null && !(itemsSource is IList))
                MvxBindingTrace.Trace(MvxTraceLevel.Warning, "Binding to IEnumerable rather than IList - this can be inefficient, especially for large lists");
            if (itemsSource is INotifyCollectionChanged observable)
                subscription = observable.WeakSubscribe(OnItemsSourceCollectionChanged);
            NotifyDataSetChanged();
        }

        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged(e);
        }

        public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            RealNotifyDataSetChanged();
        }

        protected virtual void RealNotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        public override int Count => itemsSource.Count();

        public virtual int GetPosition(object value) => itemsSource.GetPosition(value);

        public virtual object GetRawItem(int position) => itemsSource.ElementAt(position);

        public override Java.Lang.Object GetItem(int position) => new MvxJavaContainer(GetRawItem(position));

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
            => GetView(position, convertView, parent, ItemTemplateId);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
            => GetView(position, convertView, parent, DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);

        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            if (itemsSource == null)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Error, "GetView called when ItemsSource is null");
                return null;
            }
            return GetBindableView(convertView, GetRawItem(position), templateId);
        }

        /// <summary>The recycled view rebound to the item when it came from the same template, else a new one.</summary>
        protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
        {
            if (convertView is IMvxListItemView recycled && recycled.TemplateId == templateId)
            {
                BindBindableView(dataContext, recycled);
                return convertView;
            }
            return CreateBindableView(dataContext, templateId) as View;
        }

        protected virtual void BindBindableView(object source, IMvxListItemView viewToUse)
        {
            viewToUse.DataContext = source;
        }

        protected virtual IMvxListItemView CreateBindableView(object dataContext, int templateId)
            => new MvxListItemView(Context, BindingContext?.LayoutInflaterHolder, dataContext, templateId);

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

    /// <summary>A .NET object handed out where Android asks for a Java object.</summary>
    public class MvxJavaContainer : Java.Lang.Object
    {
        public MvxJavaContainer(object item)
        {
            Object = item;
        }

        public object Object { get; }
    }

    public static class MvxAttributeHelpers
    {
        /// <summary>The layout named by the view's MvxItemTemplate attribute, or 0.</summary>
        public static int ReadListItemTemplateId(Context context, IAttributeSet attrs) => ReadTemplateId(attrs, "MvxItemTemplate");

        public static int ReadDropDownListItemTemplateId(Context context, IAttributeSet attrs) => ReadTemplateId(attrs, "MvxDropDownItemTemplate");

        /// <summary>
        /// Both readers ignore their context argument and match the attribute by its bare name in
        /// any namespace. MvvmCross instead reads MvxItemTemplate and MvxDropDownItemTemplate
        /// through the app's styleable attributes, obtained with that context.
        /// </summary>
        private static int ReadTemplateId(IAttributeSet attrs, string name)
        {
            if (attrs == null)
                return 0;
            for (var i = 0; i < attrs.AttributeCount; i++)
            {
                if (attrs.GetAttributeName(i) == name)
                    return attrs.GetAttributeResourceValue(i, 0);
            }
            return 0;
        }
    }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
    /// <summary>The binding context of the view now being inflated by a binding inflate (views made in a layout use it).</summary>
    public static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic]
        private static IMvxAndroidBindingContext current;

        public static IMvxAndroidBindingContext Current() => current;

        internal static IDisposable Push(IMvxAndroidBindingContext context)
        {
            var previous = current;
            current = context;
            return new Restore(previous);
        }

        private sealed class Restore : IDisposable
        {
            private readonly IMvxAndroidBindingContext previous;

            public Restore(IMvxAndroidBindingContext previous)
            {
                this.previous = previous;
            }

            public void Dispose() => current = previous;
        }
    }
}
