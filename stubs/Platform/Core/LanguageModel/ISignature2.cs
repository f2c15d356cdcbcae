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

        object IterateNull(object getBaseSignature);

        string GetAttributeValue(object stAttr);

        bool HasAttribute(string arg0);
    }
}
