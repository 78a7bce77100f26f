/*
 * Pairs raw image bytes with the IsAtDifferentPoint flag; both are fixed at construction because
 * their setters are private.
 */
using System.Net.Http;

namespace Shire.Core.Services.StreetView
{
    public class StreetViewImageUpdate
    {
        public byte[] RawImage { get; private set; }
        public bool IsAtDifferentPoint { get; private set; }

        public StreetViewImageUpdate(byte[] data, bool isAtDifferentPoint)
        {
            RawImage = data;
            IsAtDifferentPoint = isAtDifferentPoint;
        }
    }
}
