// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignature2 : ISignature
    {
        IVariable[] AllInputs { get; }

        Operator POUType { get; }

        Guid ObjectGuid { get; }

        Guid ParentObjectGuid { get; }

        int Size { get; }

        string OrgName { get; }

        int Id { get; }

        IExpression[] InterfaceExpressions { get; }

        string LibraryPath { get; }

        IVariable[] All { get; }

        IEnumerable<string> Attributes { get; }

        INameExpression NameExpression { get; }

        IExpression BaseExpression { get; }

        IEnumerable<object> Messages { get; }

        string Name { get; }

        object Constant { get; }

        object IterateNull(object getBaseSignature);

        bool GetFlag(SignatureFlag method);

        string GetAttributeValue(object stAttr);

        bool HasAttribute(string arg0);
    }
}
