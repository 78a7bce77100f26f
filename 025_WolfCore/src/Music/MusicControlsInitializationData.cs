using System;
using Newtonsoft.Json;

namespace Wolf.Core.Music
{
    /// <summary>
    /// Represents the data with which to initialize music control overlays.
    /// </summary>
    public class MusicControlsInitializationData
    {
        /// <summary>
        /// The action that will be executed when the music control overlay is done appearing.
        /// </summary>
        public Action OnAppear { get; set; }

        /// <summary>
        /// The action that will be executed when the overlay is asked to be dismissed.
        /// </summary>
        public Action OnDismiss { get; set; }

        /// <summary>
        /// Constructs a new <see cref="MusicControlsInitializationData"/> object.
        /// </summary>
        public MusicControlsInitializationData()
        {
        }
        
        /// <summary>
        /// The length of time to keep the overlay alive after an interaction was detected by the view model.
        /// </summary>
        public TimeSpan SecondsToKeepAliveAfterInteraction { get; set; }

        /// <summary>
        /// The tab to be shown in the overlay when it is opened
        /// </summary>
        public AudioSettingsTab PreferredTab { get; set; }
    }
}
