using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// Covariant rule manager interface.
    /// </summary>
    [ReleasedInterface]
    public interface IValidityRuleManager2 : IValidityRuleManager1
    {
        /// <summary>
        /// Gets the rules covariant version.
        /// </summary>
        /// <value>
        /// The result of the rule.
        /// </value>
        new List<IValidityRule1> Rules { get; }
    }
}
