/*
 * A selectable list row for one available time zone, built from the time zone object. Its title is
 * copied from the zone's text and Selected starts false.
 */
using Shire.Core.PropertyDependency.Attributes;
using System;
using Wolf.Core.Services;
using Wolf.Core.Services.TimeZone;

namespace Wolf.Core.ViewModels.Onboarding.TimeZone
{
    [DependsOn]
    public partial class TimeZoneListItemViewModel : BaseViewModel
    {
        public string Title { get; set; }
        public AvailableTimeZone AvailableTimeZone { get; set; }
        public readonly MvvmCross.FieldBinding.INC<bool> Selected = new MvvmCross.FieldBinding.NC<bool>();
        /// <summary>
        /// Read through AvailableTimeZone on every access, so it follows later reassignment, unlike
        /// Title.
        /// </summary>
        public string AndroidName => this.AvailableTimeZone.AndroidName;

        public TimeZoneListItemViewModel(
            ILocalSettings localSettings,
            AvailableTimeZone availableTimeZone) : base(localSettings) 
        {
            this.AvailableTimeZone = availableTimeZone;
            this.Selected.Value = false;
            // Title is copied once here and is not refreshed if AvailableTimeZone is replaced
            // later.
            this.Title = availableTimeZone.Text;

            RegisterChangeHandlers();
        }
    }
}
