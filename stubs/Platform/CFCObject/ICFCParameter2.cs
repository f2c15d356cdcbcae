// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCParameter2 : ICFCParameter, ICFCItem
    {
        string InitialValue { get; set; }

        string Instance { get; set; }

        ParameterOrigin Origin { get; set; }

        object Description { get; set; }

        string Unit { get; set; }

        string Min { get; set; }

        string Max { get; set; }

        string Category { get; set; }

        new IType Type { get; set; }

        new string Identifier { get; set; }

        new string Value { get; set; }
    }
}
