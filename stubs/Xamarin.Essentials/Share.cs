// Stands in for Xamarin.Essentials' Share. There is no share sheet here: each request is recorded, in
// order, so the host can read what was shared.
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Uri { get; set; }
        public Rectangle PresentationSourceBounds { get; set; } = Rectangle.Empty;
    }

    public static class Share
    {
        static readonly List<ShareTextRequest> requests = new List<ShareTextRequest>();

        /// <summary>The share requests made so far, oldest first.</summary>
        public static IReadOnlyList<ShareTextRequest> Requests
        {
            get
            {
                lock (requests)
                    return requests.ToArray();
            }
        }

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (requests)
                requests.Add(request);
            return Task.CompletedTask;
        }
    }
}
