/*
 * Lets objects return deep copies, untyped or typed through the generic interface.
 */
namespace Pelrenia.Core
{
    public interface IDeepCloneable
    {
        object DeepClone();
    }

    public interface IDeepCloneable<T> : IDeepCloneable
    {
        new T DeepClone();
    }
}
