/*
 * Collects device-binding types without duplicates, in order of first addition, for
 * ProjectConstraintsVerifier, which passes them to a DeviceAdapter before loading devices.
 */
namespace Protocols
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{a0d9b735-4d1b-47b5-825d-0724fcad3e25}")]
    [SystemInterface("Protocols.IStoreListenDeviceBinding")]
    public class StoreListenDeviceBinding : IStoreListenDeviceBinding
    {
        private List<Type> _deviceBindingTypeList;

        public StoreListenDeviceBinding()
        {
            this._deviceBindingTypeList = new List<Type>();
        }

        public void Add(Type deviceBindingType)
        {
            if (!this._deviceBindingTypeList.Contains(deviceBindingType))
            {
                this._deviceBindingTypeList.Add(deviceBindingType);
            }
        }

        /// <summary>
        /// Yields lazily from the live list, so adding a type while a caller is still enumerating
        /// makes the list's enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<Type> GetTypes()
        {
            foreach (var type in this._deviceBindingTypeList)
            {
                yield return type;
            }
        }
    }
}
