/*
 * Gives the shared BLE device supplementary-data base one fixed absolute URI from which its remote
 * JSON dictionary is read.
 */
using System;
using Shire.Core.Services;

namespace Wolf.Core.Services
{
    public class FitProDeviceSupplementaryDataService : BleDeviceSupplementaryDataServiceBase
    {
        private readonly Uri _remoteJsonDictionaryUri = new Uri("https://device-data.example/wearable/hardware_type.json", UriKind.Absolute);

        protected override Uri RemoteJsonDictionaryUri => _remoteJsonDictionaryUri;
    }
}
