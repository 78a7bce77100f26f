/*
 * Answers whether a given Language is supported.
 */
using Wolf.Core.Services.Culture;

namespace Wolf.Core.Source.Services.Culture {
    public interface ISupportedLanguageService {
        bool IsLanguageSupported(Language language);
    }
}
