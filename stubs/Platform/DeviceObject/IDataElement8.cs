// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement8 : IDataElement7
    {
        IDataElementCollection SubElements { get; }

        string VisibleName { get; }

        string UserComment { get; set; }

        string Value { get; set; }

        string Identifier { get; }

        bool HasSubElements { get; }

        IIoMapping IoMapping { get; }

        void SetName(object arg0);

        void SetAccessRight(bool arg0, AccessRight read);

        void SetDescription(object arg0);
    }
}
