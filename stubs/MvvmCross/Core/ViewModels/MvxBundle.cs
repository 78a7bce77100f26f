// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels.IMvxBundle / MvxBundle: the string dictionary that
// carries navigation parameters and presentation values.
using System.Collections.Generic;
using MvvmCross.Core.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }

        void Write(object toStore);
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle()
            : this(null)
        {
        }

        public MvxBundle(IDictionary<string, string> data)
        {
            // Copies the given dictionary, where MvvmCross's bundle keeps the instance it is
            // given.
            Data = data != null ? new Dictionary<string, string>(data) : new Dictionary<string, string>();
        }

        public IDictionary<string, string> Data { get; }

        public void Write(object toStore)
        {
            foreach (var pair in toStore.ToSimplePropertyDictionary())
                Data[pair.Key] = pair.Value;
        }
    }
}
