// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDataElement7 : PELTELOR.ElreVia.DeviceObject.IDataElement6
    {
        string BaseType { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        string Description { get; }

        string Unit { get; }

        bool HasBaseType { get; }

        string VisibleName { get; }
    }
}
