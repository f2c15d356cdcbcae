using CodeBase.DeviceBinding;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Base of the I/O mapping bindings of the HX modules: one binding per mapped channel, found
    /// through the class's IOMappingBind attribute. The channel's offset, name and variable are
    /// exported, so an import writes the variable back to the same channel.
    /// </summary>
    public abstract class IOMappingAbstract : IDeviceBinding, IIOMappingData
    {
        public IMetaObject MetaObject { get; private set; }

        /// <summary>Parts of a sub-element's offset ("3/1") are split by '/'.</summary>
        public char IndexOffsetDelimiter
        {
            get { return '/'; }
        }

        [Exportable]
        public string IndexOffset { get; set; }

        [Exportable]
        public string Channel { get; set; }

        [Exportable]
        public string Variable { get; set; }

        public string Mapping { get; set; }

        public bool IsCreateVariable { get; set; }

        public string Address { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public string Unit { get; set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }
}
