/*
 * Holds the list of validity rules as a read-only property.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IValidityRuleManager
    {
        List<IValidityRule> Rules { get; }       
    }
}
