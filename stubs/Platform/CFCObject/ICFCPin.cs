// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPin
    {
        IOwningList OwningList { get; }

        long Id { get; }

        PinDirection Direction { get; }

        bool Negated { get; set; }

        bool HasSetReset { get; }

        SetResetType SetReset { get; }
    }
}
