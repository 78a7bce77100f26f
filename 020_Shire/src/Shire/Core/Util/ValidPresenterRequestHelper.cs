using System;
using MvvmCross.Core.ViewModels;
using System.Reflection;


namespace Shire.Core.Util
{
    /// <summary>
    /// A helper class used to determine if a given presenter request is valid. 
    /// </summary>
    /// <remarks>
    /// Some Android devices double click when tapped. Therefore, the presenter may receive two show calls
    /// for the same viewmodel. This helper class can be used to identify and ignore those duplicate calls.
    /// </remarks>
    public class ValidPresenterRequestHelper
    {
        private const int DefaultThresholdMillis = 500;

        private readonly TimeSpan threshold;
        private readonly Assembly viewModelAssembly;

        public Type LastShownType { get; private set; }

        public DateTime LastShownTime { get; private set; }

        public ValidPresenterRequestHelper(Assembly viewModelAssembly, TimeSpan? timeSpan = null)
        {
            this.viewModelAssembly = viewModelAssembly;
            // A null timeSpan falls back to the 500 ms default; a zero span makes every request
            // new.
            threshold = timeSpan ?? TimeSpan.FromMilliseconds(DefaultThresholdMillis);
        }

        /// <summary>
        /// Returns whether of not the specified view model was recently shown by the presenter.
        /// </summary>
        /// <param name="request">The request in question.</param>
        public virtual bool WasRecentlyShown(MvxViewModelRequest request)
        {
            return WasRecentlyShown(GetHighLevelViewModelType(request));
        }

        /// <summary>
        /// Returns whether of not the specified view model type was recently shown by the presenter.
        /// </summary>
        /// <param name="viewModelType">The request in question.</param>
        public virtual bool WasRecentlyShown(Type viewModelType)
        {
            // Any other type, including null against a non-null type, is never a repeat. Before
            // the first update both are null, so a null type reads as recent only if
            // LastShownTime, still DateTime.MinValue, is within the threshold.
            if (LastShownType != viewModelType)
            {
                return false;
            }

            // Strict less-than: a repeat exactly at the threshold counts as new. With the default
            // 500 ms, a repeat after 499 ms is ignored and one after 500 ms is shown. UtcNow keeps
            // the comparison unaffected by local clock changes.
            return DateTime.UtcNow - LastShownTime < threshold;
        }

        /// <summary>
        /// Updates the last shown state using the specified viewModel.
        /// </summary>
        /// <param name="request">The view model request.</param>
        public virtual void UpdateLastShown(MvxViewModelRequest request)
        {
            UpdateLastShown(GetHighLevelViewModelType(request));
        }

        /// <summary>
        /// Updates the last shown state using the specified viewModelType.
        /// </summary>
        /// <param name="viewModelType">The view model type request.</param>
        public virtual void UpdateLastShown(Type viewModelType)
        {
            // Callers should record only after a request passes WasRecentlyShown, so the window
            // runs from the last accepted show.
            LastShownType = viewModelType;
            LastShownTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Determine if the request is for a child or dialog view model and return that type. If it isn't,
        /// then return the viewmodel type from the request.
        /// </summary>
        /// <param name="request">The view model request.</param>
        protected virtual Type GetHighLevelViewModelType(MvxViewModelRequest request)
        {
            string viewModelTypeName = string.Empty;

            // We care about high level view models, so if this is a child or dialog request, return that type.
            if (request?.PresentationValues?.TryGetValue("dialogViewModel", out viewModelTypeName) == true)
            {
                // Assembly.GetType returns null when the name is not found in viewModelAssembly,
                // so an unresolved name compares as a null type.
                return viewModelAssembly.GetType(viewModelTypeName);
            }

            // We care about high level view models. If this is a child request, match on that instead. Normally, children are added
            // to the parent view and are not shown with the view manager (but with exceptions such as no-visibility children).
            if (request?.PresentationValues?.TryGetValue("childViewModel", out viewModelTypeName) == true)
            {
                return viewModelAssembly.GetType(viewModelTypeName);
            }

            // A null request yields null as well.
            return request?.ViewModelType;
        }
    }
}
