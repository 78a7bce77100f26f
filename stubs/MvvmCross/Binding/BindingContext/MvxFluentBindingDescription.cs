// Stand-in for MvvmCross 5.x MvvmCross.Binding.BindingContext fluent bindings (MvxFluentBindingDescriptionSet,
// MvxFluentBindingDescription, MvxBindingContextOwnerExtensions): set.Bind(view).For(v => v.Text)
// .To(vm => vm.Title).OneWay().WithConversion(...); set.Apply() makes the bindings on the owner's binding context
// (descriptions chain: .Bind(next) describes the set's next binding, and a description's Apply() applies its set).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxApplicableTo
    {
        void ApplyTo(IMvxBindingContext context);
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxApplicableTo
    {
        private readonly TTarget target;
        private string targetName;
        private string sourcePath;
        private MvxBindingMode mode = MvxBindingMode.Default;
        private IMvxValueConverter converter;
        private string converterName;
        private object converterParameter;

        private readonly IMvxFluentBindingDescriptionSet<TSource> set;

        public MvxFluentBindingDescription(TTarget target)
        {
            this.target = target;
        }

        public MvxFluentBindingDescription(IMvxFluentBindingDescriptionSet<TSource> set, TTarget target)
            : this(target)
        {
            this.set = set;
        }

        /// <summary>Describes the next binding of the same set.</summary>
        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
            => set.Bind(childTarget);

        /// <summary>Applies the set this description belongs to.</summary>
        public void Apply()
        {
            set.Apply();
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            targetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
        {
            // v => v.ClickEvent(): a helper method answering the target's binding name
            targetName = targetPropertyPath.Body is MethodCallExpression && targetPropertyPath.Body.Type == typeof(string)
                ? (string)targetPropertyPath.Compile()(target) : MvxBindingPaths.Of(targetPropertyPath);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            sourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            sourcePath = MvxBindingPaths.Of(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To<TOtherSource>(Expression<Func<TOtherSource, object>> sourceProperty)
        {
            sourcePath = MvxBindingPaths.Of(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);

        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        public MvxFluentBindingDescription<TTarget, TSource> OneTime() => Mode(MvxBindingMode.OneTime);

        public MvxFluentBindingDescription<TTarget, TSource> OneWayToSource() => Mode(MvxBindingMode.OneWayToSource);

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode bindingMode)
        {
            mode = bindingMode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter valueConverter, object converterParameter = null)
        {
            converter = valueConverter;
            converterName = null;
            this.converterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>(object converterParameter = null)
            where TValueConverter : IMvxValueConverter, new()
        {
            return WithConversion(new TValueConverter(), converterParameter);
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string valueConverterName, object converterParameter = null)
        {
            converterName = valueConverterName;
            converter = null;
            this.converterParameter = converterParameter;
            return this;
        }

        /// <summary>The bound command is executed with this parameter.</summary>
        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter)
        {
            converter = new MvxCommandParameterValueConverter();
            converterName = null;
            converterParameter = parameter;
            return this;
        }

        public void ApplyTo(IMvxBindingContext context)
        {
            if (target == null)
            {
                // as MvvmCross does: no target, no binding (the error is traced)
                MvxBindingTrace.Trace(MvxTraceLevel.Error, "Failed to create target binding for {0}: the target is null", sourcePath ?? "(the source)");
                return;
            }
            // no target name, or an empty one, takes the view type's default binding (a text view's Text)
            var name = !string.IsNullOrEmpty(targetName) ? targetName : (Mvx.TryResolve(out IMvxBindingNameLookup names) ? names.DefaultFor(target.GetType()) : null);
            var targetBinding = MvxTargetBindings.Create(target, name);
            if (targetBinding == null)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Error, "Failed to create target binding for {0} on {1}", name ?? "(default)", target.GetType().Name);
                return;
            }

            var valueConverter = converter;
            if (valueConverter == null && converterName != null)
            {
                if (Mvx.TryResolve(out IMvxValueConverterLookup lookup))
                    valueConverter = lookup.Find(converterName);
                if (valueConverter == null)
                    MvxBindingTrace.Trace(MvxTraceLevel.Error, "Could not find value converter {0}", converterName);
            }

            var binding = new MvxFullBinding(context.DataContext, sourcePath, targetBinding, mode, valueConverter, converterParameter);
            context.RegisterBinding(target, binding);
        }
    }

    /// <summary>A set of binding descriptions for one source type, applied together.</summary>
    public interface IMvxFluentBindingDescriptionSet<TSource> : IMvxApplicable
    {
        MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class;
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : IMvxFluentBindingDescriptionSet<TSource>, IDisposable
    {
        private readonly TOwningTarget bindingContextOwner;
        private readonly List<IMvxApplicableTo> descriptions = new List<IMvxApplicableTo>();

        public MvxFluentBindingDescriptionSet(TOwningTarget bindingContextOwner)
        {
            this.bindingContextOwner = bindingContextOwner;
        }

        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind()
        {
            var description = new MvxFluentBindingDescription<TOwningTarget, TSource>(this, bindingContextOwner);
            descriptions.Add(description);
            return description;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(this, childTarget);
            descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            var context = ((IMvxBindingContextOwner)bindingContextOwner).BindingContext;
            foreach (var description in descriptions)
                description.ApplyTo(context);
            descriptions.Clear();
        }

        /// <summary>Drops the descriptions not applied.</summary>
        public void Dispose()
        {
            descriptions.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget self)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(self);

        public static void DelayBind(this IMvxBindingContextOwner owner, Action action)
            => owner.BindingContext.DelayBind(action);

        public static void ClearAllBindings(this IMvxBindingContextOwner owner)
            => owner.BindingContext.ClearAllBindings();
    }

    /// <summary>Dotted member paths of binding lambdas: v => v.Text gives "Text", vm => vm.User.Name gives "User.Name".</summary>
    public static class MvxBindingPaths
    {
        public static string Of(LambdaExpression expression)
        {
            // a target-name helper (v => v.ClickEvent()): the extension method answers the name, its view is not read
            if (expression.Body is MethodCallExpression call && call.Object == null && call.Type == typeof(string))
                return (string)call.Method.Invoke(null, new object[call.Arguments.Count]);
            var names = new List<string>();
            var current = expression.Body;
            while (true)
            {
                if (current is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                {
                    current = unary.Operand;
                    continue;
                }
                if (current is MemberExpression member)
                {
                    names.Add(member.Member.Name);
                    current = member.Expression;
                    continue;
                }
                // an indexer (vm => vm.Groups[i].Enabled): the index as the binding is made, "Groups[3].Enabled"
                if (current is MethodCallExpression item && item.Method.Name == "get_Item" && item.Object != null && item.Arguments.Count == 1)
                {
                    names.Add("[" + Expression.Lambda(item.Arguments[0]).Compile().DynamicInvoke() + "]");
                    current = item.Object;
                    continue;
                }
                break;
            }
            if (!(current is ParameterExpression))
                throw new ArgumentException("A binding path is a chain of members of the lambda's parameter: " + expression);
            names.Reverse();
            return string.Join(".", names).Replace(".[", "[");
        }
    }

    /// <summary>Wraps a bound command so that it executes (and asks) with the binding's parameter.</summary>
    [MvvmCross.Platform.IoC.MvxUnconventional]
    public class MvxCommandParameterValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            => value is ICommand command ? new MvxWithParameterCommand(command, parameter) : value;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            => throw new NotSupportedException();

        private sealed class MvxWithParameterCommand : ICommand
        {
            private readonly ICommand wrapped;
            private readonly object parameter;

            public MvxWithParameterCommand(ICommand wrapped, object parameter)
            {
                this.wrapped = wrapped;
                this.parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add => wrapped.CanExecuteChanged += value;
                remove => wrapped.CanExecuteChanged -= value;
            }

            public bool CanExecute(object ignored) => wrapped.CanExecute(parameter);

            public void Execute(object ignored) => wrapped.Execute(parameter);
        }
    }

    /// <summary>The target binding for a name: a registered factory, else an event of the target (for a command), else its property.</summary>
    public static class MvxTargetBindings
    {
        public static IMvxTargetBinding Create(object target, string name)
        {
            if (target == null || string.IsNullOrEmpty(name))
                return null;
            if (Mvx.TryResolve(out IMvxTargetBindingFactory factory))
            {
                var custom = factory.CreateBinding(target, name);
                if (custom != null)
                    return custom;
            }
            // In this stub, an event with the name is tried before a writable property at each
            // level of the type chain, from the target's own type down to its bases. MvvmCross's
            // reflection lookup tries the writable property first and falls back to the event. So
            // when a type has both an event and a property with the same name, this stub binds the
            // event where MvvmCross would bind the property.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var targetEvent = type.GetEvent(name, flags);
                if (targetEvent != null)
                    return new MvxEventNameTargetBinding(target, targetEvent);
                var property = type.GetProperty(name, flags);
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                    return new MvxPropertyInfoTargetBinding(target, property);
            }
            return null;
        }
    }
}
