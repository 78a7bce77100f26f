/*
 * Shows a modal in which a guest picks a weight and a unit of measure on two NumberPickers and
 * submits them through the view model. OnViewCreated first finds the views and copies the header
 * and button text from the view model. It then binds the pickers' range, value, value-change
 * command, unit items and selection, and the button click. After binding, it reaches into each
 * picker's inner EditText to restrict input, and finally tints both pickers green, partly through
 * Java reflection. CleanUp disposes every view reference and stores back what DisposeSafe returns.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.ShireMvx;
using System;
using System.Linq;
using Wolf.Android.Util;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Pages;


namespace Wolf.Android.Views.InWorkout.Pages
{
    [FragmentPresentation(typeof(InWorkoutViewModel), Resource.Id.guestWeightLogModalViewContainer, true)]

    public class GuestWeightLogModalView : BaseFragment<GuestWeightLogModalViewModel>
    {
        private NumberPicker weightAmountPicker;
        /// <summary>
        /// Inner text box of weightAmountPicker, located by GetNumberPickerEditText; null when the
        /// picker has no direct child of exact type EditText.
        /// </summary>
        private EditText weightAmountPickerEditText;
        private NumberPicker weightUnitOfMeasurePicker;
        private EditText weightUnitOfMeasurePickerEditText;
        private Button getResultsButton;
        private AppCompatTextView headerText;

        protected override int LayoutId => Resource.Layout.guestweightlogmodalview;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            weightAmountPicker = view.FindViewById<NumberPicker>(Resource.Id.weightAmountPicker);
            weightUnitOfMeasurePicker = view.FindViewById<NumberPicker>(Resource.Id.weightUnitOfMeasurePicker);
            getResultsButton = view.FindViewById<Button>(Resource.Id.guestWeightLogModalKgsButton);
            headerText = view.FindViewById<AppCompatTextView>(Resource.Id.txtHeaderText);

            // These are assigned once rather than bound, so later changes to ButtonText or
            // HeaderText on the view model are not shown.
            getResultsButton.Text = ViewModel.ButtonText;
            headerText.Text = ViewModel.HeaderText;

            var bindingSet = this.CreateBindingSet<GuestWeightLogModalView, GuestWeightLogModalViewModel>();

            bindingSet.Bind(getResultsButton).For(MvxBindingHelpers.ClickEvent(getResultsButton)).To(vm => vm.SaveWeight);
            // The range bindings come before Value so that MinValue and MaxValue are in place when
            // SelectedWeight is pushed, since NumberPicker keeps Value inside that range.
            bindingSet.Bind(weightAmountPicker).For(x => x.MinValue).To(vm => vm.WeightMinValue);
            bindingSet.Bind(weightAmountPicker).For(x => x.MaxValue).To(vm => vm.WeightMaxValue);
            bindingSet.Bind(weightAmountPicker).For(x => x.Value).To(vm => vm.SelectedWeight);
            // NumberPickerChangedValue, Items and SelectedItem are string-named binding targets,
            // not properties of NumberPicker.
            bindingSet.Bind(weightAmountPicker).For("NumberPickerChangedValue").To(vm => vm.ValueChanged);

            bindingSet.Bind(weightUnitOfMeasurePicker).For("Items").To(vm => vm.WeightUnitOfMeasure).OneWay();
            bindingSet.Bind(weightUnitOfMeasurePicker).For("SelectedItem").To(vm => vm.SelectedUnitOfMeasure);

            // Nothing is pushed to the views until Apply runs, so every Bind call must come before
            // it.
            bindingSet.Apply();

            // ChangeNumberPickerInputType dereferences its argument, so this lookup must find an
            // EditText child.
            weightAmountPickerEditText = GetNumberPickerEditText(weightAmountPicker);
            ChangeNumberPickerInputType(weightAmountPickerEditText);

            weightUnitOfMeasurePickerEditText = GetNumberPickerEditText(weightUnitOfMeasurePicker);
            DisableEditTextEditability(weightUnitOfMeasurePickerEditText);

            // Runs last because it colours the EditText fields filled in just above; a null
            // EditText only skips the text-colour step.
            StyleNumberPickers();
        }

        protected override void CleanUp()
        {
            weightAmountPicker = weightAmountPicker.DisposeSafe();
            weightAmountPickerEditText = weightAmountPickerEditText.DisposeSafe();
            weightUnitOfMeasurePicker = weightUnitOfMeasurePicker.DisposeSafe();
            weightUnitOfMeasurePickerEditText = weightUnitOfMeasurePickerEditText.DisposeSafe();
            getResultsButton = getResultsButton.DisposeSafe();
            headerText = headerText.DisposeSafe();
        }

        private void StyleNumberPickers()
        {
            // Each picker gets three colour changes: its EditText text, the private paint used to
            // draw the wheel numbers, and the private selection divider drawable. Each reflective
            // step has its own try block, so a missing field skips only that step. Only
            // NoSuchFieldException is caught; any other exception propagates.
            Action<NumberPicker, EditText, Color> SetNumberPickerTextColor = (NumberPicker picker, EditText pickerEditText, Color textColor) =>
            {
                if (pickerEditText != null)
                {
                    pickerEditText.SetTextColor(textColor);
                }
                try
                {
                    // GetDeclaredField searches only the runtime class itself, so on a
                    // NumberPicker subclass the field is not found and the catch below logs it.
                    var selectorWheelPaintField = picker.Class.GetDeclaredField("mSelectorWheelPaint");
                    selectorWheelPaintField.Accessible = true;
                    var paint = selectorWheelPaintField.Get(picker) as Paint;
                    if (paint != null)
                    {
                        paint.Color = textColor;
                    }

                    // Redraws so the wheel uses the recoloured paint at once.
                    picker.Invalidate();
                }
                catch (Java.Lang.NoSuchFieldException)
                {
                    Log.Error("GuestWeightModal", "SelectorWheelPaint field not found on NumberPicker", null);
                }

                try
                {
                    var dividerField = picker.Class.GetDeclaredField("mSelectionDivider");
                    // The previous accessibility flag is restored after the write.
                    var isAccessible = dividerField.Accessible;
                    dividerField.Accessible = true;
                    dividerField.Set(picker, new ColorDrawable(textColor));
                    dividerField.Accessible = isAccessible;

                    picker.Invalidate();
                }
                catch (Java.Lang.NoSuchFieldException)
                {
                    Log.Error("GuestWeightModal", "Divider field not found on NumberPicker", null);
                }
            };

            // ContextCompat.GetColor returns a packed ARGB int, which Color wraps. Context must be
            // non-null here, which holds while the view is being created.
            var greenColor = new Color(ContextCompat.GetColor(Context, Resource.Color.fenrevio_green2));

            SetNumberPickerTextColor(weightAmountPicker, weightAmountPickerEditText, greenColor);
            SetNumberPickerTextColor(weightUnitOfMeasurePicker, weightUnitOfMeasurePickerEditText, greenColor);
        }

        private EditText GetNumberPickerEditText(NumberPicker picker)
        {
            int count = picker.ChildCount;

            var childAtIndexFunc = new Func<int, View>(picker.GetChildAt);

            // Scans direct children from index 0 to ChildCount-1 and returns the first whose
            // runtime type is exactly EditText. A subclass such as AppCompatEditText does not
            // match because the test is ==, not is. It returns null when there is no match or when
            // ChildCount is 0.
            return Enumerable.Range(0, count).Select<int, View>(childAtIndexFunc).FirstOrDefault(x => x.GetType() == typeof(EditText)) as EditText;
        }

        private void ChangeNumberPickerInputType(EditText editText)
        {
            // ClassNumber without the decimal or signed flags, so the numeric keyboard offers
            // whole numbers only.
            editText.InputType = global::Android.Text.InputTypes.ClassNumber;
        }

        private void DisableEditTextEditability(EditText editText)
        {
            // Not clickable or focusable, so the unit can be changed only by scrolling the wheel,
            // never by typing.
            editText.Clickable = false;
            editText.Focusable = false;
        }
    }
}
