// Stand-in for the platform (declared from what its callers use): the I/O mapping of a device's
// data element (its IEC address and the variables mapped to it).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoMapping
    {
        IVariableMappingCollection VariableMappings { get; }

        string IecAddress { get; set; }

        bool AutomaticIecAddress { get; set; }
    }
}
