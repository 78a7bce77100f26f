using Android.Runtime;
using Com.Google.Android.Exoplayer2.Upstream;

namespace Com.Google.Android.Exoplayer2.Source.Hls
{
    /// <summary>
    /// Interface for factories that provide <see cref="IDataSource"/>.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/hls/HlsDataSourceFactory", "", "Com.Google.Android.Exoplayer2.Source.Hls.IHlsDataSourceFactoryInvoker")]
    public partial interface IHlsDataSourceFactory : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Returns a <see cref="IDataSource"/> for a specific type of data.
        /// </summary>
        /// <param name="type">The data type.</param>
        /// <returns>A data source for the given type of data.</returns>
        /// <seealso cref="DataType"/>
        [Register("createDataSource", "(I)Lcom/google/android/exoplayer2/upstream/DataSource;", "GetCreateDataSource_IHandler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsDataSourceFactoryInvoker, fenreVio.ExoPlayer")]
        IDataSource CreateDataSource([GeneratedEnum] DataType type);
    }
}
