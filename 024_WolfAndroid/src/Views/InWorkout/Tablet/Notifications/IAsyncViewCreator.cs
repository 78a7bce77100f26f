/*
 * Exposes a settable TaskCompletionSource<bool> through the ViewCreated property.
 */
using System.Threading.Tasks;

namespace Wolf.Android.Views.InWorkout.Tablet.Notifications
{
    public interface IAsyncViewCreator
    {
        TaskCompletionSource<bool> ViewCreated { get; set; }
    }
}
