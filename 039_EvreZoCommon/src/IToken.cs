/*
 * A token with settable name, value and expression value, as listed in IValidityRule.Tokens.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IToken
    {
        string Name { get; set; }

        string Value { get; set; }

        string ExpressionValue { get; set; }
    }
}
