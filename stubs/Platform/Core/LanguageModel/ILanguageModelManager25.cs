// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager25 : ILanguageModelManager24
    {
        ICompileContext GetReferenceContextIfAvailable(object objectGuid);

        int CalculatePointerSize(Guid value);

        void PutLanguageModel(IPersistentGVLObject3 persObj, bool arg1);
    }
}
