namespace ImportExport
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Registry of the device binding types that the import and export commands handle.
    /// </summary>
    public interface IStoreExportableDeviceBinding
    {
        void Add(Type deviceBindingType);

        IEnumerable<Type> GetTypes();
    }
}
