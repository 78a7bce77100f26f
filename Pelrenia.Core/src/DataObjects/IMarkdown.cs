/*
 * Anything that can render itself as a Markdown string.
 */
namespace Pelrenia.Core.DataObjects
{
    public interface IMarkdown
    {
        string Markdown();
    }
}
