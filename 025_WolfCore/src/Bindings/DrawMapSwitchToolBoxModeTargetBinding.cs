/*
 * Pushes a bound ToolBoxMode from the draw-map view model to a view implementing
 * IDrawMapsUpdateToolboxMode, one way; every value set is forwarded, including a repeat of the
 * current mode.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Wolf.Core.Interfaces;
using Wolf.Core.ViewModels.DrawMap;
using static Wolf.Core.ViewModels.DrawMap.DrawMapViewModel;

namespace Wolf.Core.Bindings
{
    /// <summary>
	/// Target binding that updates the view to represnt the drawmap toolbox mode.
	/// </summary>
    public class DrawMapSwitchToolBoxModeTargetBinding : MvxTargetBinding
    {
        protected IDrawMapsUpdateToolboxMode SwitchToolboxMode
        {
            // A target that does not implement IDrawMapsUpdateToolboxMode is only detected here,
            // as an InvalidCastException, because the constructor accepts any Object.
            get { return (IDrawMapsUpdateToolboxMode)Target; }
        }

        public DrawMapSwitchToolBoxModeTargetBinding(Object target):base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement IDrawMapsUpdateToolboxMode");
            }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        public override Type TargetType
        {
            get { return typeof(ToolBoxMode); }
        }

        public override void SetValue(object value)
        {
            // Unboxing cast: a null value throws NullReferenceException and a boxed value of
            // another type throws InvalidCastException, so the binding relies on the source always
            // supplying a ToolBoxMode.
            ToolBoxMode toolBoxMode = (ToolBoxMode)value;
            SwitchToolboxMode?.SwitchToToolboxMode(toolBoxMode);
        }
    }
}
