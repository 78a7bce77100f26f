/*
 * Tags a class with the form factor it targets, and optionally with a view-model type. It derives
 * from MvxUnconventionalAttribute.
 */
using System;
using MvvmCross.Platform.IoC;

namespace Shire.Core.ShireMvx
{
    [AttributeUsage (AttributeTargets.Class)]
    public class PlatformAttribute : MvxUnconventionalAttribute
    {
        /// <summary>
        /// Many names share the three underlying values. For example, ClubUnit equals Tablet and
        /// Handheld equals Phone, so comparisons cannot tell the aliases apart.
        /// </summary>
        public enum FormFactorType { Tablet, Phone, All, Mobile = Phone, PHONE = Phone, HandHeld = Phone, Handheld = Phone, ClubUnit = Tablet, Any = All, Both = All, Universal = All, Default = All, Undefined = All, fenreVio = All }
        public FormFactorType FormFactor { get; set; }
        public Type VMType { get; set; }

        public PlatformAttribute(FormFactorType formFactor, Type vmType = null)
        {
            FormFactor = formFactor;
            VMType = vmType;
        }
    }
}
