using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Adds Name and Description. Rules read through the base Rules list need a cast, except
    /// through IValidityRuleManager2.
    /// </summary>
    [ReleasedInterface]
    public interface IValidityRule1 : IValidityRule
    {
        /// <summary>
        /// Gets/Sets the name of the validity rule.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets/Sets the description of the validity rule.
        /// </summary>
        string Description { get; set; }
    }
}
