// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter10 : PELTELOR.ElreVia.Core.IParameter9
    {
        string ParamType { get; }

        System.Collections.Generic.IList<object> SubElements { get; }

        string UserComment { get; set; }

        bool Download { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSection2 Section { get; }

        bool AlwaysMapping { get; set; }

        string VisibleName { get; }

        string Value { get; set; }

        void SetParameterId(long lParamID2);

        void MoveToSection(PELTELOR.ElreVia.DeviceObject.IParameterSection2 parameterSection);

        void SetDownload(bool downloadComSettings);

        PELTELOR.ElreVia.DeviceObject.AccessRight GetAccessRight(bool arg0);

        void SetDescription(PELTELOR.ElreVia.DeviceObject.IStringRef sr2);

        void SetName(PELTELOR.ElreVia.DeviceObject.IStringRef sr);

        void SetAccessRight(bool arg0, PELTELOR.ElreVia.DeviceObject.AccessRight rtFull);
    }
}
