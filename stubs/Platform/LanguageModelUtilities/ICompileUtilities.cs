// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities
    {
        IAddressInfoCreator CreateAddressInfoCreator();

        IExpression ParseAndTypifyExpression(Guid gdApp, string stExp, int arg2, out IEnumerable<object> messages);
    }
}
