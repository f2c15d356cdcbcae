// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IConverterMessage
    {
        object Text { get; }

        PELTELOR.ElreVia.Core.Messages.Severity Severity { get; }
    }
}
