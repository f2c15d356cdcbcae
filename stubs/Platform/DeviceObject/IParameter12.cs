// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter12 : IParameter11
    {
        ChannelType ChannelType { get; }

        long Id { get; }

        string Value { get; set; }

        IIoMapping IoMapping { get; }

        object Unit { get; }

        IEnumerable<IDataElement2> SubElements { get; }

        IParameterSection2 Section { get; }

        object CustomItems { get; }

        string ParamType { get; }

        bool HasSubElements { get; }

        string VisibleName { get; }

        string BaseType { get; }

        bool TraceSystemRecord { get; }

        void SetDownload(bool download);

        void MoveToSection(IParameterSection2 section);

        void SetUnit(IStringRef strRef);

        AccessRight GetAccessRight(bool arg0);
    }
}
