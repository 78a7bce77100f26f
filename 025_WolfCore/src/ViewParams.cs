/*
 * Wolf subclass of ShireViewParams that adds no members; its constructor is empty.
 */
using Shire.Core.ShireMvx;

namespace Wolf.Core
{
    public class ViewParams : ShireViewParams
    {
        public ViewParams ()
        {
        }
    }
}
