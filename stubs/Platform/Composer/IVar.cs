// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IVar
    {
        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }

        string Name { get; }

        PELTELOR.ElreVia.Composer.IIECType Type { get; }

        PELTELOR.ElreVia.Utilities.EVarKind Kind { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IDeclAttrib> Attributes { get; }

        string GetInitialValueLit(out string stErrorMsg);
        object Initial { get; }

        string GetAttributeValue(object stAttr);

        bool HasAttribute(object stAttr);

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag gLOBAL_64BITONLY);
    }
}
