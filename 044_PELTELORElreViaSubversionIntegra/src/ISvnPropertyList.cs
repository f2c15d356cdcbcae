/*
 * Maps property names to values for one object; ISvnProjectServices.GetPropertyList returns a list
 * of these.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnPropertyList
    {
        ISvnObjectInfo ObjectInfo { get; }
        IDictionary<string, ISvnPropertyValue> Properties { get; }
    }
}
