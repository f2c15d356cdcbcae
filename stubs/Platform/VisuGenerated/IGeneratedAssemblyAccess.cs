// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IGeneratedAssemblyAccess
    {
        PELTELOR.ElreVia.VisuGenerated.IEnumValueLookup EnumValueLookup { get; }

        PELTELOR.ElreVia.VisuGenerated.IGeneratedAssemblyObjectFactory ObjectFactory { get; }
    }
}
