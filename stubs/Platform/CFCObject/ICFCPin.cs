// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPin
    {
        PELTELOR.ElreVia.CFCObject.IOwningList OwningList { get; }

        long Id { get; }

        PELTELOR.ElreVia.CFCObject.PinDirection Direction { get; }

        bool Negated { get; set; }

        bool HasSetReset { get; }

        PELTELOR.ElreVia.Core.Components.SetResetType SetReset { get; }
    }
}
