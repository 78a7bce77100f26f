/*
 * Asks a device which commands it supports and returns them as a set of Command ids, one byte
 * each.
 */
using System.Collections.Generic;
using System.IO;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class SupportedCommandsCmd : CommandBase<HashSet<Command>>
    {
        public override Command Id => Command.SupportedCommands;

        public override int ContentLength => 0;
        public override int ResponseTimeoutMs => 1000;
        public override int ReadDelayMs => 300;

        public SupportedCommandsCmd(Device device) : base(device)
        {
        }

        public override HashSet<Command> SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                br.ReadBytes(4);
                // After the four leading bytes, every byte up to the trailing checksum is a
                // command id, so a ResponseLength of 10 gives 10 - 4 - 1 = 5 ids; repeated ids
                // collapse into one entry in the set.
                var hashSet = new HashSet<Command>();
                //NOTE: Remove trailing checksum
                for (var i = 0; i < ResponseLength - 4 - 1; i++)
                {
                    var command = (Command) br.ReadByte();
                    hashSet.Add(command);
                }
                return hashSet;
            }
        }
    }
}
