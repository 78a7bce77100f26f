/*
 * Base for modals shown during warm-up or cool-down. Each instance subscribes to the shared UI
 * service's close signal and calls DoClose when it fires, so one CloseChildModals call reaches
 * every live modal of this kind. Dispose runs the base disposal first, then drops its
 * subscriptions.
 */
using System;
using fenreVio.Logger;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Shire.Core.PropertyDependency.Attributes;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public abstract class WarmCoolModalViewModel : BaseViewModel
    {
        private IDisposable warmupEndSub;
        private IDisposable whenCloseModalsSub;
        protected readonly IInWorkoutWarmCoolUiService inWorkoutWarmCoolUiService;

        protected WarmCoolModalViewModel(ILocalSettings localSettings, IInWorkoutWarmCoolUiService inWorkoutWarmCoolUiService)
            : base(localSettings)
        {
            this.inWorkoutWarmCoolUiService = inWorkoutWarmCoolUiService;
            // The service is dereferenced here, so it must not be null.
            whenCloseModalsSub = inWorkoutWarmCoolUiService.WhenCloseModals
                .SubscribeWithErrorLogging(_ => DoClose());
        }
        
        public override void Dispose()
        {
            base.Dispose();

            warmupEndSub?.Dispose();
            warmupEndSub = null;

            whenCloseModalsSub?.Dispose();
            whenCloseModalsSub = null;
        }
    }
}
