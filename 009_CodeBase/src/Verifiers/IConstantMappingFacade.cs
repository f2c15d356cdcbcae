/*
 * Facade reporting a mapping's value variable, object type and name, MappingVariable and constant
 * acceptance; SetDeviceBinding hands it a device binding.
 */
namespace CodeBase.Verifiers
{
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;

    public interface IConstantMappingFacade
    {
        string ValueVariable { get; }

        string ObjectType { get; }

        string ObjectTypeName { get; }

        MappingVariable MappingVariable { get; }

        bool IsAcceptConstant { get; }

        void SetDeviceBinding(IDeviceBinding deviceBinding);
    }
}
