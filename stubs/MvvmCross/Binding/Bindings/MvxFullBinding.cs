// Stand-in for MvvmCross 5.x MvvmCross.Binding.Bindings (IMvxUpdateableBinding, MvxFullBinding): one binding
// between a source path on the data context and a target binding, in its mode, through its converter. Values go
// to the target on the main thread; the target's own changes go back to the source in the two-way modes.
using System;
using System.Globalization;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.Bindings
{
    public interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    public class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly string sourcePath;
        private readonly IMvxTargetBinding targetBinding;
        private readonly IMvxValueConverter converter;
        private readonly object converterParameter;
        private readonly MvxBindingMode mode;
        private MvxSourcePath source;
        private object dataContext;
        private bool isUpdatingTarget;

        public MvxFullBinding(object dataContext, string sourcePath, IMvxTargetBinding targetBinding, MvxBindingMode mode,
            IMvxValueConverter converter, object converterParameter)
        {
            this.sourcePath = sourcePath;
            this.targetBinding = targetBinding;
            this.converter = converter;
            this.converterParameter = converterParameter;
            this.mode = mode == MvxBindingMode.Default ? targetBinding.DefaultMode : mode;

            if (this.mode == MvxBindingMode.TwoWay || this.mode == MvxBindingMode.OneWayToSource)
            {
                targetBinding.SubscribeToEvents();
                targetBinding.ValueChanged += OnTargetValueChanged;
            }
            DataContext = dataContext;
        }

        public object DataContext
        {
            get => dataContext;
            set
            {
                dataContext = value;
                source?.Dispose();
                source = new MvxSourcePath(value, sourcePath);
                if (mode == MvxBindingMode.OneWay || mode == MvxBindingMode.TwoWay)
                    source.Changed += (s, e) => UpdateTargetFromSource();
                if (mode != MvxBindingMode.OneWayToSource)
                    UpdateTargetFromSource();
            }
        }

        private void UpdateTargetFromSource()
        {
            var path = source;
            // When the path cannot be read, or when the converter below answers UnsetValue, this
            // stub returns and leaves the target as it was, unlike MvvmCross, which sets the
            // target to the binding's fallback value instead.
            if (path == null || !path.TryGetValue(out var value))
                return;

            if (converter != null)
            {
                value = converter.Convert(value, targetBinding.TargetType, converterParameter, CultureInfo.CurrentUICulture);
                if (value == MvxBindingConstant.UnsetValue)
                    return;
            }

            Action update = () =>
            {
                isUpdatingTarget = true;
                try
                {
                    targetBinding.SetValue(MvxBindingValueConversion.ToType(value, targetBinding.TargetType));
                }
                catch (Exception e)
                {
                    MvxBindingTrace.Trace(MvxTraceLevel.Error, "Problem seen during binding execution for {0} - problem {1}", sourcePath, e);
                }
                finally
                {
                    isUpdatingTarget = false;
                }
            };
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                dispatcher.RequestMainThreadAction(update);
            else
                update();
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (isUpdatingTarget || source == null)
                return;
            var value = e.Value;
            try
            {
                if (converter != null)
                {
                    value = converter.ConvertBack(value, source.ValueType ?? typeof(object), converterParameter, CultureInfo.CurrentUICulture);
                    if (value == MvxBindingConstant.UnsetValue)
                        return;
                }
                source.TrySetValue(value);
            }
            catch (Exception exception)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Error, "Problem seen during binding execution for {0} - problem {1}", sourcePath, exception);
            }
        }

        public void Dispose()
        {
            targetBinding.ValueChanged -= OnTargetValueChanged;
            source?.Dispose();
            source = null;
            targetBinding.Dispose();
        }
    }
}
