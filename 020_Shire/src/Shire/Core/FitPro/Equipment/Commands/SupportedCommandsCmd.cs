/*
 * Asks a device which commands it supports, with an empty request, a 1000 ms timeout and a 300 ms
 * read delay. Each reply byte between the four-byte header and the final byte is cast to a Command
 * and collected into a set.
 */
using System.Collections.Generic;
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class SupportedCommandsCmd : CommandBase<HashSet<Command>>
    {
        public override Command Id
        {
            get { return Command.SupportedCommands; }
        }
        public override int ContentLength
        {
            get { return 0; }
        }
        public override int ResponseTimeoutMs
        {
            get { return 1000; }
        }
        public override int ReadDelayMs
        {
            get { return 300; }
        }

        public SupportedCommandsCmd(Device device)
            : base(device)
        { }

        public override HashSet<Command> SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (BinaryReader reader = new BinaryReader(memoryStream))
                {
                    reader.ReadBytes(4);
                    HashSet<Command> commands = new HashSet<Command>();
                    // The count comes from the reply length, not from a count byte: the four
                    // header bytes and one trailing byte are excluded. For example, a
                    // ResponseLength of 9 gives 4 commands.
                    int noCommands = ResponseLength - 4 - 1;
                    for (int i = 0; i < noCommands; i++)
                    {
                        Command command = (Command)reader.ReadByte();
                        // The set drops duplicates. Byte values that match no named Command are
                        // still added as raw values.
                        commands.Add(command);
                    }
                    return commands;
                }
            }
        }
    }
}
