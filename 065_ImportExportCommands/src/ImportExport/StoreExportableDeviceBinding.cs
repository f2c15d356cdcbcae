namespace ImportExport
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Registry of exportable device binding types; each type is kept once, in insertion order.
    /// The protocol plug-ins add their types when the system instances are available.
    /// </summary>
    [TypeGuid("{5b0f3f0e-7d0c-4f0a-9c39-6f1e2d7a3b41}")]
    [SystemInterface("ImportExport.IStoreExportableDeviceBinding")]
    public class StoreExportableDeviceBinding : IStoreExportableDeviceBinding
    {
        private readonly List<Type> _deviceBindingTypeList = new List<Type>();

        public void Add(Type deviceBindingType)
        {
            if (!this._deviceBindingTypeList.Contains(deviceBindingType))
            {
                this._deviceBindingTypeList.Add(deviceBindingType);
            }
        }

        public IEnumerable<Type> GetTypes()
        {
            return this._deviceBindingTypeList.ToArray();
        }
    }
}
