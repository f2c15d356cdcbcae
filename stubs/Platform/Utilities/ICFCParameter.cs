// Stand-in for the platform's CFC object (declared from what its callers use): a parameter of an
// element (an input given as a value instead of a connection).
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICFCParameter : ICFCItem
    {
        string Value { get; }

        string Identifier { get; }

        IType Type { get; }
    }
}
