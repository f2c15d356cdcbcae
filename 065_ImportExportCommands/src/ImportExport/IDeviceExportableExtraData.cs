namespace ImportExport
{
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Values of a device that are exported beside its binding's properties, each as a column.
    /// </summary>
    public interface IDeviceExportableExtraData
    {
        string[] Names { get; }

        string this[string name] { get; set; }

        void SetDeviceBinding(IMetaObject metaObject);

        /// <param name="isValid">false when a value failed and the import is ending.</param>
        void Save(bool isValid);
    }
}
