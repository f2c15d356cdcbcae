// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibManItem4 : ILibManItem3
    {
        Exception TryLoad(ILibraryResolutionContext ctx);

        Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx);
    }
}
