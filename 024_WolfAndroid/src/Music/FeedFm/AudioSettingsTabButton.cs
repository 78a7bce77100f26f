/*
 * A selectable tab button that inflates its own icon, label and bar layout into itself and
 * switches their colours between two styled sets. Init reads the highlighted and unhighlighted
 * colours from the AudioSettingsPageBar styleable, falling back to app colour defaults, and starts
 * every child in the off state. The Selected setter then swaps icon tint, label colour and bar
 * colour together, so all three stay in step with base.Selected. IconResource and Text forward to
 * the inflated children, and Dispose releases them after the base view.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using fenreVio.Extensions.Android;
using Splat;
using Wolf.Core.Controls;

namespace Wolf.Android.Music.FeedFm
{
  public class AudioSettingsTabButton
    : ConstraintLayout
  {
    private AppCompatImageView icon;
    private AppCompatTextView  label;
    private View     bar;

    private Color            highlightedTabBakcgroundColor;
    private Color            unhighlightedTabBackgroundColor;
    private Color            onText;
    private Color            offText;
    private ColorStateList   onTint;
    private ColorStateList   offTint;
    /// <summary>
    /// Layout resource inflated by Init; it must contain views with the ids icon, label and bar, or
    /// the setters below do nothing.
    /// </summary>
    private int              Layout => Resource.Layout.view_settings_pagebar_button;
    private bool             isDisposed;

    public AudioSettingsTabButton(Context context) : base(context)
    {
      Init(context);
    }

    public AudioSettingsTabButton(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Init(context, attrs);
    }

    public AudioSettingsTabButton(Context context, IAttributeSet attrs, int defStyleAttr)
      : base(context, attrs, defStyleAttr)
    {
      Init(context, attrs);
    }

    private void Init(Context context) => Init(context, null);

    private void Init(Context context, IAttributeSet attrs)
    {
      // Inflating with attachToRoot set to true adds the layout's views as children of this
      // ConstraintLayout, so the lookups below search inside this button.
      View view = LayoutInflater.From(context).Inflate(Layout, this, true);

      ClipToOutline = true;

      // The TypedArray is recycled in finally even if a read throws.
      TypedArray attributes = Context?.ObtainStyledAttributes(attrs, Resource.Styleable.AudioSettingsPageBar);
      try
      {
        if (attributes != null)
        {
          // Indices are positions within the AudioSettingsPageBar styleable, and each GetColor
          // default applies when that attribute is not set.
          highlightedTabBakcgroundColor   = attributes.GetColor(0, (int)Colors.AudioSettingsHighlightedColor.ToNative());
          unhighlightedTabBackgroundColor = attributes.GetColor(1, (int)Colors.AudioSettingsUnHighlightedColor.ToNative());
          // GetColorStateList takes no default here, so an unset tint leaves the field null and
          // the icon gets no tint list.
          onTint                          = attributes.GetColorStateList(2);
          offTint                         = attributes.GetColorStateList(3);
          onText                          = attributes.GetColor(2, (int)Colors.DefaultSelectedTextColor.ToNative());
          offText                         = attributes.GetColor(3, (int)Colors.DefaultUnselectedTextColor.ToNative());
        }
      }
      finally
      {
        attributes?.Recycle();
      }

      icon  = view?.FindViewById<AppCompatImageView>(Resource.Id.icon);
      label = view?.FindViewById<AppCompatTextView>(Resource.Id.label);
      bar   = view?.FindViewById(Resource.Id.bar);

      // Children start in the off state, which matches base.Selected being false on a new view.
      if (icon != null)
      {
        icon.ImageTintList = offTint;
      }
      label?.SetTextColor(offText);
      bar?.SetBackgroundColor(unhighlightedTabBackgroundColor);
    }

    private int iconResource;
    public int IconResource
    {
      get => iconResource;
      set
      {
        // The comparison skips reloading the same drawable. The backing field starts at 0, so
        // setting 0 first is ignored, and nothing is stored while the icon view is missing.
        if (iconResource == value || icon == null)
        {
          return;
        }

        iconResource = value;
        icon.SetImageResource(iconResource);
      }
    }

    public string Text
    {
      get => label?.Text;
      set
      {
        // Assignment is skipped when the label is missing or already shows the same text.
        if (label == null || label.Text == value)
        {
          return;
        }

        label.Text = value;
      }
    }

    public override bool Selected
    {
      get => base.Selected;
      set
      {
        // If any child is missing, the whole change is dropped, base.Selected included, so the
        // selection state and the colours never disagree.
        if (base.Selected == value || icon == null || label == null || bar == null)
        {
          return;
        }

        base.Selected = value;
        icon.ImageTintList = value ? onTint : offTint;
        label.SetTextColor(value ? onText : offText);
        bar.SetBackgroundColor(value ? highlightedTabBakcgroundColor : unhighlightedTabBackgroundColor);
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Children are released after base.Dispose, and the value DisposeSafe returns replaces each
      // reference.
      isDisposed = true;
      base.Dispose(disposing);
      icon  = icon.DisposeSafe();
      label = label.DisposeSafe();
      bar   = bar.DisposeSafe();
    }
  }
}
