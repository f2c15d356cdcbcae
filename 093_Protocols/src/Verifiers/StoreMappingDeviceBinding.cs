/*
 * Keeps a duplicate-free list of device-binding types in order of first addition and hands them
 * out on request, registered under its own system interface.
 */
namespace Protocols.Verifiers
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{f077856e-c868-46a6-8c12-14a267168e43}")]
    [SystemInterface("Protocols.Verifiers.IStoreMappingDeviceBinding")]
    public class StoreMappingDeviceBinding : IStoreMappingDeviceBinding
    {
        private List<Type> _deviceBindingTypeList;

        public StoreMappingDeviceBinding()
        {
            this._deviceBindingTypeList = new List<Type>();
        }

        /// <summary>
        /// Contains compares Type instances, so the same type added twice is stored once; the check
        /// is linear in the length of the list.
        /// </summary>
        public void Add(Type deviceBindingType)
        {
            if (!this._deviceBindingTypeList.Contains(deviceBindingType))
            {
                this._deviceBindingTypeList.Add(deviceBindingType);
            }
        }

        public IEnumerable<Type> GetTypes()
        {
            foreach (var type in this._deviceBindingTypeList)
            {
                yield return type;
            }
        }
    }
}
