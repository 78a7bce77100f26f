/*
 * A fragment that shows a target wattage with increase and decrease buttons, where a tap moves it
 * one step and a press-and-hold repeats, speeding up over time. The working value lives in
 * _currentValue, seeded by SetupViewModel, moved by StepInterval and snapped to MinTarget or
 * MaxTarget near either end. Each step stamps a fresh Guid into lastTap, and the view model
 * receives the value only after 500 ms pass with no newer step. SetupViewModel must run before any
 * touch, since the handlers read viewModel without a null check.
 */
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Controls.InWorkout;
using Wolf.Core.ViewModels.InWorkout;
using static Wolf.Android.Controls.InWorkout.InWorkoutConstantWattsButton;

namespace Wolf.Android.Views.InWorkout
{
    public class InWorkoutConstantWattsView : BaseFragment
    {
        /// <summary>
        /// Hold timing: the first repeat comes 700 ms after the press, then every 250 ms, divided
        /// by 1.2 every 5 ticks with truncation and floored at 100 ms, so 250, 208, 173, 144, 120,
        /// then 100.
        /// </summary>
        private const int InitialHoldDelayMs = 700;
        private const int SecondaryHoldDelayMs = 250;
        private const int MinimumHoldDelayMs = 100;
        private const int TicksBeforeDecreasingHoldDelay = 5; // Decreases after 5 ticks
        /// <summary>
        /// Wait after the last step before the value is sent; any newer step inside this window
        /// cancels the pending send.
        /// </summary>
        private const int TapRegistrationDelayMs = 500;

        private IDisposable decrementButtonTouched;
        private IDisposable incrementButtonTouched;
        private ConstraintLayout increaseButtonContainer;
        private ConstraintLayout decreaseButtonContainer;

        private Shire.Android.Controls.FenrevioTextView constantWattsTitle;
        private Shire.Android.Controls.FenrevioTextView wattsValue;
        private Shire.Android.Controls.FenrevioTextView targetWattsLabel;
        private InWorkoutConstantWattsButton increaseButton;
        private InWorkoutConstantWattsButton decreaseButton;

        /// <summary>
        /// Local working value shown in the label and later sent; it is read and written both on
        /// the UI thread and inside Task.Run loops.
        /// </summary>
        private int _currentValue;
        /// <summary>
        /// Token of the most recent step; a repeat loop or pending send holding an older token
        /// stops without acting.
        /// </summary>
        private Guid lastTap;

        InWorkoutViewModel viewModel;
        protected override int LayoutId => Resource.Layout.fragment_workout_constant_watts;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            constantWattsTitle = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.in_workout_constant_watts_title_label);
            wattsValue = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.in_workout_constant_watts_watts_label);
            targetWattsLabel = view.FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.in_workout_constant_watts_target_label);
            increaseButton = view.FindViewById<InWorkoutConstantWattsButton>(Resource.Id.in_workout_constant_watts_increase_button);
            decreaseButton = view.FindViewById<InWorkoutConstantWattsButton>(Resource.Id.in_workout_constant_watts_decrease_button);
            increaseButtonContainer = view.FindViewById<ConstraintLayout>(Resource.Id.in_workout_constant_watts_increase_container);
            decreaseButtonContainer = view.FindViewById<ConstraintLayout>(Resource.Id.in_workout_constant_watts_decrease_container);

            // Shows the value seeded by SetupViewModel, or 0 if it has not been called yet.
            wattsValue.Text = _currentValue.ToString();

            SetupButtons();
            // The containers are passed as the views whose width sets how far each button's touch
            // area is widened.
            SetupTouchDelegate(increaseButtonContainer, increaseButton);
            SetupTouchDelegate(decreaseButtonContainer, decreaseButton);
            var set = this.CreateBindingSet<InWorkoutConstantWattsView, InWorkoutViewModel>();

            set.Bind(constantWattsTitle).For(x => x.Text).To(vm => vm.ConstantWattsTitle).OneWay();
            set.Bind(targetWattsLabel).For(x => x.Text).To(vm => vm.ConstantWattsTargetLabel).OneWay();

            set.Apply();

            // Disables a button at once if the seeded value already sits within one step of its
            // limit.
            UpdateEnableStatus();
        }

        public void SetupViewModel(InWorkoutViewModel viewModel)
        {
            this.viewModel = viewModel;
            // Only seeds the local value; nothing is sent back until a button changes it.
            _currentValue = viewModel.ConstantWattsModel.TargetWattsValue;
        }

        private void SetupButtons()
        {
            // The subscriptions are kept so CleanUp can dispose them and stop touch events from
            // reaching these handlers.
            decrementButtonTouched = decreaseButton.WhenTouched.Subscribe(_ =>
            {
                DecrementButtonTouched();
            });

            incrementButtonTouched = increaseButton.WhenTouched.Subscribe(_ =>
            {
                IncrementButtonTouched();
            });
        }

        private void IncrementButtonTouched()
        {
            // Ignores the touch at the maximum or while the decrease button is being held, so both
            // buttons never run repeat loops together.
            if(_currentValue >= viewModel.ConstantWattsModel.MaxTarget || decreaseButton.IsHolding)
            {
                return;
            }

            IncrementDecrementButtonHeld(InWorkoutConstantWattsButtonType.IncrementButton);
        }

        private void IncrementDecrementButtonReleased()
        {
            var vm = viewModel;
            // Debounced send: the token is captured before waiting, and the value is sent only if
            // no new step replaced it. Releasing, then pressing again 300 ms later, makes the
            // first wait find a different token, so only the later release sends.
            Task.Run(async () =>
            {
                var currentTap = lastTap;

                await Task.Delay(TapRegistrationDelayMs);

                if (currentTap.Equals(lastTap))
                {
                    // The value is read after the delay, so it is the latest one, not the one
                    // current at release.
                    vm?.SendConstantWattsTarget(_currentValue);
                    Activity?.RunOnUiThread(() =>
                    {
                        // Skips the UI refresh if the view fields have been cleared while the
                        // delay ran.
                        if (wattsValue == null || increaseButton == null || decreaseButton == null)
                        {
                            return;
                        }
                        UpdateWattsLabel(_currentValue);
                        UpdateEnableStatus();
                    });
                }
            });
        }

        private void DecrementButtonTouched()
        {
            if (_currentValue <= viewModel.ConstantWattsModel.MinTarget || increaseButton.IsHolding)
            {
                return;
            }
            IncrementDecrementButtonHeld(InWorkoutConstantWattsButtonType.DecrementButton);
        }

        private void IncrementDecrementButtonHeld(InWorkoutConstantWattsButtonType buttonType)
        {
            if (IsOtherButtonHeldDown(buttonType))
            {
                return;
            }

            // A new token makes any earlier repeat loop return and any earlier pending send do
            // nothing.
            var newTap = Guid.NewGuid();
            lastTap = newTap;

            // One immediate step per press, so a quick tap moves the value by exactly one
            // StepInterval.
            _currentValue = GetNextValue(buttonType);
            UpdateWattsLabel(_currentValue);

            // If this step leaves less than one step to the limit, the value is snapped to the
            // limit and sent. With MaxTarget 400 and StepInterval 10, 385 becomes 395, which is
            // above 390, so 400 is used.
            if (IsValueAtEndOfRange(buttonType))
            {
                SendCurrentValueAndRelease(buttonType);
                return;
            }

            // Repeat loop runs off the UI thread; label and enabled-state changes are marshalled
            // back through RunOnUiThread.
            Task.Run(async () =>
            {
                await Task.Delay(InitialHoldDelayMs);
                var ticksSinceLastHoldDelayUpdate = 0;
                var currentHoldDelay = SecondaryHoldDelayMs;

                while (IsThisButtonHeldDown(buttonType))
                {
                    // Another press has taken over, so this loop ends without sending.
                    if(newTap != lastTap)
                    {
                        return;
                    }

                    _currentValue = GetNextValue(buttonType);
                    Activity?.RunOnUiThread(() => { UpdateWattsLabel(_currentValue); UpdateEnableStatus(); });

                    if (IsValueAtEndOfRange(buttonType))
                    {
                        SendCurrentValueAndRelease(buttonType);
                        return;
                    }

                    // Counts ticks modulo 5; every fifth tick the delay shrinks.
                    ticksSinceLastHoldDelayUpdate = (ticksSinceLastHoldDelayUpdate + 1) % TicksBeforeDecreasingHoldDelay;
                    if (ticksSinceLastHoldDelayUpdate == 0)
                    {
                        // Integer truncation keeps the delay whole: 208 / 1.2 is 173.3, giving
                        // 173.
                        currentHoldDelay = Math.Max((int)(currentHoldDelay / 1.2f), MinimumHoldDelayMs);
                    }

                    await Task.Delay(currentHoldDelay);
                }
                // Reached once the button is no longer held; the end-of-range path sends through
                // SendCurrentValueAndRelease instead.
                IncrementDecrementButtonReleased();
            });
        }

        /// <summary>
        /// Snaps the value to the limit for the button's direction, refreshes the UI and starts the
        /// debounced send. It is called from the UI thread on the first step and from the loop
        /// thread during a hold.
        /// </summary>
        private void SendCurrentValueAndRelease(InWorkoutConstantWattsButtonType buttonType)
        {
            _currentValue = GetMinOrMaxByButtonType(buttonType);

            Activity.RunOnUiThread(() =>
            {
                UpdateWattsLabel(_currentValue);
                UpdateEnableStatus();
            });

            IncrementDecrementButtonReleased();
        }

        private int GetMinOrMaxByButtonType(InWorkoutConstantWattsButtonType type) => type == InWorkoutConstantWattsButtonType.DecrementButton ? viewModel.ConstantWattsModel.MinTarget : viewModel.ConstantWattsModel.MaxTarget;
        /// <summary>
        /// True when the button's next step would pass its limit, which ends the hold early.
        /// </summary>
        private bool IsValueAtEndOfRange(InWorkoutConstantWattsButtonType buttonType) => buttonType == InWorkoutConstantWattsButtonType.DecrementButton && IsDecrementButtonAtMinimum() || buttonType == InWorkoutConstantWattsButtonType.IncrementButton && IsIncrementButtonAtMaximum();

        /// <summary>
        /// With MaxTarget 400 and StepInterval 10, this is true for values above 390. If the view
        /// model or its model is null, the lifted comparison yields false.
        /// </summary>
        private bool IsIncrementButtonAtMaximum() => _currentValue > viewModel?.ConstantWattsModel?.MaxTarget - viewModel?.ConstantWattsModel?.StepInterval; 

        /// <summary>
        /// With MinTarget 100 and StepInterval 10, this is true for values below 110.
        /// </summary>
        private bool IsDecrementButtonAtMinimum() => _currentValue < viewModel?.ConstantWattsModel?.MinTarget + viewModel?.ConstantWattsModel?.StepInterval;

        private int GetNextValue(InWorkoutConstantWattsButtonType buttonType) => buttonType == InWorkoutConstantWattsButtonType.DecrementButton ? _currentValue - viewModel.ConstantWattsModel.StepInterval : _currentValue + viewModel.ConstantWattsModel.StepInterval;

        private bool IsThisButtonHeldDown(InWorkoutConstantWattsButtonType buttonType) => buttonType == InWorkoutConstantWattsButtonType.DecrementButton ? decreaseButton.IsHolding : increaseButton.IsHolding;

        private bool IsOtherButtonHeldDown(InWorkoutConstantWattsButtonType buttonType) => buttonType == InWorkoutConstantWattsButtonType.DecrementButton ? increaseButton.IsHolding : decreaseButton.IsHolding;

        private void UpdateWattsLabel(int value) => wattsValue.Text = value.ToString();

        /// <summary>
        /// A button is disabled once one more step would cross its limit, matching the snap rule
        /// above.
        /// </summary>
        private void UpdateEnableStatus()
        {
            increaseButton.Enabled = !IsIncrementButtonAtMaximum();
            decreaseButton.Enabled = !IsDecrementButtonAtMinimum();
        }

        /// <summary>
        /// Releases the view references and touch subscriptions, and also disposes the view model
        /// passed in through SetupViewModel.
        /// </summary>
        protected override void CleanUp()
        {
            increaseButton = increaseButton.DisposeSafe();
            decreaseButton = decreaseButton.DisposeSafe();
            constantWattsTitle = constantWattsTitle.DisposeSafe();
            wattsValue = wattsValue.DisposeSafe();
            targetWattsLabel = targetWattsLabel.DisposeSafe();
            increaseButtonContainer = increaseButtonContainer.DisposeSafe();
            decreaseButtonContainer = decreaseButtonContainer.DisposeSafe();
            
            decrementButtonTouched.Dispose();
            decrementButtonTouched = null;

            incrementButtonTouched.Dispose();
            incrementButtonTouched = null;

            viewModel?.Dispose();
            viewModel = null;
        }

        public void SetupTouchDelegate(View parentView, InWorkoutConstantWattsButton button)
        {
            // Posting defers the work until after layout, when the hit rectangles have real sizes.
            parentView.Post(new Action(() =>
            {
                var hitRect = new Rect();
                var parentHitRect = new Rect();

                //Get the bounds for the button view.
                button.GetHitRect(hitRect);

                parentView.GetHitRect(parentHitRect);

                //Extend the touch area
                hitRect.Right = (int)(hitRect.Right + (parentHitRect.Width()));
                // Widens the touch area horizontally by the container's width on each side. A
                // button spanning 100 to 200 in a 300-wide container then spans -200 to 500; the
                // vertical bounds stay the same.
                hitRect.Left = (int)(hitRect.Left - (parentHitRect.Width()));

                //Instantiate the TouchDelegate.
                if (button.Parent is View parentTouch)
                {
                    // GetHitRect gives the button's bounds in its parent's coordinates, so the
                    // delegate goes on that direct parent. It sends touches inside the widened
                    // rectangle to the button.
                    parentTouch.TouchDelegate = new TouchDelegate(hitRect, button);
                }
            }));
        }
    }
}
