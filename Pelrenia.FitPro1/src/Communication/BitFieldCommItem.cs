/*
 * Wraps one bit field as a queued read or write. GetRequestBytes turns any request value into
 * bytes through the field's converter, and SetResponseBytes completes Tcs. Recycle swaps in a
 * fresh Tcs so the same item can be sent again. Read items carry no request data.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.FitPro1.Bits;

namespace Pelrenia.FitPro1.Communication
{
    public class BitFieldCommItem : IBitFieldCommItem
    {
        public BitField BitField { get; }
        public object RequestData { get; }
        public bool IsCmd => false;
        /// <summary>
        /// True only when a value was supplied and the field is writable; the value constructor
        /// already rejects read-only fields, so this matters for read items.
        /// </summary>
        public bool IsWrite => this.BitField.IsReadOnly() == false && this.RequestData != null;
        public TaskCompletionSource<object> Tcs { get; private set; } = new TaskCompletionSource<object>();

        public BitFieldCommItem(BitField bitField)
        {
            this.BitField = bitField;
        }

        public BitFieldCommItem(BitField bitField, object requestData) : this(bitField)
        {
            if (bitField.IsReadOnly())
            {
                throw new NotSupportedException($"trying to write to a read only field {bitField}");
            }

            this.RequestData = requestData;
        }

        public byte[] GetRequestBytes()
        {
            if (this.RequestData == null)
            {
                // A read sends no payload, so it gets an empty array rather than null.
                return new byte[0];
            }

            try
            {
                return this.BitField.GetConverter().DataToBytes(this.RequestData);
            }
            catch (Exception e)
            {
                fenreVio.Logger.Log.Error("FitPro", $"Failed to convert {this.BitField} value of {this.RequestData} to bytes", e);
                throw;
            }
        }

        /// <summary>
        /// The response bytes are not inspected; completion carries null, and a second call leaves
        /// the first result in place.
        /// </summary>
        public void SetResponseBytes(byte[] bytes)
        {
            this.Tcs.TrySetResult(null);
        }

        public void Recycle()
        {
            // Callers still awaiting the old Tcs keep it; only later waiters see the new one.
            this.Tcs = new TaskCompletionSource<object>();
        }

        public override string ToString() => $"[BitFieldCommItem: BitField={this.BitField}, RequestData={this.RequestData}, IsCmd={this.IsCmd}, IsWrite={this.IsWrite}, Tcs={this.Tcs}]";
    }
}
