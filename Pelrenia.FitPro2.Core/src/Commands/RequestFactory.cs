/*
 * Builds each FitPro2 request as a single framed byte array: the helpers only make the payload
 * their command needs and pass it to Create.
 */
using System.Collections.Generic;
using System.Linq;
using Pelrenia.FitPro2.Core.DataObjects;
using Pelrenia.FitPro2.Core.Features;
using Pelrenia.FitPro2.Core.Utils;

namespace Pelrenia.FitPro2.Core.Commands
{
    /// <summary>
    /// Builds FitPro2 requests, laid out as replies are: [size][device | command][payload length][payload].
    /// </summary>
    internal static class RequestFactory
    {
        public static byte[] Create(Device device, Command command, byte[] payload = null)
        {
            // A missing payload counts as empty, so a bare command becomes [3][device|command][0].
            payload = payload ?? new byte[0];
            // The size byte counts the three header bytes as well, so a 2-byte payload gives size
            // 5 and length 2. The byte casts wrap when a payload is longer than 252 bytes.
            return new[] { (byte) (payload.Length + 3), device.WithCommand(command), (byte) payload.Length }
                .Concat(payload).ToArray();
        }

        public static byte[] GetFeatures(Device device) => Create(device, Command.GetFeatures);

        public static byte[] Subscribe(Device device, IEnumerable<FeatureId> features) =>
            Create(device, Command.Subscribe, features.SelectMany(x => x.ToBytes()).ToArray());

        public static byte[] Read(Device device, FeatureId feature) =>
            Create(device, Command.Read, feature.ToBytes());

        /// <summary>
        /// The value is appended as the four bytes of a float in the machine's own byte order.
        /// </summary>
        public static byte[] Write(Device device, FeatureId feature, float value) =>
            Create(device, Command.Write, feature.ToBytes().Concat(System.BitConverter.GetBytes(value)).ToArray());

        public static byte[] GetProductInfo(Device device, ProductInfoType type) =>
            Create(device, Command.GetProductInfo, new[] { (byte) type });
    }
}
