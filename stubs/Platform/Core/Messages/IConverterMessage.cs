// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IConverterMessage
    {
        object Text { get; }

        Severity Severity { get; }
    }
}
