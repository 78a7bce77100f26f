// Stand-in for MvvmCross 5.x MvvmCross.Platform.IoC.MvxPropertyInjector: sets the public writable properties of
// an object whose types the IoC container resolves.
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform.IoC
{
    public class MvxPropertyInjector
    {
        public virtual void Inject(object target)
        {
            var properties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0 && p.PropertyType.IsInterface);
            foreach (var property in properties)
            {
                if (Mvx.TryResolve(property.PropertyType, out var value))
                    property.SetValue(target, value);
            }
        }
    }
}
