// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature2 : ISignature
    {
        IExpression[] InterfaceExpressions { get; }

        INameExpression NameExpression { get; }

        IExpression BaseExpression { get; }

        IEnumerable<object> Messages { get; }
    }
}
