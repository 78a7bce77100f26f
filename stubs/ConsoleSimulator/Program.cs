// Stand-in for a treadmill's (or a bike's) console board (no hardware here): serves FitPro1 over TCP on 127.0.0.1.
using System;
using System.Threading;

namespace ConsoleSimulator
{
    public static class Program
    {
        /// <summary>
        /// ConsoleSimulator [--port N] (default 34567) [--machine treadmill|bike] (default treadmill) [--club] (a club's console). Runs until Ctrl+C; reads what the person at the
        /// machine does from standard input, one a line (TreadmillBoard.Input).
        /// </summary>
        public static int Main(string[] args)
        {
            var port = TreadmillBoard.DefaultPort;
            var machine = Pelrenia.FitPro1.DataObjects.Device.Treadmill;
            var club = false;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out var p))
                    port = p;
                else if (args[i] == "--machine" && i + 1 < args.Length && args[i + 1] == "bike")
                    machine = Pelrenia.FitPro1.DataObjects.Device.FitnessBike;
                else if (args[i] == "--club")
                    club = true;
                else if (args[i] == "--help")
                {
                    System.Console.WriteLine("ConsoleSimulator [--port N] [--machine treadmill|bike] [--club]   (127.0.0.1, default port 34567, a treadmill, a home console)");
                    return 0;
                }
            }

            using (var board = new TreadmillBoard(machine))
            using (var done = new ManualResetEventSlim())
            {
                board.Log = System.Console.WriteLine;
                board.Club = club;
                board.Start(port);
                System.Console.WriteLine($"Console simulator listening on 127.0.0.1:{board.Port}");
                System.Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    done.Set();
                };
                new Thread(() =>
                {
                    string line;
                    while ((line = System.Console.ReadLine()) != null)
                    {
                        var shown = board.Input(line);
                        if (shown != null)
                            System.Console.WriteLine(shown);
                    }
                }) { IsBackground = true }.Start();
                done.Wait();
            }

            return 0;
        }
    }
}
