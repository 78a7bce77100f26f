/*
 * A view that is told which DrawMapViewModel toolbox mode to switch to.
 */
using Wolf.Core.ViewModels.DrawMap;

namespace Wolf.Core.Interfaces
{
	public interface IDrawMapsUpdateToolboxMode
	{
        void SwitchToToolboxMode(DrawMapViewModel.ToolBoxMode mode);
	}
}
