/*
 * A queue item that carries a whole command, exposed without its result type.
 */
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Commands;

namespace Pelrenia.FitPro1.Communication
{
    internal interface ICommandCommItem : ICommItem
    {
        FenreVioProCommand UntypedCommand { get; }
    }
}
