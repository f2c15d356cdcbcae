// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceVariable3 : PELTELOR.ElreVia.TraceObject.ITraceVariable2
    {
        System.Guid guid { get; set; }

        object tmiVariableInfo { get; }

        object ValueBuffer { get; }

        System.Collections.Generic.IList<ulong> TimeStampBuffer { get; }

        int nMinColor { get; set; }

        bool bActivateMinWarning { get; set; }

        float fMinWarningArea { get; set; }

        int nMaxColor { get; set; }

        bool bActivateMaxWarning { get; set; }

        float fMaxWarningArea { get; set; }

        bool bVisible { get; set; }

        int nGraphType { get; set; }

        int nGraphColor { get; set; }

        string stVariableName { get; set; }

        bool IsEnabled();

        object Clone();
    }
}
