// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputConfiguration
    {
        PELTELOR.ElreVia.Core.Objects.IInputEvent[] InputEvents { get; }
        PELTELOR.ElreVia.Core.Objects.IComplexInput[] ComplexInputs { get; }

        bool StandardInputhandling { get; }
    }
}
