/*
 * Binds an ICommand to an AutoCompleteTextViewWithCursorHack. The command's CanExecute sets the
 * control's Enabled state, and the control's enter event runs the command. Each new bound value
 * replaces the weak CanExecuteChanged subscription, and Dispose detaches both hooks.
 */
using Android.Graphics;
using fenreVio.Logger;
using MvvmCross.Binding;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Platform.WeakSubscription;
using System;
using System.Runtime.ConstrainedExecution;
using System.Windows.Input;
using Wolf.Android.Controls;

namespace Wolf.Android.Bindings
{
    /// <summary>
    /// Binds the binding to the autocomplete, hooking up the enter clicked command binding to the CanExecute
    /// </summary>
    public class AutoCompleteTextViewWithCursorHackTargetBinding : MvxConvertingTargetBinding
    {
        protected AutoCompleteTextViewWithCursorHack AutoComplete => (AutoCompleteTextViewWithCursorHack)Target;


        /// <summary>
        /// The currently bound command. Null leaves the control disabled and makes enter do
        /// nothing.
        /// </summary>
        private ICommand command;
        private IDisposable canExecuteSubscription;
        /// <summary>
        /// Created once in the constructor and reused for every WeakSubscribe call.
        /// </summary>
        private readonly EventHandler<EventArgs> canExecuteEventHandler;


        public override Type TargetType
        {
            get { return typeof(ICommand); }
        }


        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }


        public AutoCompleteTextViewWithCursorHackTargetBinding(AutoCompleteTextViewWithCursorHack target) : base(target)
        {
            canExecuteEventHandler = OnCanExecuteChanged;

            target.OnEnterClickedEvent += OnEnterClicked;
        }

        
        protected override void SetValueImpl(object target, object value)
        {
            // Drops the old command's subscription first, so a replaced command can no longer
            // toggle the control.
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

            // Runs immediately so Enabled matches the new value before any CanExecuteChanged
            // event. A null or non-ICommand value disables the control.
            OnCanExecuteChanged(null, null);
        }


        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (AutoComplete == null)
            {
                return;
            }

            var enabled = false;
            if (command != null)
            {
                enabled = command.CanExecute(null);
            }

            AutoComplete.Enabled = enabled;
        }


        private void OnEnterClicked(object sender, EventArgs e)
        {
            // CanExecute is checked again here, so an enter press cannot run a command that has
            // stopped being executable since the last Enabled update.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }


        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Target can be null by now, so the unsubscribe only happens while the control
                // still exists.
                if (this.AutoComplete != null)
                    this.AutoComplete.OnEnterClickedEvent -= OnEnterClicked;

                canExecuteSubscription?.Dispose();
            }

            base.Dispose(isDisposing);
        }
    }
}
