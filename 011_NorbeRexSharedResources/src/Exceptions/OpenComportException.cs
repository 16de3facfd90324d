/*
 * Serializable ApplicationException subclass whose four constructors pass their arguments straight
 * to the base class; the protected one restores it during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace NorbeRex.SharedResources.Exceptions
{
    [Serializable]
    public class OpenComportException : ApplicationException
    {
        public OpenComportException(string message) : base(message)
        {
        }

        public OpenComportException()
        {
        }

        public OpenComportException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected OpenComportException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
