using Android.OS;

namespace Shire.Android.Ipc
{
    /// <summary>
    /// Puts an IpcObject into a Message (as JSON under IpcDataKey, the key IpcClientHandler reads) and takes it out.
    /// </summary>
    public static class IpcMessageHelper
    {
        public const string IpcDataKey = "IpcDataKey";

        public static Message CreateMessage(IpcObject ipcObject, Messenger replyTo = null)
        {
            var message = Message.Obtain();
            message.Data.PutString(IpcDataKey, ipcObject?.Serialize());
            message.ReplyTo = replyTo;
            return message;
        }

        /// <summary>
        /// Null when the message holds no IpcObject or its JSON cannot be read.
        /// </summary>
        public static IpcObject GetIpcObjectFromMessage(Message message)
        {
            var json = message?.Data?.GetString(IpcDataKey);
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return IpcObject.Deserialize(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
