// Stand-in for the rest of the platform's language model manager (the compiler and language model,
// which this repo holds only AddressInfoBase of): the system instance that the host creates for
// ILanguageModelManager. Compile raises BeforeCompile (whose listeners check the project and put
// their errors into the compiler's message category), leaves the application to the compiler
// stand-in unless an error was reported, hands its context to the listeners that add language
// models late and raises AfterCompile. The precompile contexts are the compiler stand-in's of the
// open projects (the libraries', the projects' applications' and the objects below no application,
// read from their declarations), with their signatures, variables, methods and bases; signatures,
// methods, variables and contexts are found in them. It knows no download, online or compiled code
// queries: those answer null or empty, and the language models handed in are not built. Its
// scanners and parsers are the platform stand-in's plain ones.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Objects;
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

        /// <summary>The platform's plain scanner; bComments and bPragmas make it return comments and pragmas.</summary>
        public IScanner CreateScanner(string stText, bool bComments, bool bPragmas, bool arg3, bool arg4)
        {
            return new Scanner(stText, bComments, bPragmas);
        }

        public IScanner CreateScanner(string stText, bool bComments)
        {
            return new Scanner(stText, bComments, false);
        }

        public ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1)
        {
            return new ISignature[0];
        }

        /// <summary>
        /// The precompile contexts of the open projects: of each library (only when asked for), and
        /// of each project's objects below no application and of each of its applications.
        /// </summary>
        public IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries)
        {
            var contexts = new List<IPreCompileContext>();
            foreach (IProject project in SystemInstances.Engine.Projects.Projects.Where(p => bSearchInLibraries || !p.Library))
            {
                contexts.Add(new PreCompileContext(project, Guid.Empty));
                if (!project.Library)
                    contexts.AddRange(ApplicationsOf(project).Select(app => new PreCompileContext(project, app)));
            }
            return contexts.ToArray();
        }

        static IEnumerable<Guid> ApplicationsOf(IProject project)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            return objectMgr.GetAllObjects(project.Handle)
                .Where(g => typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(objectMgr.GetMetaObjectStub(project.Handle, g).ObjectType));
        }

        /// <summary>The open project that holds the object; the primary project for Guid.Empty; null for none.</summary>
        static IProject ProjectOf(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
                return SystemInstances.Engine.Projects.PrimaryProject;
            return SystemInstances.Engine.Projects.Projects.FirstOrDefault(p => SystemInstances.ObjectMgr.ExistsObject(p.Handle, objectGuid));
        }

        /// <summary>The context of an object: of the application it stands below, else of its project's objects below no application.</summary>
        static PreCompileContext ContextOf(Guid objectGuid)
        {
            IProject project = ProjectOf(objectGuid);
            return project == null ? null : new PreCompileContext(project, objectGuid == Guid.Empty ? Guid.Empty : PreCompileContext.ApplicationOf(project.Handle, objectGuid));
        }

        public ICompileContext GetCompileContext(Guid applicationGuid)
        {
            return PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext.Find(applicationGuid);
        }

        /// <summary>
        /// The context of the application; for another object (a PLC logic) or Guid.Empty the one of
        /// the objects below no application; null when no open project holds the object.
        /// </summary>
        public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
        {
            IProject project = ProjectOf(applicationGuid);
            if (project == null)
                return null;
            bool bApplication = applicationGuid != Guid.Empty &&
                typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, applicationGuid).ObjectType);
            return new PreCompileContext(project, bApplication ? applicationGuid : Guid.Empty);
        }

        Guid ILanguageModelManager9.GetCompileContextGuidByName(string stName, string stVersion) { return Guid.Empty; }

        IScope ILanguageModelManager9.GlobalSignatures(bool bWithLibraries) { return null; }

        IPreCompileContext[] ILanguageModelManager9.PrecompileContexts { get { return AllPreCompileContexts(false, false); } }

        /// <summary>The signature of the object with the context that holds it; null for an object without one.</summary>
        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext context)
        {
            PreCompileContext found = objectGuid == Guid.Empty ? null : ContextOf(objectGuid);
            ISignature signature = found == null ? null : found.GetSignature(objectGuid);
            context = signature == null ? null : found;
            return signature;
        }

        /// <summary>The signature with the precompile id in any context, with that context.</summary>
        static ISignature FindSignature(int nId, out IPreCompileContext context)
        {
            foreach (PreCompileContext candidate in SystemInstances.LanguageModelMgr.AllPreCompileContexts(true, true).OfType<PreCompileContext>())
            {
                ISignature signature = candidate.GetSignatureById(nId);
                if (signature != null)
                {
                    context = candidate;
                    return signature;
                }
            }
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

        /// <summary>The name of the application object; null for an object no open project holds.</summary>
        public string GetApplicationNameByGuid(object applicationGuid)
        {
            IProject project = applicationGuid is Guid && (Guid)applicationGuid != Guid.Empty ? ProjectOf((Guid)applicationGuid) : null;
            return project == null ? null : SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, (Guid)applicationGuid).Name;
        }

        string ILanguageModelManager16.GetApplicationNameByGuid(Guid applicationGuid, bool bWithDevice)
        {
            return GetApplicationNameByGuid(applicationGuid);
        }

        /// <summary>The methods of the signature and of its bases (a method of a base that the signature overrides once).</summary>
        public ISignature2[] GetAllMethods(ISignature2 signature)
        {
            var methods = new List<ISignature2>();
            var seen = new HashSet<ISignature>();
            for (ISignature s = signature; s != null && seen.Add(s); s = s.BaseSignature as ISignature)
                methods.AddRange(s.SubSignatures.OfType<ISignature2>().Where(m => !methods.Any(known => string.Equals(known.Name, m.Name, StringComparison.OrdinalIgnoreCase))));
            return methods.ToArray();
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
        /// The compiler stand-in compiles the application of the primary project (Guid.Empty: its
        /// objects below no application); false without one, or when a listener of BeforeCompile
        /// reported an error (into the compiler's message category or the event's messages). The
        /// language models that the listeners add late are kept with the compile context.
        /// </summary>
        public bool Compile(Guid applicationGuid)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || (applicationGuid != Guid.Empty && !SystemInstances.ObjectMgr.ExistsObject(project.Handle, applicationGuid)))
                return false;
            var messages = new PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompilerMessageCategory();
            SystemInstances.MessageStorage.ClearMessages(messages);
            var args = new BeforeCompileEventArgs { ApplicationGuid = applicationGuid };
            if (BeforeCompile != null)
                BeforeCompile(this, args);
            foreach (PELTELOR.ElreVia.Core.Messages.IMessage message in args.Messages.OfType<PELTELOR.ElreVia.Core.Messages.IMessage>())
                SystemInstances.MessageStorage.AddMessage(messages, message);
            bool bErrors = (SystemInstances.MessageStorage.GetMessages(messages) ?? new PELTELOR.ElreVia.Core.Messages.IMessage[0])
                .Any(m => m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error || m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.FatalError || m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Fatal);
            if (!bErrors)
            {
                var context = PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompileContext.Compile(project.Handle, applicationGuid);
                // Late language models belong to an application; the objects below none get none.
                if (AddLateLanguageModel != null && applicationGuid != Guid.Empty)
                    AddLateLanguageModel(this, new AddLanguageModelEventArgs { ApplicationGuid = applicationGuid, LanguageModelList = context });
            }
            if (AfterCompile != null)
                AfterCompile(this, args);
            return !bErrors;
        }

        public bool GenerateCode(object applicationGuid, bool bOnlineChange, bool arg2)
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

        /// <summary>The messages of the last compile (the compiler's message category).</summary>
        public PELTELOR.ElreVia.Core.Messages.IMessage[] GetCompilerMessages(Guid applicationGuid)
        {
            return (SystemInstances.MessageStorage.GetMessages(new PELTELOR.ElreVia.Core.LanguageModel.Compiler.CompilerMessageCategory()) ?? new PELTELOR.ElreVia.Core.Messages.IMessage[0]).ToArray();
        }

        /// <summary>
        /// The statement on the line of the object's structured text that the position (line id and
        /// column) names, with the context that holds the object; null where the line holds none.
        /// </summary>
        public IExprement FindExpressionAtSourcePosition(ISourcePosition position, object expression, out IPreCompileContext context)
        {
            context = null;
            IMetaObject mo = ProjectOf(position.ObjectGuid) == null ? null : SystemInstances.ObjectMgr.GetObjectToRead(position.ProjectHandle, position.ObjectGuid);
            var st = mo == null ? null : (mo.Object.EmbeddedObjects ?? new IEmbeddedObject[0]).OfType<PELTELOR.ElreVia.STObject.ISTImplementationObject>().FirstOrDefault();
            long lineId;
            short column;
            PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(position.PositionCombination, out lineId, out column);
            int line = st == null ? -1 : st.TextDocument.FindLineById(lineId);
            ISequenceStatement statements = line < 0 ? null : new Parser(new Scanner(st.TextDocument.GetLineText(line), false, false)).ParseStatement();
            IStatement statement = statements == null ? null : ((SequenceStatement)statements).Statements.FirstOrDefault();
            if (statement == null)
                return null;
            context = ContextOf(position.ObjectGuid);
            return statement;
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

        // What the library manager's editor (071), the input assistant and the cross references ask
        // through ILanguageModelManager21 and 22: signatures, variables, methods and contexts are
        // found in the precompile contexts; nothing is hidden.

        event EventHandler ILanguageModelManager22.AfterClearAll { add { } remove { } }

        object ILanguageModelManager21.ConvertRaw(byte[] data, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder) { return null; }

        object ILanguageModelManager21.CreateTypifier(Guid applicationGuid, int nScope) { return null; }

        object ILanguageModelManager21.CreateTypifier(Guid applicationGuid, int nScope, bool arg2, bool arg3) { return new PELTELOR.ElreVia.Core.LanguageModel.Compiler.ExpressionTypifier(); }

        IExprement ILanguageModelManager21.FindExpressionAtSourcePosition(object position, object expression, out IPreCompileContext context)
        {
            context = null;
            return position is ISourcePosition ? FindExpressionAtSourcePosition((ISourcePosition)position, expression, out context) : null;
        }

        /// <summary>The signatures of that name as the calling object sees them: its own context's first, then any other's.</summary>
        ISignature[] ILanguageModelManager21.FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid callingObjectGuid, string stName)
        {
            PreCompileContext own = ContextOf(callingObjectGuid);
            ISignature[] found = own == null ? new ISignature[0] : own.FindSignature(stName);
            return found.Length > 0 ? found : AllPreCompileContexts(true, true).SelectMany(c => c.FindSignature(stName)).ToArray();
        }

        ISignature[] ILanguageModelManager21.FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName)
        {
            return ((ILanguageModelManager21)this).FindSignaturesByName(nProjectHandle, Guid.Empty, objectGuid, stName);
        }

        ISignature2[] ILanguageModelManager21.GetAllMethods(ISignature6 signature, object applicationGuid) { return GetAllMethods(signature); }

        IVariable2[] ILanguageModelManager21.GetAllVariables(ISignature2 signature, Guid applicationGuid) { return GetAllVariables(signature); }

        ISignature2 ILanguageModelManager21.GetBaseSignature(ISignature2 signature, object applicationGuid) { return GetBaseSignature(signature); }

        IPreCompileContext ILanguageModelManager21.GetPrecompileContextOfSignature(object signature)
        {
            IPreCompileContext context;
            return signature is ISignature ? (FindSignature(((ISignature)signature).ObjectGuid, out context) != null ? context : FindSignature(((ISignature)signature).Id, out context) != null ? context : null) : null;
        }

        ISignature6 ILanguageModelManager21.GetSignatureForPrecompileID(int nPrecompileId)
        {
            IPreCompileContext context;
            return FindSignature(nPrecompileId, out context) as ISignature6;
        }

        bool ILanguageModelManager21.IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags) { return false; }

        void ILanguageModelManager21.PutLanguageModel(PELTELOR.ElreVia.EthercatModularDevice.ETCGlobalVariable languageModel, bool bNotify) { }

        void ILanguageModelManager21.RemoveLanguageModelOfObject(object projectHandle, Guid objectGuid) { }

        IVarRef ILanguageModelManager21.GetVarReference(string stExpression, string stInstancePath) { return null; }

        IVarRef ILanguageModelManager21.GetFlowVarReference(string stExpression, string stInstancePath, long lPosition) { return null; }

        bool ILanguageModelManager22.CanConvertRaw(object rawValue, object baseType, Guid applicationGuid, ByteOrder byteOrder) { return false; }

        ISignature ILanguageModelManager22.FindSignature(object objectGuid, out IPreCompileContext context)
        {
            context = null;
            return objectGuid is Guid ? FindSignature((Guid)objectGuid, out context) : null;
        }

        IPreCompileContext ILanguageModelManager22.GetPrecompileContextOfSignature(ISignature6 signature)
        {
            return ((ILanguageModelManager21)this).GetPrecompileContextOfSignature(signature);
        }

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
