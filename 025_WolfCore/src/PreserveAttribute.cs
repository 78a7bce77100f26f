/*
 * Empty marker attribute, applied in Wolf.Core as [Preserve], for example on LinkerPreserve.
 */
using System;

namespace Wolf.Core
{
    //https://developer.xamarin.com/guides/ios/advanced_topics/linker/
    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute ()
        {
        }
    }
}
