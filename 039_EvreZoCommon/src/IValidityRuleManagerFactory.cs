/*
 * Gives access to a validity rule manager through a read-only property.
 */
using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IValidityRuleManagerFactory
    {
        IValidityRuleManager ValidityRuleManager
        {
            get;
        }
    }
}
