// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable2 : IVariable
    {

        IExpression Initial { get; }

        string Name { get; }

        string GetAttributeValue(string attributeName);
        void AddAttribute(string name, string value);
    }
}
