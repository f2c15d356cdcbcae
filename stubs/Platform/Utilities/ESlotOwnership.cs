// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum ESlotOwnership
    {
        Owned,
        Referenced,
        Standard,
        SlotOwner,
        ReferenceInstances,
        Own,
        Reference,
        Standalone,
        ChildInstance,
        Internal,
        Sub,
        Submodule,
        ChildModule,
        eSO_External,
        Exclusive,
        Connected,
        Contained,
        REFERENCE,
        INTERNAL,
        Inline
    }
}
