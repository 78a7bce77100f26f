// Stands in for Splat.Drawing's service registration: the platform's bitmap loader in Splat's locator.
namespace Splat
{
    public static class ServiceLocationDrawingInitialization
    {
        public static void RegisterPlatformBitmapLoader(this IMutableDependencyResolver resolver)
        {
            resolver.RegisterConstant(BitmapLoader.Current, typeof(IBitmapLoader));
        }
    }
}
