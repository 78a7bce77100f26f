using System;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// Factory interface for composite <see cref="ISequenceableLoader"/> components.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/CompositeSequenceableLoaderFactory", "", "Com.Google.Android.Exoplayer2.Source.ICompositeSequenceableLoaderFactoryInvoker")]
    public partial interface ICompositeSequenceableLoaderFactory : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Creates a composite <see cref="ISequenceableLoader"/> consisting of the provided <paramref name="loaders"/>.
        /// </summary>
        /// <remarks>
        /// The returned loader is encouraged to override the <see cref="Java.Lang.Object.ToString()"/> method to contain a descriptive string of each of the 
        /// provided <paramref name="loaders"/>.
        /// </remarks>
        /// <param name="loaders">The sub-loaders by which the composite loader is composed.</param>
        /// <returns>A composite <see cref="ISequenceableLoader"/> consisting of the provided <paramref name="loaders"/>.</returns>
        [Register("createCompositeSequenceableLoader", "([Lcom/google/android/exoplayer2/source/SequenceableLoader;)Lcom/google/android/exoplayer2/source/SequenceableLoader;", "GetCreateCompositeSequenceableLoader_arrayLcom_google_android_exoplayer2_source_SequenceableLoader_Handler:Com.Google.Android.Exoplayer2.Source.ICompositeSequenceableLoaderFactoryInvoker, fenreVio.ExoPlayer")]
        ISequenceableLoader CreateCompositeSequenceableLoader(params ISequenceableLoader[] loaders);
    }
}
