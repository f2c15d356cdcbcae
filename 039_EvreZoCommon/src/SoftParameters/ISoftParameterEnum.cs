/*
 * Describes a soft parameter enumeration: id, name, all entries as one EnumList string, a Guid,
 * VarGlobalName and a read-only device XML type name.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameterEnum
    {
        int Id { get; set; }
        string Name { get; set; }
        string EnumList { get; set; }
        Guid EnumGuid { get; set; }
        string VarGlobalName { get; set; }
        string DeviceXmlTypeName { get; }
        bool CanUserDelete { get; set; }
    }
}
