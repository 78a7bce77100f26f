/*
 * Runs a modal dialog for choosing the screensaver volume on a 0-to-10 step scale, and plays each
 * new level live through the system volume while the slider moves. ArbitraryData takes a NavObject
 * with optional texts, a sample audio path, a delegate and a starting volume. Init then subscribes
 * to console volume changes so that hardware changes move the slider. Volumes pass between three
 * forms (a 0-to-1 fraction, a percent and a step) through the static converters at the bottom.
 * Closing restores the system volume read at construction and reports the chosen step to the
 * delegate as a fraction.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Mathematics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Media.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Platform;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Pelrenia.Core;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;

namespace Wolf.Core.RetailDemo.ViewModels
{
    public class RetailDemoModeScreensaverVolumeControlDialogViewModel : BaseViewModel
    {
        private IDisposable volumeMetricSub;
        private readonly IPlatformMediaVolumeService platformMediaVolumeService;
        private readonly IVolumeFacade volumeFacade;
        /// <summary>
        /// Read once in the constructor and written back by DoClose, so the live preview does not
        /// outlast the dialog.
        /// </summary>
        private readonly float volumeFractionWhenDialogStarted;
        protected IInWorkoutSystemVolumeInteractor systemVolumeInteractor;
        public RetailDemoModeScreensaverVolumeControlDialogViewModel.IDelegate Delegate { get; set; }

        public readonly INC<int> VolumeStep = new NC<int>();
        public readonly INC<bool> SamplePlaying = new NC<bool>();

        public string TitleText { get; set; } = AppStrings.retail_demo_mode_screensaver_dialog_title;
        public string MessageText { get; set; } = AppStrings.retail_demo_mode_screensaver_dialog_description;

        public string PlaySampleText { get; set; } = AppStrings.retail_demo_mode_screensaver_dialog_preview_button;
        public string StopSampleText { get; set; } = AppStrings.retail_demo_mode_screensaver_dialog_stop_preview_button;
        /// <summary>
        /// Each read builds a new command that flips SamplePlaying, which also switches
        /// SampleButtonText.
        /// </summary>
        public ICommand SampleAudioButtonTouched
        {
            get { return new MvxCommand(() => SamplePlaying.Value = !SamplePlaying.Value); }
        }
        public INC<string> SampleAudioPath = new NC<string>();

        /// <summary>
        /// While true, slider callbacks are ignored; see VolumeSliderChangedTo.
        /// </summary>
        private bool isInitializing = true;
        /// <summary>
        /// Steps run from 0 up to this value, and each step is 10 percent.
        /// </summary>
        public readonly int MaxVolumeStep = 10;


        [DependsOn(nameof(SamplePlaying))]
        public string SampleButtonText
        {
            get { return SamplePlaying.Value ? StopSampleText : PlaySampleText; }
        }
        
        public RetailDemoModeScreensaverVolumeControlDialogViewModel(ILocalSettings localSettings,
                                                                     IPlatformMediaVolumeService platformMediaVolumeService,
                                                                     IMediaSettings mediaSettings,
                                                                     IVolumeFacade volumeFacade) :
            base(localSettings)
        {
            try
            {
                this.platformMediaVolumeService = platformMediaVolumeService;
                this.volumeFacade = volumeFacade;

                // SetSystemVolume uses this interactor on Android built-in consoles; 200 is passed
                // as given.
                systemVolumeInteractor = new InWorkoutSystemVolumeInteractor(currentConsoleService,
                                                                             deviceInfo,
                                                                             mediaSettings,
                                                                             platformMediaVolumeService,
                                                                             volumeFacade,
                                                                             200);

                // Android built-in consoles other than the strength mirror report a 0-100 percent
                // through the facade, which is divided by 100 here. The rest give the platform
                // media volume directly as a fraction.
                volumeFractionWhenDialogStarted = IsAndroidBuiltIn() && !IsStrengthMirror ?
                    volumeFacade.GetMostRecentVolume() / 100f :
                    platformMediaVolumeService.GetPlatformMediaVolume();
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public async Task Init()
        {
            await Task.Run(() =>
            {
                // The subscription is kept so that Dispose can end it; until Init runs, console
                // volume changes do not move the slider.
                volumeMetricSub = volumeFacade.ObserveVolumeChanges()
                    .SubscribeWithErrorLogging(WhenConsoleVolumeChanged);
            });
        }

        public override object ArbitraryData
        {
            get => base.ArbitraryData;
            set
            {
                // Anything other than a NavObject is ignored, and blank strings or a null delegate
                // leave the current values in place.
                if (!(value is NavObject nav))
                    return;

                if (!nav.SampleAudioPath.IsNullOrWhitespace())
                    SampleAudioPath.Value = nav.SampleAudioPath;

                if (!nav.TitleText.IsNullOrWhitespace())
                    TitleText = nav.TitleText;

                if (!nav.MessageText.IsNullOrWhitespace())
                    MessageText = nav.MessageText;

                if (!nav.PlaySampleText.IsNullOrWhitespace())
                    PlaySampleText = nav.PlaySampleText;

                if (!nav.StopSampleText.IsNullOrWhitespace())
                    StopSampleText = nav.StopSampleText;

                if (nav.Delegate != null)
                    Delegate = nav.Delegate;

                // NaN is the NavObject default and means no starting volume was given;
                // initialization ends at once so the first slider move takes effect. Otherwise
                // isInitializing stays true until the slider reports the step set below.
                if (float.IsNaN(nav.InitialVolume))
                {
                    isInitializing = false;
                    return;
                }

                VolumeStep.Value = VolumeFractionToVolumeStep(nav.InitialVolume);
                SetSystemVolume(nav.InitialVolume);
            }
        }

        private void WhenConsoleVolumeChanged(FitnessValueChange<int> metricChange)
        {
            var systemVolumePercent = metricChange.Current;

            // If RoundToNearest(10) turns 47 into 50, the step is 5. An unchanged step is skipped
            // so the slider is not told a value it already shows.
            var volumeStep = VolumePercentToVolumeStep(systemVolumePercent);

            if (volumeStep == VolumeStep.Value)
                return;

            VolumeStep.Value = volumeStep;
        }
        
        /// <summary>
        /// volumeMetricSub is still null if Init never ran; the null-conditional call handles that
        /// case.
        /// </summary>
        public override void Dispose()
        {
            volumeMetricSub?.Dispose();
            volumeMetricSub = null;

            base.Dispose();
            UnregisterChangeHandlers();
        }

        private void SetSystemVolume(float value)
        {
            // Both levels are compared as steps, so a request that falls within the current step
            // changes nothing.
            var currentVolume = IsAndroidBuiltIn() && !IsStrengthMirror ? 
                volumeFacade.GetMostRecentVolume() / 100f :
                platformMediaVolumeService.GetPlatformMediaVolume();

            var currentVolumeStep = VolumeFractionToVolumeStep(currentVolume);
            var proposedVolumeStep = VolumeFractionToVolumeStep(value);

            if (currentVolumeStep == proposedVolumeStep)
                return;

            var convertedToConsoleVolume = VolumeStepToVolumePercent(proposedVolumeStep);

            // Android built-in consoles, the strength mirror included, get the step's percent
            // (step 6 becomes 60). Other consoles get the raw fraction that was passed in.
            if (IsAndroidBuiltIn())
            {
                systemVolumeInteractor.SetConsoleVolume(convertedToConsoleVolume);
            }
            else
            {
                platformMediaVolumeService.SetPlatformMediaVolume(value);
            }
        }

        protected override void DoClose()
        {
            // The steps run in this order: the sample is stopped, the volume from before the
            // dialog is restored, and the slider's step is reported as a fraction. For example,
            // step 7 becomes 70 percent and then 0.7, if RoundToNearest(10) leaves 70 unchanged.
            if (SamplePlaying != null)
                SamplePlaying.Value = false;
            
            SetSystemVolume(volumeFractionWhenDialogStarted);

            var volume = VolumeStepToVolumeFraction(VolumeStep.Value);
            Delegate?.TrySaveVolume(volume);

            base.DoClose();
        }

        public void VolumeSliderChangedTo(int volumeStep)
        {
            // Slider callbacks that arrive while the slider is still moving to the starting step
            // are dropped. The first one equal to VolumeStep ends that phase, and it is not
            // applied either, because ArbitraryData already set that volume.
            if (isInitializing)
            {
                if (volumeStep == VolumeStep.Value)
                {
                    isInitializing = false;
                }

                return;
            }

            var volume = VolumeStepToVolumeFraction(volumeStep);
            SetSystemVolume(volume);
        }

        private static float VolumePercentToVolumeFraction(int volumePercent)
        {
            var roundedVolume = volumePercent.RoundToNearest(10);
            var fraction = roundedVolume / 100f;
            return fraction;
        }

        private static float VolumeStepToVolumeFraction(int volumeStep)
        {
            var percent = VolumeStepToVolumePercent(volumeStep);
            var fraction = VolumePercentToVolumeFraction(percent);
            return fraction;
        }

        private static int VolumeFractionToVolumePercent(float volumeFraction)
        {
            // The mapping from fraction to percent is left to SystemVolumeHelper.MapVolume.
            var volumePercent = SystemVolumeHelper.MapVolume(volumeFraction);
            return volumePercent;
        }

        private static int VolumeStepToVolumePercent(int volumeStep)
        {
            var percent = volumeStep * 10;
            return percent;
        }
        
        private static int VolumeFractionToVolumeStep(float volumeFraction)
        {
            var percent = VolumeFractionToVolumePercent(volumeFraction);
            var volumeStep = VolumePercentToVolumeStep(percent);
            return volumeStep;
        }
        
        private static int VolumePercentToVolumeStep(int volumePercent)
        {
            var volumeStep = volumePercent.RoundToNearest(10) / 10;
            return volumeStep;
        }

        public class NavObject
        {
            /// <summary>
            /// NaN marks a starting volume that was not supplied; see the ArbitraryData setter.
            /// </summary>
            public float InitialVolume { get; set; } = float.NaN;

            public string SampleAudioPath { get; set; }

            public string TitleText { get; set; }

            public string MessageText { get; set; }

            public string PlaySampleText { get; set; }

            public string StopSampleText { get; set; }

            public RetailDemoModeScreensaverVolumeControlDialogViewModel.IDelegate Delegate { get; set; }
        }

        /// <summary>
        /// Receives the chosen volume as a 0-to-1 fraction when the dialog closes.
        /// </summary>
        public interface IDelegate
        {
            void TrySaveVolume(float volume);
        }
    }
}
