/*
 * Feeds an MvvmCross list with a mixed sequence of day headers and workout rows. Each time the
 * items source is set, and again whenever that source raises collection-change events, FlattenList
 * rebuilds FlatList: each day model followed by the entries its DoForEach call visits. Count,
 * GetRawItem, GetPosition and the choice of row layout all index into FlatList rather than the
 * bound source, so positions count headers as well as workouts. Row views created by the adapter
 * are kept in a list so Dispose can release them.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.ExtensionMethods;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using fenreVio.Collections;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.WeakSubscription;
using Wolf.Core.Models;

namespace Wolf.Android.Views.Calendar
{
    //https://stackoverflow.com/questions/39514754/is-there-any-way-to-mix-more-than-one-cell-types-when-using-uicollectionview/39514986#39514986
    public class CalendarListViewAdapter : MvxAdapter
    {
        /// <summary>
        /// Picks the row layout from the type of the FlatList entry: day models get the header
        /// layout and any other entry gets the workout layout. For example, with two days holding
        /// three and one workouts, FlatList is [day, w, w, w, day, w], so position 4 gives the
        /// header layout.
        /// </summary>
        protected int GetTemplateIdForPosition(int position)
        {
            if (FlatList[position] is CalendarDayModel)
                return Resource.Layout.calendar_header;
            return Resource.Layout.calendar_workout;
        }

        /// <summary>
        /// Builds the row view for a layout id chosen by GetTemplateIdForPosition, sets its
        /// DataContext and records it in items so Dispose can release it later.
        /// </summary>
        protected MvvmCross.Binding.Droid.Views.IMvxListItemView CreateViewBasedOnInfo(object dataContext, int templateId)
        {
            MvvmCross.Binding.Droid.Views.IMvxListItemView v = null;
            if (templateId == Resource.Layout.calendar_header)
            {
                v = new CalendarSectionHeaderListItem(Context);
            }
            else if (templateId == Resource.Layout.calendar_workout)
            {
                v = new CalendarWorkoutListItem(Context);
            }

            v.DataContext = dataContext;
            items.Add(v);
            return v;
        }

        /// <summary>
        /// Flattened rows, replaced wholesale by FlattenList; null while no items source is set, in
        /// which case Count reports zero.
        /// </summary>
        public IList<object> FlatList { get; set; }

        /// <summary>
        /// Weak collection-change subscription to the current source; it is disposed before a new
        /// source is stored, so a replaced source no longer triggers rebuilds.
        /// </summary>
        private IDisposable _subscription;
        private IEnumerable _myItemSource;
        public CalendarListViewAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }


        public CalendarListViewAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }


        #region Populating item list

        /// <summary>
        /// Returns early when the same source is set again unless ReloadOnAllItemsSourceSets is on.
        /// Otherwise it drops the old subscription, stores the new source, subscribes weakly if the
        /// source reports collection changes, then rebuilds FlatList and asks the list to redraw.
        /// </summary>
        protected override void SetItemsSource(IEnumerable value)
        {
            if (_myItemSource == value && !ReloadOnAllItemsSourceSets)
                return;

            // Do not always unsubscribe, as the same items source
            // may be set after different ViewModel attachments.				

            if (_subscription != null)
            {
                _subscription.Dispose();
                _subscription = null;
            }

            _myItemSource = value; // This is the actual item source passed in. We hold on to this incase it's an observabelcollection so we can continue subscribing
            if (_myItemSource != null && !(_myItemSource is IList))
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Warning,
                                      "You are currently binding to IEnumerable - this can be inefficient, especially for large collections. Binding to IList is more efficient.");
            }

            var newObservable = _myItemSource as INotifyCollectionChanged;
            if (newObservable != null)
            {
                _subscription =
                    newObservable.WeakSubscribe(RootListChanged);
            }

            FlatList = FlattenList(_myItemSource);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Any change to the source, whatever its action, rebuilds the whole flat list instead of
        /// patching it, so the cost grows with the full size of the source.
        /// </summary>
        void RootListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FlatList = FlattenList(ItemsSource);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns null for a null source, which Count and GetRawItem treat as empty. Each source
        /// entry is cast to CalendarDayModel and added first, then every entry DoForEach hands back
        /// is appended after it, keeping each day's rows directly below its header.
        /// </summary>
        protected List<object> FlattenList(IEnumerable itemsSource)
        {
            if (itemsSource == null) return null;
            var results = new List<Object>();
            foreach (var item in itemsSource)
            {
                CalendarDayModel calendarDayModel = item as CalendarDayModel;
                results.Add(calendarDayModel); // this will be a CalendarDayModel
                calendarDayModel.DoForEach(x => { results.Add(x); }, false); // this will be a list of workout items
            }

            return results;
        }
        #endregion

        /// <summary>
        /// Resolves the layout for each position before delegating, so header and workout rows get
        /// different templates.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var tempID = GetTemplateIdForPosition(position);
            return GetView(position, convertView, parent, tempID);
        }

        /// <summary>
        /// Traces an error and returns no view when no source is set; otherwise the data context is
        /// the FlatList entry, not an element of the bound source.
        /// </summary>
        protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            if (_myItemSource == null)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Error,
                                      "GetView called when ItemsSource is null");
                return null;
            }

            var dataContext = GetRawItem(position);
            return GetBindableView(convertView, dataContext, templateId);
        }

        protected override MvvmCross.Binding.Droid.Views.IMvxListItemView CreateBindableView(object dataContext, int templateId)
        {
            return CreateViewBasedOnInfo(dataContext, templateId);
        }

        #region implement item access methods


        public override int Count => FlatList?.Count() ?? 0;

        public override int GetPosition(object item)
        {
            return FlatList.GetPosition(item);
        }

        public override object GetRawItem(int position)
        {
            // ElementAtOrDefault yields null for a position outside FlatList instead of throwing.
            return FlatList?.ElementAtOrDefault(position);
        }

        public override IEnumerable  ItemsSource
        {
            get { return _myItemSource; }
            set { SetItemsSource(value); }
        }

        public override int ItemTemplateId
        {
            get { return base.ItemTemplateId; }
            // Changing the template forces a redraw only when a source exists; rows rendered
            // through GetView still take their layout from GetTemplateIdForPosition.
            set
            {
                base.ItemTemplateId = value;
                if (_myItemSource != null)
                {
                    NotifyDataSetChanged();
                }
            }
        }

        public override int DropDownItemTemplateId
        {
            get { return base.DropDownItemTemplateId; }
            set
            {
                base.DropDownItemTemplateId = value;
                if (_myItemSource != null)
                {
                    NotifyDataSetChanged();
                }
            }
        }
        #endregion

        #region Listitem box consumer

        List<IMvxListItemView> items = new List<IMvxListItemView>();

  
        #endregion

        #region IDisposable
        /// <summary>
        /// On explicit disposal, each row view this adapter created is disposed if it implements
        /// IDisposable, before the base adapter is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(items != null)
                {
                    foreach(var item in items)
                    {
                        (item as IDisposable)?.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
