/*
 * Plain holder for a command outcome: success, whether a user started it, and changed fields.
 */
using System.Collections.Generic;
using Pelrenia.FitPro1.Bits;

namespace Pelrenia.FitPro1.Communication
{
    public class CommandCommItemResult
    {
        public bool Successful { get; set; }
        public bool UserInitiated { get; set; }
        public List<BitField> BitsChanged { get; set; }
    }
}
