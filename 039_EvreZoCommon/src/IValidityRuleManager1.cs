/*
 * Adds methods to add and remove single validity rules, beside the Rules list.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IValidityRuleManager1 : IValidityRuleManager
    {
        void AddRule(IValidityRule validityRule);

        void RemoveRule(IValidityRule validityRule);
    }
}
