/*
 * Recycler adapter for the station row. Each new holder gets its own binding context and inflates
 * the station changer layout through it. The holder is wrapped in StationChangerItemViewPhone,
 * receives the adapter's click handlers, and is kept in a list so Dispose can dispose every holder
 * it created.
 */
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Core;

namespace Wolf.Android.Music.FeedFm.Phone {
  public class StationChangerItemAdapterPhone : MvxRecyclerAdapter {
    /// <summary>
    /// Grows by one for each holder created and is emptied only by disposal.
    /// </summary>
    private List<StationChangerItemViewPhone> stationItems = new List<StationChangerItemViewPhone>();

    public StationChangerItemAdapterPhone(IMvxAndroidBindingContext bindingContext) : base(
      bindingContext) { }

    /// <summary>
    /// Constructor Android uses when it wraps an existing Java adapter object.
    /// </summary>
    public StationChangerItemAdapterPhone(System.IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer) { }

    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(
      ViewGroup parent, int viewType) {
      // A binding context per item, built from the parent's context and the adapter's inflater
      // holder, keeps each station's bindings separate.
      var bindingContext = new MvxAndroidBindingContext(
        parent.Context, BindingContext.LayoutInflaterHolder);

      View itemBindingView = this.InflateViewForHolder(parent, viewType, bindingContext);

      // Passing ItemClick and LongClick lets taps on a station reach the command bound to the
      // list.
      var viewHolder = new StationChangerItemViewPhone(itemBindingView, bindingContext) {
        Click = this.ItemClick, LongClick = this.ItemLongClick
      };

      stationItems.Add(viewHolder);
      return viewHolder;
    }

    protected override View InflateViewForHolder(
      ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext) {
      return bindingContext.BindingInflate(
        Resource.Layout.InWorkoutMusicSettingsStationChanger,
        parent,
        attachToRoot: false);
    }

    protected override void Dispose(bool disposing) {
      // Holders are disposed only on an explicit dispose, not from the finalizer path.
      if ( disposing ) {
        foreach ( var item in stationItems ) {
          item.DisposeIfDisposable();
        }
      }

      base.Dispose(disposing);
    }
  }
}
