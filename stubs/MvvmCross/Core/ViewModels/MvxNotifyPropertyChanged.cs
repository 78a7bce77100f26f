// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels property-change notification
// (IMvxNotifyPropertyChanged, MvxNotifyPropertyChanged, IMvxInpcInterceptor, MvxInpcInterceptionResult).
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        void RaisePropertyChanged<T>(Expression<Func<T>> property);

        void RaisePropertyChanged(string whichProperty);

        void RaisePropertyChanged(PropertyChangedEventArgs changedArgs);
    }

    public enum MvxInpcInterceptionResult
    {
        NotIntercepted,
        RaisePropertyChanged,
        DoNotRaisePropertyChanged
    }

    /// <summary>Registered in IoC, it sees each change first and says whether it is raised.</summary>
    public interface IMvxInpcInterceptor
    {
        MvxInpcInterceptionResult Intercept(IMvxNotifyPropertyChanged sender, PropertyChangedEventArgs args);
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, IMvxNotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(GetPropertyName(property));
        }

        public void RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        /// <summary>
        /// MvvmCross can raise the event on the calling thread when
        /// ShouldAlwaysRaiseInpcOnUserInterfaceThread is turned off. This stub has no such switch
        /// and, after the interceptor check, always dispatches through InvokeOnMainThread.
        /// </summary>
        public void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (Mvx.TryResolve(out IMvxInpcInterceptor interceptor))
            {
                if (interceptor.Intercept(this, changedArgs) == MvxInpcInterceptionResult.DoNotRaisePropertyChanged)
                    return;
            }

            // Raised on the main thread, where the bound views live.
            InvokeOnMainThread(() => PropertyChanged?.Invoke(this, changedArgs));
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var body = property.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("The expression must name a property", nameof(property));
        }
    }
}
