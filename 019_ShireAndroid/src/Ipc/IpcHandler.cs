/*
 * Receives Messages from IPC clients, runs each one's IpcObject through IpcMethodHandler and sends
 * the result to the message's ReplyTo, writing failures into Error instead of throwing. If the
 * handled method asks for it, the process is then killed.
 */
using System;
using Android.OS;
using Android.Util;
using System.Threading.Tasks;

namespace Shire.Android.Ipc
{
    //Class which handles Message from a client. Creates an instance of the appropriate Method class which routs the call through a runner to the proper handler.
    //When an object is retrieved from the runner, we send the message back to the original sender.
    public class IpcHandler : Handler
    {
        readonly IpcMethodHandler ipcMethodHandler;

        public IpcHandler()
        {
            ipcMethodHandler = new IpcMethodHandler();
        }

        /// <summary>
        /// Each call creates a new handler with its own IpcMethodHandler.
        /// </summary>
        public static Messenger GetMessenger()
        {
            return new Messenger(new IpcHandler());
        }

        public override void HandleMessage(Message msg)
        {
            Console.WriteLine("Ipc Message recieved by IpcHandler");
            try
            {
                // ProcessMessage is not awaited, so HandleMessage returns at its first await and
                // this catch sees only exceptions raised before that point.
                ProcessMessage(msg);
            }
            catch (Exception)
            {
            }

        }

        protected async Task ProcessMessage(Message msg)
        {
            Console.WriteLine("IpcHandler beginning to process message");
            var shouldKillProcess = false;

            var repMessenger = msg.ReplyTo;

            try
            {
                var ipcObj = IpcMessageHelper.GetIpcObjectFromMessage(msg);

                if (ipcObj == null)
                {
                    Console.WriteLine("IpcObject extracted from message is NULL");
                    // A null extraction still gets a reply, with Id -1 and an error, so the
                    // client's pending task completes.
                    ipcObj = new IpcObject("Error", "") { Id = -1, Data = "", Error = "Could not deserialize IpcObject" };
                }
                else
                {
                    Console.WriteLine($"IpcObject was extracted. Method being called is: {ipcObj.Name}");
                    try
                    {
                        ipcObj = await ipcMethodHandler.HandleMethodCall(ipcObj);
                        Console.WriteLine("IpcMethod execution complete");
                        // Read only after a successful call; if HandleMethodCall throws, the flag
                        // stays false and the process lives.
                        shouldKillProcess = ipcMethodHandler.ShouldKillProcess(ipcObj);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Exception while executing IpcMethod: {ex}");
                        ipcObj.Data = "";
                        ipcObj.Error = ex.ToString();
                    }
                }

                Console.WriteLine("IpcHandler about to reply to IpcClient");
                // With no ReplyTo the result is dropped without notice.
                repMessenger?.Send(IpcMessageHelper.CreateMessage(ipcObj));
            }
            catch (Exception)
            {
            }

            // Runs after the reply is sent and outside the try, so the kill happens even if
            // building or sending the reply threw.
            if (shouldKillProcess)
            {
                Console.WriteLine("IpcHandler is about to kill the process");
                Process.KillProcess(Process.MyPid());
            }
        }
    }
}
