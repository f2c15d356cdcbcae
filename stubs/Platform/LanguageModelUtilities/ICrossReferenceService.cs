// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceService
    {
        IEnumerable<IRelatedSignature> GetRelatedSignatures(ISignature accessor, SignatureRelationFlags fLAGS);
    }
}
