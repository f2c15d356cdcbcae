// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputConfiguration
    {
        IInputEvent[] InputEvents { get; }
        IComplexInput[] ComplexInputs { get; }

        bool StandardInputhandling { get; }
    }
}
