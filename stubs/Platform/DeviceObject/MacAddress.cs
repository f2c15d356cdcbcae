// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class MacAddress
    {
        public MacAddress()
        {
        }

        public MacAddress(string text)
        {
        }
        public uint SecondDWord { get; set; }

        public uint FirstDWord { get; set; }

        public bool IsValid { get; set; }

        public byte[] GetMacAddressArray { get; set; }

        public string GetMacAddress()
        {
            throw new NotImplementedException();
        }

        public void SetMacAddress(byte[] bMac)
        {
            throw new NotImplementedException();
        }

        public string GetDashedMacAddress()
        {
            throw new NotImplementedException();
        }
    }
}
