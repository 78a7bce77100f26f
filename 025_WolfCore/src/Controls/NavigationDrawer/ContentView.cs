/*
 * Names which content panel a navigation drawer shows, with None for neither.
 */
namespace Wolf.Core.Controls.NavigationDrawer
{
    public enum ContentView
    {
        None,
        Navigation,
        Accounts
    }
}
