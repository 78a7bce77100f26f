using System;
using MvvmCross.Platform.IoC;

namespace Shire.Core.ShireMvx
{
    /// <summary>
    /// Tags a class with the form factor it belongs to, and optionally with a view model type.
    /// </summary>
    [AttributeUsage (AttributeTargets.Class)]
    public class PlatformAttribute : MvxUnconventionalAttribute
    {
        public enum FormFactorType { Tablet, Phone, Mobile = Phone }
        public FormFactorType FormFactor { get; set; }
        public Type VMType { get; set; }

        public PlatformAttribute(FormFactorType formFactor, Type vmType = null)
        {
            FormFactor = formFactor;
            VMType = vmType;
        }
    }
}
