using System.Collections.Generic;

namespace Shire.Core.Api.CyberSource.Reply
{
    /// <summary>
    /// A transaction's reply fields by name (see <see cref="ReplyFields"/>).
    /// </summary>
    public class ReplyDictionary : Dictionary<string, string>
    {
    }
}
