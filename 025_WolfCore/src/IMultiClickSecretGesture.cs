/*
 * Contract for a multi-click gesture object with a single Update method.
 */
namespace Wolf.Core
{
    public interface IMultiClickSecretGesture
    {
        void Update();
    }
}
