using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using System.Reactive.Disposables;
using MvvmCross.Core.Views;
using System.Reactive.Subjects;
using System.Collections.Specialized;
using System.Reactive.Linq;
using System.Linq;
using Shire.Core.ShireMvx.PresentationHints;
using fenreVio.Analytics;
using MvvmCross.FieldBinding;

namespace Shire.Core.ShireMvx
{
    /// <summary>
    /// Tracks whether the screen is visible. Showing it calls OnViewShown; hiding or disposing it
    /// calls OnViewHidden.
    /// </summary>
    public abstract class ShireBaseViewModel : MvxViewModel, IVisible, IDisposable
    {
        protected int viewShownCount{ get; set; }
        private bool _visible = false;

        protected bool isDisposed = false;

        public virtual object ArbitraryData { get; set; }

        /// <summary>
        /// Called once ArbitraryData (the navigation payload) has been set; view models that read it override this.
        /// </summary>
        public virtual void InitWithArbitraryData()
        {
        }

        readonly System.Collections.Generic.List<Action> changeHandlerRemovals = new System.Collections.Generic.List<Action>();

        /// <summary>
        /// Raises PropertyChanged under the member's name whenever one of this view model's bindable
        /// fields or properties (INC) changes, so the members that depend on it ([DependsOn]) are
        /// raised too. Called once the fields hold their final values; calling it again re-registers.
        /// </summary>
        protected void RegisterChangeHandlers()
        {
            UnregisterChangeHandlers();
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var members = GetType().GetFields(flags)
                .Where(f => typeof(INotifyChange).IsAssignableFrom(f.FieldType))
                .Select(f => (f.Name, (INotifyChange)f.GetValue(this)))
                .Concat(GetType().GetProperties(flags)
                    .Where(p => typeof(INotifyChange).IsAssignableFrom(p.PropertyType) && p.CanRead && p.GetIndexParameters().Length == 0)
                    .Select(p => (p.Name, (INotifyChange)p.GetValue(this))));
            foreach (var (name, value) in members)
            {
                if (value == null)
                {
                    continue;
                }
                EventHandler handler = (o, e) => RaisePropertyChanged(name);
                value.Changed += handler;
                changeHandlerRemovals.Add(() => value.Changed -= handler);
            }
        }

        /// <summary>
        /// Removes what RegisterChangeHandlers added; called when the view model is torn down.
        /// </summary>
        protected void UnregisterChangeHandlers()
        {
            foreach (var remove in changeHandlerRemovals)
            {
                remove();
            }
            changeHandlerRemovals.Clear();
        }

        /// <summary>
        /// Each read builds a new command.
        /// </summary>
        public IMvxCommand CloseViewModel
        {
            get
            {
                return new MvxCommand(DoClose);
            }
        }
        public Type ParentType { get; set; }
        public WeakReference<IMvxView> View { get; set; }

        public virtual bool IsVisible
        {
            get
            {
                return _visible;
            }
            set
            {
                // Setting the same value again, or any value after disposal, is ignored, so the
                // hooks fire only on a real change.
                if (_visible == value || isDisposed) return;
                _visible = value;
                if (_visible)
                {
                    // The returned task is not awaited, so any code in an override after its first
                    // await runs after the setter returns.
                    OnViewShown();
                }
                else
                {
                    OnViewHidden();
                }
            }
        }

        /// <summary>
        /// OnViewHidden runs even if the view was never shown or is already hidden, so overrides
        /// must allow a repeated hide.
        /// </summary>
        public virtual void Dispose()
        {
            isDisposed = true;
            OnViewHidden();
        }

        protected virtual void DoClose()
        {
            Close(this);
        }

        public virtual async Task OnViewShown()
        {
            viewShownCount++;
            await Task.Delay (0);
        }

        protected virtual void OnViewHidden()
        {
        }

        /// <summary>
        /// Called by the view once it is visible, after OnViewShown.
        /// </summary>
        public virtual void OnAfterViewShown()
        {
        }

        /// <summary>
        /// A null property is ignored. The handler is never removed.
        /// </summary>
        public void RegisterChangedCallback (INotifyChange property, string propertyName)
        {
            if (property != null) {
                property.Changed += (o, s) => {
                    RaisePropertyChanged (propertyName);
                };
            }
        }

        /// <summary>
        /// Unlike RegisterChangedCallback, this does not check for null.
        /// </summary>
        public void RegisterCollectionChangedCallback (INotifyCollectionChanged property, string propertyName)
        {
            property.CollectionChanged += (o, s) => {
                RaisePropertyChanged (propertyName);
            };
        }
    }
}
