// Stand-in for the platform's address of a device behind a gateway: its node address, components
// separated by dots (for example "0000.0001").
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceAddress : IDeviceAddress2, IAddress
    {
        private string _stAddress;

        public DeviceAddress(string stAddress)
        {
            _stAddress = stAddress ?? string.Empty;
        }

        /// <summary>The number of address components.</summary>
        public int Length
        {
            get { return _stAddress.Length == 0 ? 0 : _stAddress.Split('.').Length; }
        }

        public string VolatileNodeName { get; set; }

        public void SetAddress(string stAddress)
        {
            _stAddress = stAddress ?? string.Empty;
        }

        /// <summary>An address is the ancestor of the addresses that start with its components.</summary>
        public bool IsAncestorOf(IDeviceAddress deviceAddress)
        {
            string stOther = deviceAddress == null ? string.Empty : deviceAddress.ToString();
            return _stAddress.Length > 0 && stOther.StartsWith(_stAddress + ".", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A device's communication settings keep an address of their own.</summary>
        public object Clone()
        {
            return new DeviceAddress(_stAddress) { VolatileNodeName = VolatileNodeName };
        }

        public override bool Equals(object obj)
        {
            DeviceAddress other = obj as DeviceAddress;
            return other != null && string.Equals(other._stAddress, _stAddress, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return _stAddress.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return _stAddress;
        }
    }
}
