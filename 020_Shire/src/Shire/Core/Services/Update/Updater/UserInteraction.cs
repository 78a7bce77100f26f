/*
 * Carries the arguments that start an update: the firmware on every update, and for BLE also the
 * target device and a pair key.
 */
using Shire.Core.Util;
using Shire.Core.Services.Update.Firmware;

namespace Shire.Core.Services.Update.Updater
{
    public class UpdateArgs
    { 
        public IFirmware Firmware { get; set; }

        public override string ToString() { return "UpdateArgs"; }
    }

    public class BleUpdateArgs : UpdateArgs
    { 
        public Pelrenia.Core.Ble.Connection.IDevice Device { get; set; }
        public string PairKey { get; set; }

        public override string ToString() { return $"{nameof(BleUpdateArgs)} {Device?.Name} {PairKey}"; }
    }
}
