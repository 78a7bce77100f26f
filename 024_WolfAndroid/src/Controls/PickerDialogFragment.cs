/*
 * Shows a modal dialog built around a NumberPicker that lists a collection's items by their
 * ToString text and reports the outcome through two observables. The constructor stores the
 * values, the preselected item, the title and the theme, and turns the width resource into pixels.
 * OnCreateDialog builds the picker and the AlertDialog. The OK button pushes the chosen item into
 * WhenSelectionChanged, and Cancel pushes true into WhenDialogCanceled. Callers subscribe to these
 * streams instead of reading a result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using fenreVio.Extensions.Android;

using Java.Lang.Reflect;

namespace Wolf.Android.Controls
{
	public class PickerDialogFragment<T> : global::Android.App.DialogFragment where T : class {
		Context context;
		NumberPicker picker;
		ObservableCollection<T> values;
		string title;
		int widthPx;
		T selectedValue;
		int theme;

		/// <summary>
		/// Emits the item at the picker's index when OK is pressed. Nothing is emitted until then.
		/// </summary>
		Subject<T> whenSelectionChanged = new Subject<T>();
		public IObservable<T> WhenSelectionChanged {
			get {
				return whenSelectionChanged;
			}
		}

		/// <summary>
		/// Emits true when Cancel is pressed.
		/// </summary>
		Subject<bool> whenDialogCanceled = new Subject<bool>();
		public IObservable<bool> WhenDialogCanceled {
			get {
				return whenDialogCanceled;
			}
		}

		public PickerDialogFragment(Context context, ObservableCollection<T> values, T selectedValue = null, string title = null,
		                            int widthResId = Resource.Dimension.default_dialog_width, int theme = Resource.Style.DialogTheme) {
			this.context = context;
			this.theme = theme;
			this.values = values;
			this.title = title;
			this.selectedValue = selectedValue;
			widthPx = context.Resources.GetDimensionPixelSize(widthResId);
		}

		public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) {
			picker = new NumberPicker(context);
			picker.MinValue = 0;
			picker.ShowDividers = ShowDividers.Beginning;
			picker.SetDividerDrawable(context.GetDrawable(Resource.Drawable.divider_dark_gray_picker));
			// Picker indexes run from 0 to Count - 1. The displayed strings are built from values
			// in the same order, so a picker index is also an index into values.
			picker.MaxValue = values.Count - 1;
			picker.SetDisplayedValues(values.Select(x => x.ToString()).ToArray());
			SetDividerColor(picker, (int)Activity.GetColorCompat(Resource.Color.border_dark_gray));

			// The preselected item must be in values. IndexOf uses the collection's equality
			// comparison to find its position.
			if (selectedValue != null) {
				picker.Value = values.IndexOf(selectedValue);
			}

			// Stops the picker's child views from taking focus, so its inner text field can't be
			// focused for typing.
			picker.DescendantFocusability = DescendantFocusability.BlockDescendants;

			var frameLayout = new FrameLayout(context);
			// The picker is wrapped in a FrameLayout so it can have the fixed pixel width from the
			// constructor and be centered in the dialog.
			frameLayout.AddView(picker, new FrameLayout.LayoutParams(widthPx, ViewGroup.LayoutParams.WrapContent, GravityFlags.Center));

			var builder = new AlertDialog.Builder(context, theme);
			builder.SetTitle(title)
			       .SetView(frameLayout)
			       .SetPositiveButton(Wolf.Core.Resources.AppStrings.okay_title.ToUpper(), OnPositiveClick)
			       .SetNegativeButton(Wolf.Core.Resources.AppStrings.cancel_title.ToUpper(), OnNegativeClick);

			return builder.Create();
		}

		/// <summary>
		/// Reads the picker's current index when OK is pressed and emits the item at that index.
		/// </summary>
		private void OnPositiveClick(object sender, DialogClickEventArgs e) {
			var selectedValue = picker.Value;
			whenSelectionChanged?.OnNext(values[selectedValue]);
		}

		private void OnNegativeClick(object sender, DialogClickEventArgs e) {
			whenDialogCanceled?.OnNext(true);
		}

		/// <summary>
		/// Uses Java reflection to open the NumberPicker's private field mSelectionDivider and
		/// replace it with a solid ColorDrawable of the given color. The field name must exist on
		/// the platform's NumberPicker class.
		/// </summary>
		private void SetDividerColor(NumberPicker numberPicker, int color) {
			var field = Java.Lang.Class.FromType(typeof(NumberPicker)).GetDeclaredField("mSelectionDivider");
			field.Accessible = true;
			field.Set(numberPicker, new global::Android.Graphics.Drawables.ColorDrawable(new Color(color)));
		}
	}
}
