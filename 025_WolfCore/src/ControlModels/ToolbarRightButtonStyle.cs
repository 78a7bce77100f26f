namespace Wolf.Core.ControlModels
{
    public enum ToolbarRightButtonStyle
    {
        BlackBold,
        BlueSemibold,
        BlueRoundRect
    }

    public enum ToolbarTitleStyle
    {
        Bold,
        Semibold
    }
}
