using System;
using Android.Runtime;
using Com.Google.Android.Exoplayer2.Upstream;
using Java.IO;

namespace Com.Google.Android.Exoplayer2.Source.Ads
{
    /// <summary>
    /// Interface for loaders of ads, which can be used with <see cref="AdsMediaSource"/>.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/ads/AdsLoader", "", "Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker")]
    public partial interface IAdsLoader : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Notifies the loader that preparation of an ad has completed.
        /// </summary>
        /// <param name="adsMediaSource">The source the ad belongs to.</param>
        /// <param name="adGroupIndex">The index of the ad group.</param>
        /// <param name="adIndexInAdGroup">The index of the ad in its group.</param>
        /// <seealso cref="AdsMediaSource"/>
        [Register("handlePrepareComplete", "(Lcom/google/android/exoplayer2/source/ads/AdsMediaSource;II)V", "GetHandlePrepareComplete_Lcom_google_android_exoplayer2_source_ads_AdsMediaSource_IIHandler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void HandlePrepareComplete(AdsMediaSource adsMediaSource, int adGroupIndex, int adIndexInAdGroup);

        /// <summary>
        /// Handles an ad related exception.
        /// </summary>
        /// <param name="mediaSource">The source the ad belongs to.</param>
        /// <param name="adGroupIndex">The index of the ad group.</param>
        /// <param name="adIndexInAdGroup">The index of the ad in its group.</param>
        /// <param name="exception">The preparation error.</param>
        [Register("handlePrepareError", "(Lcom/google/android/exoplayer2/source/ads/AdsMediaSource;IILjava/io/IOException;)V", "GetHandlePrepareError_Lcom_google_android_exoplayer2_source_ads_AdsMediaSource_IILjava_io_IOException_Handler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void HandlePrepareError(AdsMediaSource mediaSource, int adGroupIndex, int adIndexInAdGroup, IOException exception);

        /// <summary>
        /// Releases all resources used by the ad loader.
        /// </summary>
        [Register("release", "()V", "GetReleaseHandler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void Release();

        /// <summary>
        /// Sets the player that will play the loader's ads.
        /// </summary>
        /// <param name="player">The player.</param>
        [Register("setPlayer", "(Lcom/google/android/exoplayer2/Player;)V", "GetSetPlayer_Lcom_google_android_exoplayer2_Player_Handler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void SetPlayer(IPlayer player);

        /// <summary>
        /// Sets the content types for which ads may be loaded.
        /// </summary>
        /// <param name="contentTypes">The supported content types.</param>
        [Register("setSupportedContentTypes", "([I)V", "GetSetSupportedContentTypes_arrayIHandler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void SetSupportedContentTypes(ContentType[] contentTypes);

        /// <summary>
        /// Starts loading ads using the specified configuration.
        /// </summary>
        /// <remarks>
        /// Should be called after <see cref="SetPlayer(IPlayer)"/> is called and before <see cref="Release"/>.
        /// </remarks>
        /// <param name="adsMediaSource">The <see cref="AdsMediaSource"/> that will load the ads.</param>
        /// <param name="adTagDataSpec">The ad tag data spec to load.</param>
        /// <param name="adsId">An opaque identifier for the ad playback state across start/stop calls.</param>
        /// <param name="adViewProvider">Provider of views for the ad UI.</param>
        /// <param name="eventListener">The <see cref="IAdsLoaderEventListener"/> to notify of ads loader events.</param>
        [Register("start", "(Lcom/google/android/exoplayer2/source/ads/AdsMediaSource;Lcom/google/android/exoplayer2/upstream/DataSpec;Ljava/lang/Object;Lcom/google/android/exoplayer2/source/ads/AdsLoader$AdViewProvider;Lcom/google/android/exoplayer2/source/ads/AdsLoader$EventListener;)V", "GetStart_Lcom_google_android_exoplayer2_source_ads_AdsMediaSource_Lcom_google_android_exoplayer2_upstream_DataSpec_Ljava_lang_Object_Lcom_google_android_exoplayer2_source_ads_AdsLoader_AdViewProvider_Lcom_google_android_exoplayer2_source_ads_AdsLoader_EventListener_Handler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void Start(AdsMediaSource adsMediaSource, DataSpec adTagDataSpec, Java.Lang.Object adsId, IAdsLoaderAdViewProvider adViewProvider, IAdsLoaderEventListener eventListener);

        /// <summary>
        /// Stops any loading and playback of ads, and detaches the event listener.
        /// </summary>
        /// <remarks>
        /// Should be called when the source is no longer in use, for example after the media source
        /// has finished playback or been replaced by another media source.
        /// </remarks>
        /// <param name="adsMediaSource">The source this loader is loading ads for.</param>
        /// <param name="eventListener">The event listener that was passed to <see cref="Start(AdsMediaSource, DataSpec, Java.Lang.Object, IAdsLoaderAdViewProvider, IAdsLoaderEventListener)"/>.</param>
        [Register("stop", "(Lcom/google/android/exoplayer2/source/ads/AdsMediaSource;Lcom/google/android/exoplayer2/source/ads/AdsLoader$EventListener;)V", "GetStop_Lcom_google_android_exoplayer2_source_ads_AdsMediaSource_Lcom_google_android_exoplayer2_source_ads_AdsLoader_EventListener_Handler:Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderInvoker, fenreVio.ExoPlayer")]
        void Stop(AdsMediaSource adsMediaSource, IAdsLoaderEventListener eventListener);
    }
}
