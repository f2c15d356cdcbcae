// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    public interface IIoMapping
    {
        IIoConnection Connection { get; }

        string DeclId { get; }
        IVariableMappingCollection VariableMappings { get; }

        string IecAddress { get; set; }

        bool AutomaticIecAddress { get; set; }
    }
}
