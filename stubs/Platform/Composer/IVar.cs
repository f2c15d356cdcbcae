// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IVar
    {
        ISourcePos Pos { get; }

        string Name { get; }

        IIECType Type { get; }

        EVarKind Kind { get; }

        IEnumerable<IDeclAttrib> Attributes { get; }

        string GetInitialValueLit(out string stErrorMsg);
        object Initial { get; }

        string GetAttributeValue(object stAttr);

        bool HasAttribute(object stAttr);

        bool GetFlag(VarFlag gLOBAL_64BITONLY);

        /// <summary>The language model's variable of the declaration.</summary>
        IVariable Var { get; }
    }
}
