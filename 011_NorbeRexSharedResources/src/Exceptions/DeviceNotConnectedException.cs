/*
 * Serializable exception for a device that is not connected, with the usual four constructors;
 * deriving from ApplicationException lets handlers for that type catch it.
 */
using System;
using System.Runtime.Serialization;

namespace NorbeRex.SharedResources.Exceptions
{
    [Serializable]
    public class DeviceNotConnectedException : ApplicationException
    {
        public DeviceNotConnectedException(string message) : base(message)
        {
        }

        public DeviceNotConnectedException()
        {
        }

        public DeviceNotConnectedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected DeviceNotConnectedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
