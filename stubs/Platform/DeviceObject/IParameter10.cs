// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter10 : IParameter9
    {
        string ParamType { get; }

        IList<object> SubElements { get; }

        string UserComment { get; set; }

        bool Download { get; }

        IParameterSection2 Section { get; }

        bool AlwaysMapping { get; set; }

        string VisibleName { get; }

        string Value { get; set; }

        void SetParameterId(long lParamID2);

        void MoveToSection(IParameterSection2 parameterSection);

        void SetDownload(bool downloadComSettings);

        AccessRight GetAccessRight(bool arg0);

        void SetDescription(IStringRef sr2);

        void SetName(IStringRef sr);

        void SetAccessRight(bool arg0, AccessRight rtFull);
    }
}
