// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels bundle-method calls: Init(...) / ReloadState(...) of a
// view model called with the values of a bundle (a single object parameter is read from the whole bundle,
// other parameters by name).
using System;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.Platform;

namespace MvvmCross.Core.ViewModels
{
    public static class MvxViewModelExtensions
    {
        public static void CallBundleMethods(this IMvxViewModel viewModel, string methodName, IMvxBundle bundle)
        {
            var methods = viewModel.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy)
                .Where(m => m.Name == methodName && !m.IsAbstract && !m.IsGenericMethod)
                // Init(IMvxBundle) / ReloadState(IMvxBundle) of the interface are the callers of this, not targets.
                .Where(m => !(m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(IMvxBundle)))
                .ToList();

            foreach (var method in methods)
                viewModel.CallBundleMethod(method, bundle);
        }

        public static void CallBundleMethod(this IMvxViewModel viewModel, MethodInfo method, IMvxBundle bundle)
        {
            var data = bundle?.Data;
            var parameters = method.GetParameters();
            object[] arguments;

            if (parameters.Length == 1 && !MvxSimplePropertyDictionaryExtensionMethods.IsSimple(parameters[0].ParameterType))
            {
                var type = parameters[0].ParameterType;
                arguments = new[] { type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null
                    ? null
                    : MvxSimplePropertyDictionaryExtensionMethods.Read(data, type) };
            }
            else
            {
                arguments = parameters.Select(p =>
                {
                    if (data != null && data.TryGetValue(p.Name, out var text) && MvxSimplePropertyDictionaryExtensionMethods.IsSimple(p.ParameterType))
                        return MvxSimplePropertyDictionaryExtensionMethods.FromStringValue(text, p.ParameterType);
                    if (p.HasDefaultValue)
                        return p.DefaultValue;
                    return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
                }).ToArray();
            }

            // MvvmCross invokes the method directly, so a view model's exception reaches the
            // caller wrapped in TargetInvocationException. This stub unwraps it and rethrows the
            // inner exception with its stack trace.
            try
            {
                method.Invoke(viewModel, arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
