/*
 * Holds the current main toolbar view model only through a weak reference, so this service never
 * keeps it alive. The getter yields null before any value is set and after the object is
 * collected.
 */
using System;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Source.Services
{
    public class ActiveToolbarViewModelService : IActiveToolbarViewModelService
    {
        public MainToolbarViewModel ActiveToolbarViewModel
        {
            get
            {
                if (!activeToolbarViewModelBacker.TryGetTarget(out MainToolbarViewModel value))
                    return null;
                return value;
            }
            set => activeToolbarViewModelBacker.SetTarget(value);
        }

        private readonly WeakReference<MainToolbarViewModel> activeToolbarViewModelBacker
            = new WeakReference<MainToolbarViewModel>(null);
    }
}
