// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Composer
{
    public interface IMsg
    {
        string Message { get; }

        ELogSeverity Severity { get; }

        ISourcePos Position { get; }
    }
}
