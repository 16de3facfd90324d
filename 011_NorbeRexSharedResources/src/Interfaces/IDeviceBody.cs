/*
 * Device info that can be written to and loaded from a byte buffer.
 */
using System.Collections.Generic;

namespace NorbeRex.SharedResources.Interfaces
{
    public interface IDeviceBody : IDeviceInfo
    {
        byte[] ToBuffer();
        void FromBuffer(byte[] buffer);

        int BaseAddress { get; }

        Dictionary<string, string> InformalDataDictionary { get; }
    }
}
