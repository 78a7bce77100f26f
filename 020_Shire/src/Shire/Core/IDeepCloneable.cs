/*
 * Deep-copy contracts; the generic form hides the untyped DeepClone with a typed one.
 */
namespace Shire.Core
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
