// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement8 : PELTELOR.ElreVia.Core.Objects.IDataElement7
    {
        PELTELOR.ElreVia.DeviceObject.IDataElementCollection SubElements { get; }

        string VisibleName { get; }

        string UserComment { get; set; }

        string Value { get; set; }

        string Identifier { get; }

        bool HasSubElements { get; }

        PELTELOR.ElreVia.Composer.IIoMapping IoMapping { get; }

        void SetName(object arg0);

        void SetAccessRight(bool arg0, PELTELOR.ElreVia.DeviceObject.AccessRight read);

        void SetDescription(object arg0);
    }
}
