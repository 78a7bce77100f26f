/*
 * Pairs a typed command with a completion source. Request bytes come from the command, and
 * SetResponseBytes lets the command parse the reply and hands the parsed value to Tcs.
 */
using System.Threading.Tasks;
using Pelrenia.FitPro1.Commands;

namespace Pelrenia.FitPro1.Communication
{
    class CommandCommItem<T> : ICommandCommItem
    {
        public CommandBase<T> Command { get; }
        public byte[] ResultBytes { get; protected set; }
        public T RequestData { get; }
        public bool IsCmd => true;
        public FenreVioProCommand UntypedCommand => this.Command;
        public bool UserInitiated { get; }
        public TaskCompletionSource<T> Tcs { get; } = new TaskCompletionSource<T>();

        public CommandCommItem(CommandBase<T> command, bool userInitiated = false)
        {
            this.Command = command;
            this.UserInitiated = userInitiated;
        }

        public byte[] GetRequestBytes()
        {
            return this.Command.GetRequestBytes();
        }

        public void SetResponseBytes(byte[] bytes)
        {
            var result = this.Command.SetResponseBytes(bytes);
            
            // TrySetResult keeps the first result; Tcs is never replaced, so later responses are
            // dropped.
            this.Tcs.TrySetResult(result);
        }
    }
}
