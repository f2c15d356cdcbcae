/*
 * Exposes BaseMappingVariableUpdate as a Hadron system interface under its own type GUID, adding
 * nothing.
 */
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Mappings;

namespace Hadron
{
    [TypeGuid("{2ad4feeb-e76b-49fb-a4d8-fe4002358500}")]
    [SystemInterface("Hadron.MappingVariableUpdate")]
    public class MappingVariableUpdate : BaseMappingVariableUpdate
    {
    }
}
