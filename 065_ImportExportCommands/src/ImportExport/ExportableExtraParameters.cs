namespace ImportExport
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// The extra data of a binding type that names none: no extra columns.
    /// </summary>
    public class ExportableExtraParameters : IDeviceExportableExtraData
    {
        public string[] Names
        {
            get { return new string[0]; }
        }

        public string this[string name]
        {
            get { throw new ArgumentOutOfRangeException(nameof(name)); }
            set { throw new ArgumentOutOfRangeException(nameof(name)); }
        }

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }

        public void Save(bool isValid)
        {
        }
    }
}
