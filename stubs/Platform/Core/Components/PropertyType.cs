// Stand-in for the platform (declared from what its callers use): the kind of a property item.
namespace PELTELOR.ElreVia.Core.Components
{
    public enum PropertyType
    {
        ConfigVariable,
        ConfigVariableGroup,
        ConfigVariableEnum
    }
}
