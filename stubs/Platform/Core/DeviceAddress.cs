// Stand-in for the platform's address of a device behind a gateway: its node address, components
// separated by dots (for example "0000.0001"); archived with the descriptions that hold it.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{7c2e9b14-5d3a-4f6e-8b1c-2a9d0e4f7b63}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceAddress : GenericObject2, IDeviceAddress2
    {
        [DefaultSerialization("Address")]
        private string _stAddress;

        public DeviceAddress()
            : this(string.Empty)
        {
        }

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

        /// <summary>A copy of the address with the same node name.</summary>
        public override object Clone()
        {
            DeviceAddress copy = new DeviceAddress(_stAddress);
            copy.VolatileNodeName = VolatileNodeName;
            return copy;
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
