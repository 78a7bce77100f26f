/*
 * Immutable QR code request: a URL plus width, height and margin, which default to 200, 200 and 1
 * when omitted.
 */
using Newtonsoft.Json;
using System.Reactive;

namespace Wolf.Core.ArbitraryData
{
    public class ShopQRCodeArbitraryData
    {
        public string Url { get; }
        public int Width { get; }
        public int Height { get; }
        public int Margin { get; }

        public ShopQRCodeArbitraryData(string url, int width = 200, int height = 200, int margin = 1)
        {
            Url = url;
            Width = width;
            Height = height;
            Margin = margin;
        }
    }
}
