/*
 * A settings row that shows a title, optional content text and a spinner, inflated from a phone or
 * tablet layout chosen by the resolved device information. The title and content text colours come
 * from the SettingsSwitchItem styleable attributes in the XML, and default to white when those
 * attributes are absent.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Wolf.Core.Resources;
using Shire.Android.Controls;

using Android.Graphics;
using MvvmCross.Binding.Droid.Views;

using MvvmCross.Binding.BindingContext;
using Shire.Android.Converters;
using MvvmCross.Binding.Droid.BindingContext;
using fenreVio.Extensions.Android;
using Wolf.Android;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;

namespace Wolf.Android.Controls
{
  public class SettingsPickerItem : RelativeLayout, ISettingsPicker
  {
    FenrevioTextView title;
    FenrevioTextView content;

    public string Title
    {
      get { return title.Text; }
      set { title.SetTextIfChanged(value); }
    }

    public string Content
    {
      get { return content.Text; }
      set { content.SetTextIfChanged(value);
        // Null or empty content collapses the content view, so it takes no space in the row.
        content.Visibility =  string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
      }
    }

    public FenrevioTextView ContentTextView
    {
      get
      {
        return content;
      }
    }

    /// <summary>
    /// Exposed so that callers can bind the spinner's items and selection.
    /// </summary>
    public MvxSpinner Spinner { get; private set; }

    #region Constructor

    /// <summary>
    /// Used when the runtime wraps an existing Java object; nothing is inflated, so the view fields
    /// stay null.
    /// </summary>
    public SettingsPickerItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {

    }

    public SettingsPickerItem(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Init(attrs);
    }

    public SettingsPickerItem(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
      Init(attrs);
    }

    private void Init(IAttributeSet attrs)
    {
      Mvx.TryResolve(out IDeviceInformation dp);
      int layoutId = (dp != null && dp.IsTablet) ? Resource.Layout.SettingsPickerItemTablet : Resource.Layout.SettingsPickerItem;
      LayoutInflater.From(this.Context).Inflate(layoutId, this, true);
      title = FindViewById<FenrevioTextView>(Resource.Id.cell_text);
      content = FindViewById<FenrevioTextView>(Resource.Id.cell_text_content);
      Spinner = FindViewById<MvxSpinner>(Resource.Id.item_spinner);
      // Reads the colour attributes declared for SettingsSwitchItem, so both controls take the
      // same XML attributes.
      var styleInfo = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SettingsSwitchItem);
      try
      {
        var color = styleInfo.GetColor(Resource.Styleable.SettingsSwitchItem_cellTextColor, this.Context.GetColorCompat(Resource.Color.color_white_ffffff));
        title.SetTextColor(color);
        var contentColor = styleInfo.GetColor(Resource.Styleable.SettingsSwitchItem_cellContentTextColor, this.Context.GetColorCompat(Resource.Color.color_white_ffffff));
        content.SetTextColor(contentColor);
      }
      finally
      {
        // Recycling in finally returns the styled attribute array even if reading a colour throws.
        styleInfo?.Recycle();
      }
    }
    #endregion

    #region Cleanup
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // The child views are released only on an explicit dispose, not when the runtime finalizes
      // the object.
      if (disposing)
      {
        title?.Dispose();
        title = null;

        content?.Dispose();
        content = null;

        Spinner?.Dispose();
        Spinner = null;
      }
    }
    #endregion
  }
}
