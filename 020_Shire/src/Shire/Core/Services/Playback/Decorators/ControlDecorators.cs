/*
 * Decorators that mark a workout control as overridden by the user. Each concrete decorator pairs
 * one control type with a bit field. While Enabled, Decorate sets OverriddenByUser on controls of
 * that type, and the control adapter then skips those controls instead of sending them. The base
 * class raises a property change notification for Enabled on every set.
 */
using System;
using static fenreVio.Api.DataObjects.Workout;
using Newtonsoft.Json;
using Shire.Core.FitPro.Equipment.Bits;
using MvvmCross.Core.ViewModels;
using Pelrenia.FitPro1.Bits;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback.Decorators {
    public class UserOverrideInclineDecorator : UserOverrideDecorator {
        public override BitField BitField => BitField.Grade;
        public override Control.ControlType ControlType => Control.ControlType.Incline;
    }

    public class UserOverrideResistanceDecorator : UserOverrideDecorator {
        public override BitField BitField => BitField.Resistance;
        public override Control.ControlType ControlType => Control.ControlType.Resistance;
    }

    public class UserOverrideSpeedDecorator : UserOverrideDecorator {
        public override BitField BitField => BitField.Kph;
        public override Control.ControlType ControlType => Control.ControlType.Mps;
    }

    public abstract class UserOverrideDecorator : ControlDecoratorBase {
        public abstract BitField BitField { get; }
        public abstract Control.ControlType ControlType { get; }

        public override void Decorate(Control control) {
            if (Enabled) {
                // A null control makes the comparison false, so nothing happens. The flag is only
                // set here and never cleared, so clearing it is left to the code that owns the
                // controls.
                if (ControlType.Equals(control?.Type) == true) {
                    control.OverriddenByUser = true;
                }
            }
        }
    }

    public class UserOverrideGearDecorator : UserOverrideDecorator {
	    public override BitField BitField => BitField.Gear;
	    public override Control.ControlType ControlType => Control.ControlType.Gear;
    }

    /// <summary>
    ///     used to decorate a control, for example so we can see what happens if
    ///     we slightly modify it's value
    /// </summary>
    public abstract class ControlDecoratorBase : MvxNotifyPropertyChanged, IControlDecorator {
        private bool _enabled;
        public abstract void Decorate(Control control);

        public bool Enabled {
            get { return _enabled; }
            set {
                // Raised even when the new value equals the old one.
                _enabled = value;
                RaisePropertyChanged(() => Enabled);
            }
        }

        public virtual void Dispose() {

        }
    }
}
