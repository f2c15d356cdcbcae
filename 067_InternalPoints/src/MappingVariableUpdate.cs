/*
 * Registers the inherited mapping variable update logic under the InternalPoints system interface,
 * adding nothing.
 */
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Mappings;

namespace InternalPoints
{
    [TypeGuid("{b35a422b-9a2b-4329-b79a-b38d89f02ffe}")]
    [SystemInterface("InternalPoints.MappingVariableUpdate")]
    public class MappingVariableUpdate : BaseMappingVariableUpdate
    {
    }
}
