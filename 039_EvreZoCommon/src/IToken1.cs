/*
 * Adds a settable description to IToken.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IToken1 : IToken
    {
        string Description { get; set; }
    }
}
