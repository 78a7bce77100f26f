/*
 * Declares closed-caption preferences: an observable on/off flag with an async toggle and getter,
 * the selectable languages, and a preferred language that can be saved either as a caption
 * language or as a culture Language.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Video.ClosedCaptions;
using Wolf.Core.Services.Culture;

namespace Wolf.Core.Hollywood.ClosedCaptions
{
    public interface IClosedCaptionsSettings: IClosedCaptionsPreferredLanguage
    {
        IObservable<bool> IsClosedCaptionsOnObservable { get; }
        Task ToggleClosedCaptions();
        IList<ClosedCaptionLanguage> ClosedCaptionsLanguages { get; }
        /// <summary>
        /// Hides the inherited GetPreferredLanguage with an asynchronous version.
        /// </summary>
        new Task<ClosedCaptionLanguage> GetPreferredLanguage();
        Task SavePreferredLanguage(ClosedCaptionLanguage language);
        Task SavePreferredLanguage(Language language);
        Task<bool> GetIsClosedCaptionsOn();
    }
}
