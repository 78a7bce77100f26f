namespace Wolf.Android.Views
{
    /// <summary>
    /// A dialog opened from the main toolbar's profile area (the navigation drawer, input dialogs): while one is
    /// shown, closing another dialog leaves the toolbar's highlight as it is.
    /// </summary>
    public interface IProfileToolbarDialog
    {
    }
}
