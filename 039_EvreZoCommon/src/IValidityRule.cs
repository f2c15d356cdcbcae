/*
 * A validity rule: an expression string, its token list, a list of parameter ids, string and
 * integer ids, and a read-only Valid result.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IValidityRule
    {
        List<long> ParameterIds { get; }

        List<IToken> Tokens { get; }

        string expression { get; set; }

        string IdString { get; set; }

        int Id { get; }

        bool Valid { get; }
    }
}
