// Stand-in for the rest of the platform's language model manager (the compiler and language model,
// which this repo holds only AddressInfoBase of): the system instance that the host creates for
// ILanguageModelManager. Compile leaves the application to the compiler stand-in and hands its
// context to the listeners that add language models late; the precompile contexts are the compiler
// stand-in's of the open projects (the libraries' and the projects' own POUs, read from their
// declarations), with their signatures, variables and bases. It knows no other application,
// context, signature or variable: queries answer null or empty, and the language models handed in
// are not built. Its scanners and parsers are the platform stand-in's plain ones.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LanguageModelManager
{
    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager28
    {
        public event CompileEventHandler BeforeCompile;

        /// <summary>Nothing of the project is compiled, so nothing follows its new path.</summary>
        public void OnSaveProjectAs(string stOldPath, string stPath)
        {
        }

        public event AddLanguageModelEventHandler AddLateLanguageModel;

        public event CompileEventHandler AfterCompile;

        public event EventHandler BeforeClearAll;

        public IPreCompileContext[] LibraryContexts
        {
            get { return AllPreCompileContexts(false, true).Where(c => !string.IsNullOrEmpty(c.LibraryPath)).ToArray(); }
        }

        public void PutLanguageModel(ILanguageModelProvider modProvider, bool bNotify)
        {
        }

        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid)
        {
        }

        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid, bool bNotify)
        {
        }

        /// <summary>
        /// The platform's IEC literal converters (stubs/Platform IecLiteralConverter).
        /// </summary>
        public IConverterFromIEC GetConverterFromIEC()
        {
            return new IecLiteralConverter();
        }

        public IConverterToIEC GetConverterToIEC(bool bWithType, bool bWithPrefix, DisplayMode mode)
        {
            return new IecLiteralConverter(mode);
        }

        /// <summary>The platform's plain operand parser over the scanner.</summary>
        public IParser CreateParser(IScanner scanner)
        {
            return new Parser(scanner);
        }

        /// <summary>The platform's plain scanner; arg1 and arg2 make it return comments and pragmas.</summary>
        public IScanner CreateScanner(string stText, bool arg1, bool arg2, bool arg3, bool arg4)
        {
            return new Scanner(stText, arg1, arg2);
        }

        public IScanner CreateScanner(string stText, bool arg1)
        {
            return new Scanner(stText, arg1, false);
        }

        public ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1)
        {
            return new ISignature[0];
        }

        /// <summary>The precompile contexts of the open projects: the libraries' only when asked for.</summary>
        public IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries)
        {
            return SystemInstances.Engine.Projects.Projects.Where(p => bSearchInLibraries || !p.Library)
                .Select(p => (IPreCompileContext)new PELTELOR.ElreVia.Core.LanguageModel.Compiler.PreCompileContext(p)).ToArray();
        }

        public ICompileContext GetCompileContext(Guid applicationGuid)
        {
            return PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext.Find(applicationGuid);
        }

        public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
        {
            return null;
        }

        Guid ILanguageModelManager9.GetCompileContextGuidByName(string stName, string stVersion) { return Guid.Empty; }

        IScope ILanguageModelManager9.GlobalSignatures(bool bWithLibraries) { return null; }

        IPreCompileContext[] ILanguageModelManager9.PrecompileContexts { get { return AllPreCompileContexts(false, false); } }

        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context)
        {
            context = null;
            return null;
        }

        public void GetCompiledIds(Guid applicationGuid, out Guid codeId, out Guid dataId)
        {
            codeId = Guid.Empty;
            dataId = Guid.Empty;
        }

        public void GetDownloadIds(object applicationGuid, out Guid codeId, out Guid dataId)
        {
            codeId = Guid.Empty;
            dataId = Guid.Empty;
        }

        public IVarRef GetVarReference(Guid applicationGuid, string stPOUName, object name)
        {
            return null;
        }

        public IVarRef GetVarReference(Guid applicationGuid, string stExpression)
        {
            return null;
        }

        public IVarRef GetVarReference(Guid applicationGuid, string stPOUName, string stExpression, int nPosition, Guid objectGuid)
        {
            return null;
        }

        public object ConvertRaw(byte[] value, IType type, Guid applicationGuid, ByteOrder bo)
        {
            return null;
        }

        public byte[] ConvertToRaw(object value, IType type, Guid applicationGuid, ByteOrder bo)
        {
            return null;
        }

        public IExprement FindExpressionAtSourcePosition(object position, object expression, ref IPreCompileContext context)
        {
            context = null;
            return null;
        }

        /// <summary>The context of the application's last compile.</summary>
        public ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid)
        {
            return PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext.Find(applicationGuid);
        }

        public IDownloadInfo GetDownloadInfo(Guid applicationGuid, bool bOnlineChange, bool bForBootProject)
        {
            return null;
        }

        public IDownloadInfo GetOnlineBootProjectInfo(Guid applicationGuid)
        {
            return null;
        }

        public IDownloadInfo GetOfflineBootProjectInfo(Guid applicationGuid)
        {
            return null;
        }

        public bool GenerateCode(Guid applicationGuid, bool bOnlineChange, bool bForBootProject)
        {
            return false;
        }

        public bool GenerateCodeForSystemApp(Guid applicationGuid, string stLibraryId)
        {
            return false;
        }

        public bool IsUpToDate(Guid applicationGuid, out bool bUnknownVariables)
        {
            bUnknownVariables = false;
            return false;
        }

        public void CreateBootDuplicate(Guid applicationGuid)
        {
        }

        public IApplicationContent BuildApplicationContentFromUpload(byte[] arrbytDevContent, bool bMotorola, bool bByteSupport)
        {
            return null;
        }

        public ILanguageModelBuilder CreateLanguageModelBuilder()
        {
            return null;
        }

        public object CreateTypifier(Guid applicationGuid, object scope, bool arg2, bool arg3)
        {
            return null;
        }

        public IVarRef GetVarReference(string stExpression)
        {
            return null;
        }

        public IVariable GetVariable(string stName, bool arg1)
        {
            return null;
        }

        public bool CanConvertRaw(byte[] raw, IType type, Guid applicationGuid, ByteOrder bo)
        {
            return false;
        }

        // The numbered versions the parts ask for: no libraries load and nothing is compiled,
        // excluded, found or converted.

        public event SignatureChangedEventHandler SignatureChanged;

        public event SignatureChangedEventHandler SignatureInserted;

        public event SignatureChangedEventHandler SignatureDeleted;

        public event EventHandler<CompileEventArgs> CodeChanged;

        public event CompileEventHandler TaskConfigChanged;

        public event Action<object, SimulationModeArgs> AfterSimulationModeChanged;

        public event CompileEventHandler BeforeLocation;

        public event CompileEventHandler AfterLocation;

        public int PendingLibrariesInLoadQueue
        {
            get { return 0; }
        }

        public ITypeInfo TypeInfo
        {
            get { return null; }
        }

        public ISignature2 GetBaseSignature(ISignature2 signature)
        {
            return signature == null ? null : signature.BaseSignature as ISignature2;
        }

        public Guid GetApplicationGuidByName(object stName)
        {
            return Guid.Empty;
        }

        public string GetApplicationNameByGuid(object applicationGuid)
        {
            return null;
        }

        string ILanguageModelManager16.GetApplicationNameByGuid(Guid applicationGuid, bool bWithDevice)
        {
            return GetApplicationNameByGuid(applicationGuid);
        }

        public ISignature2[] GetAllMethods(ISignature2 signature)
        {
            return new ISignature2[0];
        }

        /// <summary>The variables of the signature and of its bases.</summary>
        public IVariable2[] GetAllVariables(ISignature2 signature)
        {
            List<IVariable2> variables = new List<IVariable2>();
            for (ISignature s = signature; s != null; s = s.BaseSignature as ISignature)
                variables.AddRange(s.All.OfType<IVariable2>());
            return variables.ToArray();
        }

        public IEnumerable<ISignature2> GetAllInterfaces(ISignature2 signature)
        {
            return new ISignature2[0];
        }

        public IVarRef GetVarReference(Guid applicationGuid, string stExpression, bool bSimple)
        {
            return null;
        }

        public void PutLanguageModel(object languageModel, bool bNotify)
        {
        }

        public void PutLanguageModel(ITraceObject7 languageModel, bool bNotify)
        {
        }

        public void PutLanguageModel(ICANNotification languageModel, bool bNotify)
        {
        }

        public object CreateTypifier(object applicationGuid, int nSignatureId, bool arg2, bool arg3)
        {
            return null;
        }

        public IParser CreateParser(object scanner)
        {
            return scanner is IScanner ? CreateParser((IScanner)scanner) : null;
        }

        /// <summary>
        /// The compiler stand-in compiles the application of the primary project; false without
        /// one. The language models that the listeners add late are kept with the compile context.
        /// </summary>
        public bool Compile(Guid applicationGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, applicationGuid))
                return false;
            var context = PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext.Compile(project.Handle, applicationGuid);
            if (AddLateLanguageModel != null)
                AddLateLanguageModel(this, new AddLanguageModelEventArgs { ApplicationGuid = applicationGuid, LanguageModelList = context });
            return true;
        }

        public bool GenerateCode(object applicationGuid, bool arg1, bool arg2)
        {
            return false;
        }

        public bool IsUpToDate(object applicationGuid, ref bool bUpToDate)
        {
            bUpToDate = false;
            return false;
        }

        public void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId)
        {
            codeId = Guid.Empty;
            dataId = Guid.Empty;
        }

        public void ClearDownloadContext(object applicationGuid)
        {
        }

        public void ForceRebuildAll(object applicationGuid)
        {
        }

        /// <summary>Without a compiler there are no models or contexts to forget.</summary>
        public void ClearAll()
        {
        }

        /// <summary>Nothing is compiled, so no compile left messages.</summary>
        public PELTELOR.ElreVia.Core.Messages.IMessage[] GetCompilerMessages(Guid applicationGuid)
        {
            return new PELTELOR.ElreVia.Core.Messages.IMessage[0];
        }

        public IExprement FindExpressionAtSourcePosition(ISourcePosition position, object expression, out IPreCompileContext context)
        {
            context = null;
            return null;
        }

        public bool IsExcludedFromBuild(object projectHandle, object objectGuid)
        {
            return false;
        }

        /// <summary>Nothing is compiled, so no signature or variable is hidden from the user.</summary>
        public bool IsHiddenSignature(ISignature sign, GUIHidingFlags flags)
        {
            return false;
        }

        public bool IsHiddenVariable(IVariable variable, GUIHidingFlags flags)
        {
            return false;
        }

        public event EventHandler AfterLazyLibraryLoad;

        // What the library manager (072) asks: no library waits to be precompiled, and without
        // contexts there is nothing to find incompatible.
        public void ProcessQueuedLibraryPreCompileContexts(bool bWait)
        {
        }

        public PELTELOR.ElreVia.Core.Messages.IMessage[] CheckInterfaceLibraryCompatibility(IPreCompileContext context1, IPreCompileContext context2)
        {
            return new PELTELOR.ElreVia.Core.Messages.IMessage[0];
        }

        void ILanguageModelManager24.GetDownloadIds(Guid applicationGuid, ref Guid code, ref Guid data)
        {
        }

        bool ILanguageModelManager24.IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags, ISignature signCurrent) { return false; }

        IEnumerable<ISignature> ILanguageModelManager24.GetAllMethods(ISignature2 signature, object applicationGuid)
        {
            return new ISignature[0];
        }

        // What the library manager's editor (071) and the input assistant ask through
        // ILanguageModelManager21 and 22: without a compiler there are no signatures, variables or
        // contexts, and nothing is hidden.

        event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }

        object ILanguageModelManager21.ConvertRaw(byte[] data, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder) { return null; }

        object ILanguageModelManager21.CreateTypifier(Guid applicationGuid, int nScope) { return null; }

        object ILanguageModelManager21.CreateTypifier(Guid applicationGuid, int nScope, bool arg2, bool arg3) { return new PELTELOR.ElreVia.Core.LanguageModel.Compiler.ExpressionTypifier(); }

        IExprement ILanguageModelManager21.FindExpressionAtSourcePosition(object position, object expression, out IPreCompileContext context) { context = null; return null; }

        ISignature[] ILanguageModelManager21.FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid callingObjectGuid, string stName) { return new ISignature[0]; }

        ISignature[] ILanguageModelManager21.FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName) { return new ISignature[0]; }

        ISignature2[] ILanguageModelManager21.GetAllMethods(ISignature6 signature, object applicationGuid) { return new ISignature2[0]; }

        IVariable2[] ILanguageModelManager21.GetAllVariables(ISignature2 signature, Guid applicationGuid) { return new IVariable2[0]; }

        ISignature2 ILanguageModelManager21.GetBaseSignature(ISignature2 signature, object applicationGuid) { return null; }

        IPreCompileContext ILanguageModelManager21.GetPrecompileContextOfSignature(object signature) { return null; }

        ISignature6 ILanguageModelManager21.GetSignatureForPrecompileID(int nPrecompileId) { return null; }

        bool ILanguageModelManager21.IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags) { return false; }

        void ILanguageModelManager21.PutLanguageModel(PELTELOR.ElreVia.EthercatModularDevice.ETCGlobalVariable languageModel, bool bNotify) { }

        void ILanguageModelManager21.RemoveLanguageModelOfObject(object projectHandle, Guid objectGuid) { }

        IVarRef ILanguageModelManager21.GetVarReference(string stExpression, string stInstancePath) { return null; }

        IVarRef ILanguageModelManager21.GetFlowVarReference(string stExpression, string stInstancePath, long lPosition) { return null; }

        bool ILanguageModelManager22.CanConvertRaw(object rawValue, object baseType, Guid applicationGuid, ByteOrder byteOrder) { return false; }

        ISignature ILanguageModelManager22.FindSignature(object objectGuid, out IPreCompileContext context) { context = null; return null; }

        IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature6 signature) { return null; }

        IVarRef ILanguageModelManager22.GetVarReference(Guid applicationGuid, object variableName) { return null; }

        bool ILanguageModelManager22.IsHiddenSignature(ISignature6 signature, GUIHidingFlags flags) { return false; }

        void ILanguageModelManager22.PutLanguageModel(ILanguageModelProvider provider, bool bNotify, bool bLate) { }

        // What the GVL object (059), the GVL editor (050), the text and CFC editors and the
        // breakpoints ask through ILanguageModelManager25..28: no application is compiled, so it
        // has no pointer size, reference or flow variables, and logs no execution points.
        public int CalculatePointerSize(Guid applicationGuid)
        {
            return 0;
        }

        int ILanguageModelManager27.CalculatePointerSize(object applicationGuid) { return 0; }

        ICompileContext ILanguageModelManager25.GetReferenceContextIfAvailable(object applicationGuid) { return applicationGuid is Guid ? GetReferenceContextIfAvailable((Guid)applicationGuid) : null; }

        ICompileContext ILanguageModelManager27.GetCompileContext(object applicationGuid) { return applicationGuid is Guid ? GetCompileContext((Guid)applicationGuid) : null; }

        void ILanguageModelManager25.PutLanguageModel(PELTELOR.ElreVia.GVLObject.IPersistentGVLObject3 languageModel, bool bNotify) { }

        IVarRef[] ILanguageModelManager27.GetAllVarReferences(Guid objectGuid, object instancePath, object arg2) { return new IVarRef[0]; }

        IVarRef[] ILanguageModelManager27.GetAllVarReferences(Guid objectGuid, object onlineApplication, object instancePath, object arg3) { return new IVarRef[0]; }

        IVarRef[] ILanguageModelManager27.GetAllFlowVarReferences(Guid objectGuid, object onlineApplication, object instancePath, object arg3) { return new IVarRef[0]; }

        event EventHandler ILanguageModelManager28.CompiledPOUChanged
        {
            add { _compiledPOUChanged += value; }
            remove { _compiledPOUChanged -= value; }
        }

        EventHandler _compiledPOUChanged;

        bool ILanguageModelManager28.ExecutionpointLoggingEnabled(Guid applicationGuid) { return false; }
        // The compiler stand-in lists no contexts (GetReferenceContextIfAvailable finds one by its application).
        ICompileContext[] ILanguageModelManager28.ReferenceContexts { get { return new ICompileContext[0]; } }

        // It loads no library, so none is removed; and it knows no application, so none has a parent.
        public event EventHandler<LibraryContextDeletedEventArgs> LibraryContextDeleted { add { } remove { } }

        public Guid GetParentApplicationGuid(Guid applicationGuid)
        {
            return Guid.Empty;
        }
    }
}
