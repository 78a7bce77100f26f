/*
 * Binds an ICommand to swipe gestures on a view. BaseSwipeTargetBinding creates a SwipeTarget for
 * the view and runs the bound command with true for a left swipe and false for a right swipe, when
 * CanExecute allows. SwipeTargetBinding subscribes to one or both directions. The left-only and
 * right-only subclasses also consume the view's touches, and subscriptions are disposed with the
 * binding.
 */
using System;
using System.Windows.Input;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    public abstract class BaseSwipeTargetBinding : MvxTargetBinding
    {
        protected ICommand _command;

        public override Type TargetType => typeof(ICommand);

        protected View View => (View)Target;

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected SwipeTarget SwipeTarget { get; set; }

        public BaseSwipeTargetBinding(View view, bool captureTouch) : base(view)
        {
            // SwipeTarget installs itself as the view's touch listener, replacing any listener set
            // earlier.
            SwipeTarget = new SwipeTarget(view, captureTouch);
        }

        /// <summary>
        /// CanExecute is asked with null, while Execute receives the direction as a bool.
        /// </summary>
        protected void RunCommand(bool left)
        {
            if (_command == null)
            {
                return;
            }

            if (!_command.CanExecute(null))
            {
                return;
            }

            _command.Execute(left);
        }

        public override void SetValue(object value)
        {
            // A value that isn't an ICommand clears the command, so swipes then do nothing.
            _command = value as ICommand;
        }
    }

    public class SwipeTargetBinding : BaseSwipeTargetBinding
    {
        protected enum TargetDirection
        {
            Left,
            Right,
            Both,
        }

        IDisposable leftSwipeListener;
        IDisposable rightSwipeListener;

        /// <summary>
        /// Listens to both directions and leaves touches unconsumed, so the view still gets its own
        /// touch handling.
        /// </summary>
        public SwipeTargetBinding(View view) : base(view, false)
        {
            SetupTargetBinding(TargetDirection.Both);
        }

        protected SwipeTargetBinding(View view, bool captureInput, TargetDirection direction) : base(view, captureInput)
        {
            SetupTargetBinding(direction);
        }

        /// <summary>
        /// Each direction's previous subscription is disposed before resubscribing, so repeated
        /// setup never runs the command twice per swipe.
        /// </summary>
        protected void SetupTargetBinding(TargetDirection direction)
        {
            if (direction == TargetDirection.Both || direction == TargetDirection.Left)
            {
                leftSwipeListener?.Dispose();

                leftSwipeListener = SwipeTarget.SwipeLeft.Subscribe(x =>
                {
                    RunCommand(true);
                });
            }

            if (direction == TargetDirection.Both || direction == TargetDirection.Right)
            {

                rightSwipeListener?.Dispose();

                rightSwipeListener = SwipeTarget.SwipeRight.Subscribe(x =>
                {
                    RunCommand(false);
                });
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            leftSwipeListener?.Dispose();
            leftSwipeListener = null;

            rightSwipeListener?.Dispose();
            rightSwipeListener = null;
        }
    }

    public class LeftSwipeTargetBinding : SwipeTargetBinding
    {
        /// <summary>
        /// Reacts only to left swipes and consumes all touches on the view.
        /// </summary>
        public LeftSwipeTargetBinding(View view) : base(view, true, TargetDirection.Left)
        {

        }
    }

    public class RightSwipeTargetBinding : SwipeTargetBinding
    {
        /// <summary>
        /// Reacts only to right swipes and consumes all touches on the view.
        /// </summary>
        public RightSwipeTargetBinding(View view) : base(view, true, TargetDirection.Right)
        {

        }
    }
}
