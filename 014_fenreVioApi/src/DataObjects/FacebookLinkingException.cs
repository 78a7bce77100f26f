/*
 * Exception that carries only a message string and adds no fields or behavior of its own.
 */
using fenreVio.Api.Exceptions;
using System;

namespace fenreVio.Api.DataObjects
{
    public class FacebookLinkingException : Exception
    {
        public FacebookLinkingException(string message) : base(message)
        {

        }
    }
}
