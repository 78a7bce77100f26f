using Java.Lang;

namespace fenreVio.Extensions.Android
{
    public static class JavaExtensions
    {
        /// <summary>
        /// Always returns null, so callers can dispose and clear a field in one step, as in field =
        /// field.DisposeSafe(). A null or already released handle is skipped.
        /// </summary>
        public static T DisposeSafe<T>(this T obj)
            where T : Object
        {
            if (obj == null || obj.Handle == global::System.IntPtr.Zero)
            {
                return null;
            }

            try
            {
                obj.Dispose();
            }
            catch
            {
                // Disposes don't throw ever because they swallow all exceptions
                // as per the internal cleanup calls to their native equivalent
            }

            return null;
        }
    }
}
