/*
 * Explicit values start at 1, so a default zero matches neither member.
 */
namespace Wolf.Core.ViewModels.Dialogs.SimpleConfirmation
{
    public enum OnConfirmActionTiming
    {
        BeforeClose = 1,
        AfterClose
    }
}
