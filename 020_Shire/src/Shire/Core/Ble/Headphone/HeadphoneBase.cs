/*
 * Abstract headphone base that fixes the signal strength at construction; subclasses supply the
 * bond state and may set the id and override the name.
 */
using System;

namespace Shire.Core.Ble.Headphone
{
    public abstract class HeadphoneBase : IHeadphone
    {
        public abstract BondState BondState { get; }
        public virtual string Name { get; }
        public Guid Id { get; protected set; }
        public int Rssi { get; }

        protected HeadphoneBase(int rssi)
        {
            Rssi = rssi;
        }
    }
}
