// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleParamDecl
    {
        string Id { get; }

        string InitialValue { get; }

        string VarPath { get; }

        string Type { get; }

        bool DefaultOverridden { get; }

        string Description { get; }

        string Name { get; }
    }
}
