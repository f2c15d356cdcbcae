// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface INetVarParameter
    {
        string Name { get; }

        ISignature Signature { get; }

        string DefaultValue { get; }

        string VariableName { get; }

        string Type { get; }

        string Value { get; set; }

        bool IsUniqueTaskId();
    }
}
