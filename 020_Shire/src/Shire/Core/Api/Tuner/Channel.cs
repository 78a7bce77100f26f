/*
 * Tuner channel reply: a Response whose Channel holds a channel name and description.
 */
namespace Shire.Core.Api.Tuner
{
    public class ChannelObject
    {
        public string Channel { get; set; }

        public string Description { get; set; }
    }

    public class ChannelResponse : Response
    {
        public ChannelObject Channel { get; set; }
    }
}
