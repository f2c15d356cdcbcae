// Stand-in for the platform's CFC object (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCPin : ICFCItem
    {
        PinDirection Direction { get; }

        bool Negated { get; set; }

        bool HasSetReset { get; }

        SetResetType SetReset { get; }
    }
}
