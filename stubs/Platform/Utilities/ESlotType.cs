// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum ESlotType
    {
        Input,
        SingleSlot,
        ArraySlot,
        Single,
        MultiDim,
        Multi,
        Optional
    }
}
