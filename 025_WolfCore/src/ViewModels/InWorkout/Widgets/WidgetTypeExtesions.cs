/*
 * Extension helpers for widget types: which ones sit on the right side, and in which console
 * states a widget may be shown.
 */
using Pelrenia.Core.Console;

namespace Wolf.Core.ViewModels.InWorkout.Widgets
{
    public static class WidgetTypeExtesions
    {
        public static bool IsWidgetOnRight(this WidgetType widgetType)
        {
            switch (widgetType)
            {
                case WidgetType.RightSlider:
                case WidgetType.Leaderboard:
                case WidgetType.ConstantWatts:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsValidConsoleState(this WidgetType widgetType, ConsoleState consoleState)
        {
            // Leaderboard and ConstantWatts are valid only in the Workout state; every other
            // widget type is valid in any state.
            return (widgetType != WidgetType.Leaderboard && widgetType != WidgetType.ConstantWatts)
                || consoleState == ConsoleState.Workout;
        }
    }
}
