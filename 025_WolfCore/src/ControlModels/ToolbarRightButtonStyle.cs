/*
 * Enumerates the styles a toolbar's right-hand button can take, and the weights a toolbar title
 * can take.
 */
namespace Wolf.Core.ControlModels
{
    public enum ToolbarRightButtonStyle
    {
        BlackBold,
        BlueSemibold,
        BlueRoundRect,
        Standard,
        Action,
        Secondary,
        Search
    }

    public enum ToolbarTitleStyle
    {
        Bold,
        Semibold,
        Light
    }
}
