// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCParameter2 : PELTELOR.ElreVia.Utilities.ICFCParameter, PELTELOR.ElreVia.CFCObject.ICFCItem
    {
        string InitialValue { get; set; }

        string Instance { get; set; }

        PELTELOR.ElreVia.Utilities.ParameterOrigin Origin { get; set; }

        object Description { get; set; }

        string Unit { get; set; }

        string Min { get; set; }

        string Max { get; set; }

        string Category { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; set; }

        object Identifier { get; set; }

        string Value { get; set; }

        long Id { get; }
    }
}
