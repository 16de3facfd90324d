/*
 * Serializable exception deriving directly from Exception; the protected constructor rebuilds it
 * from SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace NorbeRex.SharedResources.Exceptions
{
    [Serializable]
    public class MySocketException : Exception
    {
        public MySocketException(string message)
            : base(message)
        {
        }

        public MySocketException()
        {
        }

        public MySocketException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected MySocketException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
