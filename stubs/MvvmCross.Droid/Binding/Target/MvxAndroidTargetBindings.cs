// Stand-in for MvvmCross 5.x MvvmCross.Binding.Droid.Target (the Android views' target bindings: MvxViewClickBinding,
// MvxTextViewTextTargetBinding, MvxViewVisibleBinding, MvxViewHiddenBinding, MvxViewVisibilityBinding,
// MvxCompoundButtonCheckedTargetBinding, MvxSeekBarProgressTargetBinding, MvxAndroidTargetBinding, MvxAdapterViewSelectedItemTargetBinding
// with its spinner and list-view forms) and MvvmCross.Binding.Droid.MvxAndroidBindingBuilder, which registers them
// by name: a Click binding runs the bound command when the view is clicked (and enables the view as the command
// can execute); a Text binding shows the value and, two-way, pushes typed text to the source; Checked likewise for
// compound buttons and Progress for seek bars (the user's drag); Visible/Hidden/Visibility show or hide the view.
using System;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.UI;

namespace MvvmCross.Binding.Droid
{
    public static class MvxAndroidBindingBuilder
    {
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Only these nine custom target bindings are registered here, so a name such as
            // LongClick has no custom binding in this stub, unlike MvvmCross, which registers
            // more.
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view));
            registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibleBinding(view));
            registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewHiddenBinding(view));
            registry.RegisterCustomBindingFactory<View>("Visibility", view => new MvxViewVisibilityBinding(view));
            registry.RegisterCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view));
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view));
            registry.RegisterCustomBindingFactory<SeekBar>("Progress", view => new MvxSeekBarProgressTargetBinding(view));
            registry.RegisterCustomBindingFactory<MvxSpinner>("SelectedItem", view => new MvxSpinnerSelectedItemBinding(view));
            registry.RegisterCustomBindingFactory<MvxListView>("SelectedItem", view => new MvxListViewSelectedItemTargetBinding(view));
        }
    }
}

namespace MvvmCross.Binding.Droid.Target
{
    /// <summary>A binding on an Android view (kept weakly).</summary>
    public abstract class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target)
            : base(target)
        {
        }
    }

    public class MvxViewClickBinding : MvxTargetBinding
    {
        private ICommand command;

        public MvxViewClickBinding(View view)
            : base(view)
        {
            view.Click += ViewOnClick;
        }

        protected View View => Target as View;

        public override Type TargetType => typeof(ICommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        private void ViewOnClick(object sender, EventArgs args)
        {
            var toExecute = command;
            if (toExecute != null && toExecute.CanExecute(null))
                toExecute.Execute(null);
        }

        public override void SetValue(object value)
        {
            if (command != null)
                command.CanExecuteChanged -= OnCanExecuteChanged;
            command = value as ICommand;
            if (command != null)
                command.CanExecuteChanged += OnCanExecuteChanged;
            RefreshEnabledState();
        }

        private void RefreshEnabledState()
        {
            var view = View;
            if (view != null)
                view.Enabled = command == null || command.CanExecute(null);
        }

        private void OnCanExecuteChanged(object sender, EventArgs e) => RefreshEnabledState();

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                var view = View;
                if (view != null)
                    view.Click -= ViewOnClick;
                if (command != null)
                    command.CanExecuteChanged -= OnCanExecuteChanged;
            }
            base.Dispose(isDisposing);
        }
    }

    public class MvxViewVisibleBinding : MvxAndroidTargetBinding
    {
        public MvxViewVisibleBinding(View view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(bool);

        protected virtual bool Inverted => false;

        protected override void SetValueImpl(object target, object value)
        {
            var visible = value is bool b ? b : value != null;
            ((View)target).Visibility = visible != Inverted ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    public class MvxViewHiddenBinding : MvxViewVisibleBinding
    {
        public MvxViewHiddenBinding(View view)
            : base(view)
        {
        }

        protected override bool Inverted => true;
    }

    /// <summary>The view's visibility from a ViewStates, an MvxVisibility or a bool.</summary>
    public class MvxViewVisibilityBinding : MvxAndroidTargetBinding
    {
        public MvxViewVisibilityBinding(View view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            var view = (View)target;
            switch (value)
            {
                case ViewStates states:
                    view.Visibility = states;
                    break;
                case MvxVisibility visibility:
                    view.Visibility = visibility == MvxVisibility.Visible ? ViewStates.Visible : visibility == MvxVisibility.Hidden ? ViewStates.Invisible : ViewStates.Gone;
                    break;
                case bool visible:
                    view.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
                    break;
                case int number:
                    view.Visibility = (ViewStates)number;
                    break;
                default:
                    view.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible;
                    break;
            }
        }
    }

    /// <summary>Shows the value as text; two-way by default, so that text typed into the view reaches the source.</summary>
    public class MvxTextViewTextTargetBinding : MvxAndroidTargetBinding
    {
        private bool subscribed;

        public MvxTextViewTextTargetBinding(TextView view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            var view = (TextView)target;
            var text = value?.ToString();
            if (view.Text != text)
                view.Text = text;
        }

        public override void SubscribeToEvents()
        {
            if (Target is TextView view)
            {
                view.TextChanged += OnTextChanged;
                subscribed = true;
            }
        }

        private void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (Target is TextView view)
                FireValueChanged(view.Text);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && subscribed && Target is TextView view)
                view.TextChanged -= OnTextChanged;
            base.Dispose(isDisposing);
        }
    }

    public class MvxCompoundButtonCheckedTargetBinding : MvxAndroidTargetBinding
    {
        private bool subscribed;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value)
        {
            ((CompoundButton)target).Checked = value is bool b && b;
        }

        public override void SubscribeToEvents()
        {
            if (Target is CompoundButton view)
            {
                view.CheckedChange += OnCheckedChange;
                subscribed = true;
            }
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) => FireValueChanged(e.IsChecked);

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && subscribed && Target is CompoundButton view)
                view.CheckedChange -= OnCheckedChange;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>A seek bar's progress; two-way by default: a progress the user drags to reaches the source.</summary>
    public class MvxSeekBarProgressTargetBinding : MvxAndroidTargetBinding
    {
        private bool subscribed;

        public MvxSeekBarProgressTargetBinding(SeekBar view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(int);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(object target, object value) => ((SeekBar)target).Progress = Convert.ToInt32(value ?? 0);

        public override void SubscribeToEvents()
        {
            if (Target is SeekBar view)
            {
                view.ProgressChanged += OnProgressChanged;
                subscribed = true;
            }
        }

        private void OnProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (e.FromUser)
                FireValueChanged(e.Progress);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && subscribed && Target is SeekBar view)
                view.ProgressChanged -= OnProgressChanged;
            base.Dispose(isDisposing);
        }
    }

    /// <summary>The selected item of an adapter view with an Mvx adapter: the item at the selected position.</summary>
    public abstract class MvxAdapterViewSelectedItemTargetBinding : MvxAndroidTargetBinding
    {
        private bool subscribed;

        protected MvxAdapterViewSelectedItemTargetBinding(AdapterView view)
            : base(view)
        {
        }

        public override Type TargetType => typeof(object);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected abstract IMvxAdapter AdapterOf(AdapterView view);

        protected abstract void Select(AdapterView view, int position);

        protected override void SetValueImpl(object target, object value)
        {
            var view = (AdapterView)target;
            var adapter = AdapterOf(view);
            if (adapter == null)
                return;
            var position = adapter.GetPosition(value);
            if (position >= 0)
                Select(view, position);
        }

        public override void SubscribeToEvents()
        {
            if (Target is AdapterView view)
            {
                // Here the spinner and list view bindings both follow ItemSelected and ItemClick.
                // In MvvmCross the spinner binding follows only ItemSelected and the list view
                // binding only ItemClick.
                view.ItemSelected += OnItemSelected;
                view.ItemClick += OnItemClick;
                subscribed = true;
            }
        }

        private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) => Report(e.Position);

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e) => Report(e.Position);

        private void Report(int position)
        {
            if (Target is AdapterView view && AdapterOf(view) is IMvxAdapter adapter)
                FireValueChanged(adapter.GetRawItem(position));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && subscribed && Target is AdapterView view)
            {
                view.ItemSelected -= OnItemSelected;
                view.ItemClick -= OnItemClick;
            }
            base.Dispose(isDisposing);
        }
    }

    public class MvxSpinnerSelectedItemBinding : MvxAdapterViewSelectedItemTargetBinding
    {
        public MvxSpinnerSelectedItemBinding(MvxSpinner spinner)
            : base(spinner)
        {
        }

        protected override IMvxAdapter AdapterOf(AdapterView view) => ((MvxSpinner)view).Adapter;

        protected override void Select(AdapterView view, int position) => view.SetSelection(position);
    }

    public class MvxListViewSelectedItemTargetBinding : MvxAdapterViewSelectedItemTargetBinding
    {
        public MvxListViewSelectedItemTargetBinding(MvxListView listView)
            : base(listView)
        {
        }

        protected override IMvxAdapter AdapterOf(AdapterView view) => ((MvxListView)view).Adapter;

        protected override void Select(AdapterView view, int position) => view.SetSelection(position);
    }
}
