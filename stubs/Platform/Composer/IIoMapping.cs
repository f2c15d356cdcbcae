// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IIoMapping
    {
        PELTELOR.ElreVia.Composer.IIoConnection Connection { get; }

        string DeclId { get; }
        PELTELOR.ElreVia.Core.LanguageModel.IVariableMappingCollection VariableMappings { get; }

        string IecAddress { get; set; }

        bool AutomaticIecAddress { get; set; }
    }
}
