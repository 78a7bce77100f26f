/*
 * Turns an implicit service intent into an explicit one by resolving it through the package
 * manager and setting the single matching service's component.
 */
namespace Shire.Android.Util
{
    using global::Android.Content;
    using global::Android.Content.PM;


    public static class IntentConveter
    {
        public static Intent CreateExplicitFromImplicitIntent(Context context, Intent implicitIntent)
        {
            PackageManager pm = context.PackageManager;
            var intentServices = pm.QueryIntentServices(implicitIntent, 0);
            // Zero or several matching services give null rather than a guess.
            if (intentServices == null || intentServices.Count != 1)
            {
                return null;
            }

            ResolveInfo serviceInfo = intentServices[0];
            string packageName = serviceInfo.ServiceInfo.PackageName;
            string className = serviceInfo.ServiceInfo.Name;
            var component = new ComponentName(packageName, className);
            // The copy keeps the original action, data and extras; only the component is added.
            var explicitIntent = new Intent(implicitIntent);
            explicitIntent.SetComponent(component);

            return explicitIntent;
        }
    }
}
