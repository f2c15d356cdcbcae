// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceVariable : PELTELOR.ElreVia.Core.Online.ITraceMgrVariable
    {
        string stVariableName { get; set; }

        int nGraphColor { get; set; }

        int nGraphType { get; set; }

        System.Guid guid { get; set; }

        int nMinColor { get; set; }

        int nMaxColor { get; set; }

        double fMinWarningArea { get; set; }

        double fMaxWarningArea { get; set; }

        bool bActivateMinWarning { get; set; }

        bool bActivateMaxWarning { get; set; }

        object stGraphName { get; set; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrInfo tmiVariableInfo { get; }
        byte[] TraceBuffer { get; set; }
    }
}
