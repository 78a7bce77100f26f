namespace Pelrenia.Core.DataObjects
{
    public interface IMarkdown
    {
        string Markdown();
    }
}
