namespace ImportExport.Attributes
{
    using System;

    /// <summary>
    /// Marks a device binding type as exportable: its bindings are written as the rows of the
    /// table of this name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DeviceExportableAttribute : Attribute
    {
        public DeviceExportableAttribute(string tableName)
            : this(tableName, false)
        {
        }

        /// <param name="restrictedImport">An import may not create the device of a restricted type; it must exist.</param>
        public DeviceExportableAttribute(string tableName, bool restrictedImport)
        {
            this.TableName = tableName;
            this.RestrictedImport = restrictedImport;
        }

        public string TableName { get; private set; }

        public bool RestrictedImport { get; private set; }

        /// <summary>
        /// A type implementing <see cref="IDeviceExportableExtraData"/> that adds columns of its own.
        /// </summary>
        public Type ExtraDataType { get; set; }
    }
}
