/*
 * Sorts heart-rate badge states for visibility: None is always hidden, ActivePulseOn is neither
 * always shown nor always hidden, and every other state is always shown.
 */
using System.CodeDom.Compiler;

using MvvmCross.FieldBinding;

using Pelrenia.Core.Console;
using Pelrenia.Core.Util;


namespace Wolf.Core.ViewModels.InWorkout.Widgets
{
    public static class HRBadgeStateExtensions
    {
        public static bool AlwaysShown(this HRBadgeState badgeState)
        {
            return badgeState != HRBadgeState.ActivePulseOn && badgeState != HRBadgeState.None;
        }

        public static bool AlwaysHidden(this HRBadgeState badgeState)
        {
            return badgeState == HRBadgeState.None;
        }
    }
}
