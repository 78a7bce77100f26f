// Stand-in for Clans.Fab's FloatingActionMenu: Toggle, which the route-drawing screen (024 DrawMapView) calls.
namespace Clans.Fab
{
	public partial class FloatingActionMenu
	{
		/// <summary>Opens the menu when closed, closes it when open.</summary>
		public virtual void Toggle (bool animate)
		{
			if (IsOpened)
				Close (animate);
			else
				Open (animate);
		}
	}
}
