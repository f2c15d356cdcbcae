/*
 * Exposes the base mapping-variable update unchanged under this plugin's own system interface
 * name.
 */
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client
{
    [SystemInterface("Dnp3.Client.MappingVariableUpdate")]
    [TypeGuid("{61c0330d-bba3-4d81-8530-3abba6a806a6}")]
    public class MappingVariableUpdate : BaseMappingVariableUpdate
    {
    }
}
