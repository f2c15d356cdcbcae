// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContextCommon
    {
        ISignature[] AllSignatures { get; }

        Guid ApplicationGuid { get; }

        ISignature GetSignature(string objectGuid);

        ISignature GetSignature(Guid objectGuid);
    }
}
