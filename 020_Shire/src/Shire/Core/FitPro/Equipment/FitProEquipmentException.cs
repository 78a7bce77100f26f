/*
 * A plain Exception subclass that only passes a message to its base.
 */
using System;

namespace Shire.Core.FitPro.Equipment
{
    public class FitProEquipmentException : Exception
    {
        public FitProEquipmentException(string message) : base(message)
        {

        }
    }
}
