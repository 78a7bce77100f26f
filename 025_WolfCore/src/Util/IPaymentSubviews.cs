/*
 * Declares one method returning an array of subview types.
 */
namespace Wolf.Core.Util
{
    using System;

    public interface IPaymentSubviews
    {
        Type[] GetSubviewTypes();
    }
}
