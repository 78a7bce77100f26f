/*
 * Treats four widget states, Off, OffDuringFullScreen, OffAndDestroy and OffAndUnload, as off;
 * every other WidgetState, such as On, is not off.
 */
using System.CodeDom.Compiler;

using MvvmCross.FieldBinding;

using Pelrenia.Core.Console;
using Pelrenia.Core.Util;


namespace Wolf.Core.ViewModels.InWorkout.Widgets
{
    public static class ScreenPositionExtensions
    {
        public static bool IsOff(this WidgetState value)
        {
            return value == WidgetState.Off ||
                   value == WidgetState.OffDuringFullScreen ||
                   value == WidgetState.OffAndDestroy ||
                   value == WidgetState.OffAndUnload;
        
        }
    }
}
