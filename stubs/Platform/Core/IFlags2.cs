// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFlags2 : PELTELOR.ElreVia.Core.Objects.IFlags
    {
        bool Negation2 { get; }

        bool Reset { get; }

        bool Set2 { get; }

        bool Return { get; }

        bool Rtrig { get; }

        bool Ftrig { get; }

        void CopyFrom(PELTELOR.ElreVia.Core.IFlags2 arg0);
    }
}
