// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMsg
    {
        string Message { get; }

        PELTELOR.ElreVia.Composer.ELogSeverity Severity { get; }

        PELTELOR.ElreVia.Composer.ISourcePos Position { get; }
    }
}
