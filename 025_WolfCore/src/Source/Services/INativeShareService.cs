/*
 * Shares post text and a URL through the platform's native share menu.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Source.Services {

    public interface INativeShareService {
        Task ShareViaNativeShareMenu(string postText, string url);
    }
}
