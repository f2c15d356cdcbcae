// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelMgr
    {
        IEnumerable<IPreCompileContext> LibraryContexts { get; }

        object TypeInfo { get; }

        int PendingLibrariesInLoadQueue { get; }

        IVarRef GetVarReference(string sWatchExpr);

        IScanner CreateScanner(string text, bool bComments, bool bPragmas, bool arg3, bool arg4);

        IParser CreateParser(IScanner scanner);

        ICompileContext GetCompileContext(Guid parentObjectGuid);

        object GetPrecompileContext(Guid parentObjectGuid);

        ICompileContext GetReferenceContextIfAvailable(Guid objectGuid);

        void PutLanguageModel(ITraceObject7 arg0, bool arg1);

        IPreCompileContext GetPrecompileContextOfSignature(object contextSignature);

        object FindSignaturesByName(object projectHandle, object objectGuid, string text);

        IVarRef GetVarReference(object onlineApplication, string stExpression);

        IVarRef GetFlowVarReference(string stExpression, string instancePath, long lPosition);

        ISignature FindSignature(Guid parentObjectGuid, out IPreCompileContext ctx);

        ISignature GetSignatureForPrecompileID(int precompileParentId);

        bool Compile(Guid applicationGuid);

        bool IsUpToDate(Guid applicationGuid, out bool bCompiled);

        void GetDownloadIds(Guid applicationGuid, out Guid gdLast1, out Guid gdLast2);

        object GetConverterFromIEC();

        IVarRef GetVarReference(Guid gdOnlineApplication, string arg1, string arg2, int arg3, Guid empty);

        bool IsHiddenSignature(ISignature sign, GUIHidingFlags hidingflags);

        bool IsHiddenVariable(IVariable var, GUIHidingFlags hidingflags);

        object CreateTypifier(object onlineApplication, int arg1, bool arg2, bool arg3);

        Guid GetApplicationGuidByName(string arg0);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode arg2);

        int CalculatePointerSize(Guid appGuid);

        object[] CheckInterfaceLibraryCompatibility(IPreCompileContext context1, IPreCompileContext context2);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);
    }
}
