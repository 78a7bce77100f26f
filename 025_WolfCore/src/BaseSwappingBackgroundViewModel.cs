/*
 * Base for view models that keep moving and swapping a background image. When the view is shown,
 * two Rx interval timers start on a background task: one calls NextPosition every
 * SecondsBetweenPositionMoves seconds and the other calls NextImage every
 * SecondsBetweenImageChanges seconds. Subclasses supply the periods, the counts and the two step
 * methods. StartingIndex is picked at random during construction, and Dispose stops both timers
 * through Cleanup.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core
{
    public abstract class BaseSwappingBackgroundViewModel : BaseViewModel
    {
        public const int PositionFadeMillis = 500;

        protected abstract int SecondsBetweenPositionMoves { get; }
        protected abstract int SecondsBetweenImageChanges { get; }
        protected abstract int NumImages { get; }
        protected abstract int NumPositions { get; }
        protected IDisposable countDownSub;
        protected IDisposable positionSub;
        protected IDisposable imageSub;
        protected int StartingIndex;

        public BaseSwappingBackgroundViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            var rand = new Random ();
            // NumImages is read here, in the base constructor, before any derived constructor body
            // runs, so an override must not rely on state set there. Random.Next(0, NumImages)
            // gives 0 to NumImages-1, for example 0..3 for four images.
            StartingIndex = rand.Next(0, NumImages);
        }

        public override void Dispose()
        {
            base.Dispose();
            Cleanup();
        }

        /// <summary>
        /// Disposes only the position and image subscriptions, so an override that skips
        /// base.Cleanup leaves those timers running.
        /// </summary>
        protected virtual void Cleanup()
        {
            if(positionSub != null)
            {
                positionSub.Dispose();
            }
            
            if (imageSub != null)
            {
                imageSub.Dispose();
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // Sets up the subscriptions off the calling thread.
            await Task.Run(() =>
            {
                // Each setup method disposes its previous subscription first, so showing the view
                // again restarts the timers rather than stacking a second pair.
                SetupPositionChanges();
                ImageChangeChanges();
            });
        }

        protected void SetupPositionChanges()
        { 
            positionSub?.Dispose();
            // The first tick comes one full period after subscribing, so with a period of 5 the
            // position moves at 5 s, 10 s, 15 s and so on.
            positionSub = Observable.Interval(TimeSpan.FromSeconds(SecondsBetweenPositionMoves), intervalScheduler).Subscribe(x =>
                {
                    NextPosition();
                });
        }

        protected void ImageChangeChanges()
        {   
            imageSub?.Dispose();
            imageSub = Observable.Interval(TimeSpan.FromSeconds(SecondsBetweenImageChanges), intervalScheduler).Subscribe(x =>
                {
                    NextImage();
                });
        }

        protected abstract void NextImage();
        protected abstract void NextPosition();
    }
}
