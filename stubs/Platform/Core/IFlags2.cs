// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IFlags2 : IFlags
    {
        bool Negation2 { get; }

        bool Reset { get; }

        bool Set2 { get; }

        void CopyFrom(IFlags2 source);
    }
}
