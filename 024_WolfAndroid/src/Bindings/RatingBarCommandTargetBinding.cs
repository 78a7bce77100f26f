/*
 * Binds an ICommand to a RatingBar. Each rating change runs the command with the rating truncated
 * to int, but only if CanExecute(null) allows it. The bar stays enabled only while CanExecute
 * returns true. The CanExecuteChanged subscription is weak and is replaced whenever a new command
 * is bound, and disposal detaches both the rating handler and that subscription.
 */
using System;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platform;
using MvvmCross.Platform.WeakSubscription;

namespace Wolf.Android.Bindings
{
    public class RatingBarCommandTargetBinding : MvxConvertingTargetBinding
    {
        private ICommand command;

        private IDisposable canExecuteSubscription;

        protected RatingBar RatingBar => (RatingBar)Target;

        public override Type TargetType => typeof(ICommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        /// <summary>
        /// Created once so every subscription uses the same delegate instance.
        /// </summary>
        readonly EventHandler<EventArgs> canExecuteEventHandler;

        public RatingBarCommandTargetBinding(RatingBar target) : base(target)
        {
            canExecuteEventHandler = OnCanExecuteChanged;
            RatingBar.RatingBarChange += RatingBar_RatingBarChange;
        }

        private void RatingBar_RatingBarChange(object sender, RatingBar.RatingBarChangeEventArgs e)
        {
            if(command == null)
            {
                return;
            }

            if(!command.CanExecute(null))
            {
                return;
            }

            // The float rating is truncated toward zero, so 3.5 stars runs the command with 3.
            command.Execute((int)e.Rating);
        }

        void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (RatingBar == null)
            {
                return;
            }

            // With no command bound, the bar is disabled.
            var shouldEnable = false;
            if (command != null)
            {
                shouldEnable = command.CanExecute(null);
            }

            RatingBar.Enabled = shouldEnable;
        }

        protected override void SetValueImpl(object target, object value)
        {
            // The old command's subscription is dropped first, so a replaced command can no longer
            // toggle the bar.
            if (canExecuteSubscription != null)
            {
                canExecuteSubscription.Dispose();
                canExecuteSubscription = null;
            }

            command = value as ICommand;
            if (command != null)
            {
                canExecuteSubscription = command.WeakSubscribe(canExecuteEventHandler);
            }
            // Applies the enabled state at once rather than waiting for the next
            // CanExecuteChanged; a null command disables the bar.
            OnCanExecuteChanged(null, null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                var ratingBar = Target as RatingBar;
                if (ratingBar != null)
                {
                    ratingBar.RatingBarChange -= RatingBar_RatingBarChange;
                }

                if (canExecuteSubscription != null)
                {
                    canExecuteSubscription.Dispose();
                    canExecuteSubscription = null;
                }
            }

            base.Dispose(isDisposing);
        }
    }
}
