namespace fenreVio.Api.DataObjects
{
    public class UserInvite : WebDataObject
    {
        /// <summary>
        /// Defaults to true through the constructor.
        /// </summary>
        public bool SendNotification { get; set; }

        /// <summary>
        /// Invite a user
        /// </summary>
        /// <param name="sendNotification">Send the user a notification</param>
        public UserInvite(bool sendNotification = true)
        {
            this.SendNotification = sendNotification;
        }
    }
}
