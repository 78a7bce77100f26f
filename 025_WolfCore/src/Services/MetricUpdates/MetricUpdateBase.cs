/*
 * Base for bindable metric displays. Subclasses produce the value text and unit label, and the
 * base writes them into FormattedValue and Label. Each write is posted to the main thread through
 * the MvvmCross dispatcher and resolved anew on each call, so value or unit changes raised on
 * other threads still update bound views safely for the UI.
 */
using System;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.FieldBinding;

namespace Wolf.Core.Services.MetricUpdates
{
    public abstract class MetricUpdateBase
    {
        protected abstract string GetFormattedValueString();

        protected abstract string GetLabelString(bool isMetric);

        protected void ValueUpdated(object sender, EventArgs e)
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>()
                .RequestMainThreadAction(() =>
                {
                    FormattedValue.Value = GetFormattedValueString();
                });
        }

        protected void UnitsChanged(bool isMetric)
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>()
                .RequestMainThreadAction(() =>
                {
                    Label.Value = GetLabelString(isMetric);
                    // The value is reformatted together with the label so both fields reflect the
                    // same refresh.
                    FormattedValue.Value = GetFormattedValueString();
                });
        }

        public readonly INC<string> FormattedValue = new NC<string>();
        public readonly INC<string> Label = new NC<string>();
    }
}
