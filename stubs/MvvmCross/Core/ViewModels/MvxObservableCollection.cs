// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels.MvxObservableCollection<T>: an ObservableCollection
// that raises its changes on the main thread and takes ranges (AddRange, ReplaceWith) as one reset.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        private bool suppressEvents;

        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            // A null sequence returns here with no change and no events, while MvvmCross's
            // AddRange throws ArgumentNullException.
            if (items == null)
                return;
            suppressEvents = true;
            try
            {
                foreach (var item in items)
                    Add(item);
            }
            finally
            {
                suppressEvents = false;
            }
            RaiseReset();
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            suppressEvents = true;
            try
            {
                Clear();
                if (items != null)
                    foreach (var item in items)
                        Add(item);
            }
            finally
            {
                suppressEvents = false;
            }
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (suppressEvents)
                return;
            InvokeOnMainThread(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (suppressEvents)
                return;
            InvokeOnMainThread(() => base.OnPropertyChanged(e));
        }

        private static void InvokeOnMainThread(System.Action action)
        {
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                dispatcher.RequestMainThreadAction(action);
            else
                action();
        }
    }
}
