/*
 * One exchange: request bytes out, response bytes back, plus command flag.
 */
namespace Shire.Core.FitPro.Equipment.Communication
{
    public interface ICommItem
    {
        byte[] GetRequestBytes();
        void SetResponseBytes(byte[] bytes);
        bool IsCmd { get; }
    }
}
