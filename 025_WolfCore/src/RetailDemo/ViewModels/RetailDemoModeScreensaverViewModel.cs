/*
 * Drives the retail demo screensaver: it chooses which six localized messages to show from the
 * current console's machine type, tells the view whether to use portrait layout, and leaves for
 * the demo marketing page on the first tap. Taps come in through the ScreenTapped command, which
 * runs DoGoToMarketingPage. That method uses a one-way flag plus the base class's disposed state
 * to make sure navigation starts at most once per instance. Console details come from
 * currentConsoleService, which the base class supplies.
 */
using fenreVio.Logger;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Services;
using Wolf.Core.Resources;

namespace Wolf.Core.RetailDemo.ViewModels
{
    /// <summary>
    /// The settings, demo service, console service, log tag, disposed flag and navigation helper
    /// used here are all inherited from DemoModeViewModelBase.
    /// </summary>
    public class RetailDemoModeScreensaverViewModel : DemoModeViewModelBase
    {
        /// <summary>
        /// The command is created once in the constructor and never replaced, so the view can bind
        /// to it once.
        /// </summary>
        public ICommand ScreenTapped { get; }

        /// <summary>
        /// Ten machine types are mapped, each to a new list of six strings. Machines of the same
        /// family get equal contents but separate list instances. The field initializer runs per
        /// view model, so the AppStrings values are read when each instance is built. Any machine
        /// type not listed here has no entry.
        /// </summary>
        private readonly IDictionary<ConsoleType, List<string>> ConsoleTypeToContentMapping = new Dictionary<ConsoleType, List<string>>()
        {
            //Treadmills
            {
                ConsoleType.BareBonesTreadmill75,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_one,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_two,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_three,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_four,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_five,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_six
                }
            },
            {
                ConsoleType.BareBonesTreadmill15,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_one,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_two,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_three,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_four,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_five,
                    AppStrings.retail_demo_mode_screensaver_treadmill_content_six
                }
            },


            //Bikes
            {
                ConsoleType.ExerciseBikePro,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_bike_content_one,
                    AppStrings.retail_demo_mode_screensaver_bike_content_two,
                    AppStrings.retail_demo_mode_screensaver_bike_content_three,
                    AppStrings.retail_demo_mode_screensaver_bike_content_four,
                    AppStrings.retail_demo_mode_screensaver_bike_content_five,
                    AppStrings.retail_demo_mode_screensaver_bike_content_six
                }
            },
            {
                ConsoleType.FreeCycleBike,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_bike_content_one,
                    AppStrings.retail_demo_mode_screensaver_bike_content_two,
                    AppStrings.retail_demo_mode_screensaver_bike_content_three,
                    AppStrings.retail_demo_mode_screensaver_bike_content_four,
                    AppStrings.retail_demo_mode_screensaver_bike_content_five,
                    AppStrings.retail_demo_mode_screensaver_bike_content_six
                }
            },


            //Ellipticals
            {
                ConsoleType.BareBonesElliptical,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_one,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_two,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_three,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_four,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_five,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_six
                }
            },
            {
                ConsoleType.EllipticalPro,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_one,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_two,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_three,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_four,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_five,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_six
                }
            },
            {
                ConsoleType.NightLightElliptical,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_one,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_two,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_three,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_four,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_five,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_six
                }
            },
            {
                ConsoleType.SunsetElliptical,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_one,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_two,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_three,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_four,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_five,
                    AppStrings.retail_demo_mode_screensaver_elliptical_content_six
                }
            },


            //Rows
            {
                ConsoleType.SunsetRow,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_row_content_one,
                    AppStrings.retail_demo_mode_screensaver_row_content_two,
                    AppStrings.retail_demo_mode_screensaver_row_content_three,
                    AppStrings.retail_demo_mode_screensaver_row_content_four,
                    AppStrings.retail_demo_mode_screensaver_row_content_five,
                    AppStrings.retail_demo_mode_screensaver_row_content_six
                }
            },


            //Vaults
            {
                ConsoleType.WolfVaultE3,
                new List<string>()
                {
                    AppStrings.retail_demo_mode_screensaver_vault_content_one,
                    AppStrings.retail_demo_mode_screensaver_vault_content_two,
                    AppStrings.retail_demo_mode_screensaver_vault_content_three,
                    AppStrings.retail_demo_mode_screensaver_vault_content_four,
                    AppStrings.retail_demo_mode_screensaver_vault_content_five,
                    AppStrings.retail_demo_mode_screensaver_vault_content_six
                }
            }
        };

        /// <summary>
        /// Both dependencies go straight to the base constructor, and only the tap command is built
        /// here.
        /// </summary>
        public RetailDemoModeScreensaverViewModel(
            ILocalSettings localSettings,
            IOldRetailDemoMode1Service demoMode1Service) : base(localSettings, demoMode1Service)
        {
            // This is a parameterless MvxCommand, so any command parameter the view sends is
            // ignored.
            ScreenTapped = new MvxCommand(DoGoToMarketingPage);
        }

        /// <summary>
        /// This flag is set once and never cleared in this class, so after the first tap every
        /// later tap does nothing for the rest of this instance's life.
        /// </summary>
        private bool isNavigatingAway;

        /// <summary>
        /// Handles a screen tap. It records the touch with the touch monitor when one is
        /// registered, writes trace logs, then asks the base class to open the marketing page.
        /// </summary>
        private void DoGoToMarketingPage()
        {
            // A tap that arrives while navigation is already under way, or after the view model
            // has been disposed, returns before doing anything else.
            if (isNavigatingAway
                || isDisposed)
            {
                return;
            }

            // The flag is set before the touch update and the navigation call. A second tap that
            // arrives during those steps is therefore stopped by the guard above.
            isNavigatingAway = true;

            // The touch monitor is optional. If it is not registered with Mvx, the touch update
            // and its logs are skipped, but navigation still happens.
            if (Mvx.TryResolve(out ITouchMonitor touchMonitor))
            {
                Log.Trace(LogTag, "DoGoToMarketingPage called in " + GetType().Name, null);
                Log.Trace(LogTag, "Calling ITouchMonitor.UpdateLastObservedTouch", null);

                // The touch is recorded before leaving the screensaver, so the monitor's idle time
                // starts again from this tap.
                touchMonitor.UpdateLastObservedTouch();

                // The seconds value is read just after the update and printed with three decimals,
                // so 0.0213 would be logged as 0.021.
                Log.Trace(LogTag, $"{nameof(touchMonitor.SecondsSinceLastTouch)}: {touchMonitor.SecondsSinceLastTouch:0.000}", null);
            }

            Log.Trace(LogTag, "Navigating to Demo Mode marketing page.", null);

            GoToDemoModeMarketingPage(false);
        }

        /// <summary>
        /// Portrait is true only for the WolfVaultE3 machine type. Every other type, mapped or not,
        /// gives false.
        /// </summary>
        public bool IsPortrait => currentConsoleService.PhysicalConsole.ConsoleInfo.MachineType == ConsoleType.WolfVaultE3;

        /// <summary>
        /// Returns the stored list itself, not a copy, so any change a caller makes to it persists
        /// for later calls on this instance.
        /// </summary>
        public List<string> getContentForCurrentConsoleType()
        {
            // The dictionary indexer throws KeyNotFoundException when the physical console's
            // machine type is not one of the ten mapped keys.
            return ConsoleTypeToContentMapping[currentConsoleService.PhysicalConsole.ConsoleInfo.MachineType];
        }
    }
}
