// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager25 : ILanguageModelManager24
    {
        event EventHandler BeforeClearAll;

        event EventHandler<CompileEventArgs> AfterLocation;

        event EventHandler<CompileEventArgs> BeforeCompile;

        object CreateParser(IScanner scanner);

        IScanner CreateScanner(string type, bool bVersion3532x3540, bool arg2, bool arg3, bool arg4);

        IPreCompileContext GetPrecompileContext(Guid parentObjectGuid);

        ICompileContext GetReferenceContextIfAvailable(object objectGuid);

        int CalculatePointerSize(Guid value);

        void PutLanguageModel(IPersistentGVLObject3 persObj, bool arg1);

        IConverterFromIEC GetConverterFromIEC();
    }
}
