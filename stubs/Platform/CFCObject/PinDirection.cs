// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public enum PinDirection
    {
        Input,
        Negated,
        Output,
        InOut,
        PD_O,
        Out,
        In
    }
}
