using System;

namespace Shire.Core.ShireMvx
{
    public class ViewLookupBase
    {
        protected const string ViewSuffix = "View";
        protected const string ViewModelSuffix = "ViewModel";

        /// <summary>
        /// Tablet items register only on tablets, and phone items only on other devices; items for all form factors
        /// (All and its other names) on both.
        /// </summary>
        public bool ShouldRegisterItem(PlatformAttribute attr, bool isTablet)
        {
            return attr.FormFactor == PlatformAttribute.FormFactorType.All || (attr.FormFactor == PlatformAttribute.FormFactorType.Tablet) == isTablet;
        }

        /// <summary>
        /// Strips one trailing "View", or else one trailing "ViewModel". For example, "HomeView"
        /// and "HomeViewModel" both give "Home", and "Home" stays unchanged.
        /// </summary>
        protected string GetStrippedName(Type type)
        {
            var name = type.Name;
            if (TrimEndString(type.Name, ViewSuffix, ref name))
            {
                return name;
            }
            else
            {
                TrimEndString(type.Name, ViewModelSuffix, ref name);
                return name;
            }
        }

        private bool TrimEndString(string original, string end, ref string result)
        {
            // The match is ordinal and case-sensitive.
            if (original.Length >= end.Length && original.Substring(original.Length - end.Length, end.Length).Equals(end))
            {
                result = original.Substring(0, original.Length - end.Length);
                return true;
            }
            return false;
        }
    }
}
