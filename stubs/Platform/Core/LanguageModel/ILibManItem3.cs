// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILibManItem3 : ILibManItem2
    {

        Dictionary<string, IExpression> GetParameterValues();
    }
}
