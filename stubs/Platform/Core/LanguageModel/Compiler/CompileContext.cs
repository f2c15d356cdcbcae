// Stand-in for the platform's compiler: the compile context of an application of the stand-in
// language model, its global scope and the POUs compiled in it (their signatures and compiled code);
// the contexts known are kept by application, as the language model manager hands them out.
// Compile makes the context of an application of a project (with Guid.Empty of the objects below no
// application): each POU and global variable list below it gets its signature from its declaration
// as the precompile contexts read it; each POU with structured text is compiled to one breakpoint
// position a statement, 4 bytes of code each, its variables lie in the frame of a call; the variables
// that a program declares (VAR ... END_VAR, of elementary types) are placed one after the other in
// its data area, found by their path (PLC_PRG.nCount). The instance paths of a signature are the
// program itself and the paths of the function block instances that the programs and global
// variable lists declare. The language models added late to the compile (ILanguageModelList) are
// kept as they are handed in. The context is up to date while no object it read a signature from
// was stored again or deleted and no POU or global variable list was added below the application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompileContext  : ICompileContext17, ILanguageModelList
    {
        /// <summary>The data area that the code of the compiled POUs is placed in.</summary>
        public const ushort CODE_AREA = 1;
        /// <summary>The data area that the variables of the programs are placed in.</summary>
        public const ushort DATA_AREA = 2;
        const int STATEMENT_SIZE = 4;
        static readonly Regex s_varBlock = new Regex(@"\bVAR(_INPUT|_OUTPUT|_IN_OUT)?\b(.*?)\bEND_VAR\b", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex s_comment = new Regex(@"\(\*.*?\*\)|//[^\n]*", RegexOptions.Singleline);

        static readonly Dictionary<Guid, CompileContext> s_contexts = new Dictionary<Guid, CompileContext>();
        readonly List<ISignature> _signatures = new List<ISignature>();
        readonly Dictionary<int, ICompiledPOU> _compiledPOUs = new Dictionary<int, ICompiledPOU>();
        readonly Dictionary<string, Variable> _programVariables = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        int _nDataSize;
        int _nCodeSize;
        int _nProjectHandle;
        /// <summary>The objects the compile went through; those it read a signature from with their names and time stamps then.</summary>
        readonly HashSet<Guid> _visited = new HashSet<Guid>();
        readonly Dictionary<Guid, KeyValuePair<string, long>> _inputs = new Dictionary<Guid, KeyValuePair<string, long>>();
        readonly List<ITaskInfo> _tasks = new List<ITaskInfo>();
        readonly CRCSum32 _codeSum = new CRCSum32();
        readonly CRCSum32 _dataSum = new CRCSum32();
        readonly Dictionary<string, IVariable> _watchVariables = new Dictionary<string, IVariable>(StringComparer.OrdinalIgnoreCase);

        public CompileContext(Guid applicationGuid, Scope scope)
        {
            ApplicationGuid = applicationGuid;
            Scope = scope;
        }

        /// <summary>Makes the context known as its application's.</summary>
        public static void Add(CompileContext context)
        {
            lock (s_contexts)
                s_contexts[context.ApplicationGuid] = context;
        }

        public static void Remove(Guid applicationGuid)
        {
            lock (s_contexts)
                s_contexts.Remove(applicationGuid);
        }

        /// <summary>The context of the application; null when none is known.</summary>
        public static CompileContext Find(Guid applicationGuid)
        {
            CompileContext context;
            lock (s_contexts)
                return s_contexts.TryGetValue(applicationGuid, out context) ? context : null;
        }

        /// <summary>
        /// Compiles the POUs with structured text below the application of the project and makes
        /// the context known as the application's.
        /// </summary>
        public static CompileContext Compile(int nProjectHandle, Guid applicationGuid)
        {
            CompileContext context = new CompileContext(applicationGuid, new Scope(CODE_AREA)) { _nProjectHandle = nProjectHandle };
            int nCodeOffset = 0;
            foreach (Guid objectGuid in TopObjects(nProjectHandle, applicationGuid))
                context.CompileObject(nProjectHandle, objectGuid, ref nCodeOffset);
            context._nCodeSize = nCodeOffset;
            Add(context);
            return context;
        }

        /// <summary>The objects right below the application (Guid.Empty: the objects below none).</summary>
        static IEnumerable<Guid> TopObjects(int nProjectHandle, Guid applicationGuid)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            return applicationGuid != Guid.Empty ? objectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid).SubObjectGuids
                : objectMgr.GetAllObjects(nProjectHandle).Where(g => objectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == Guid.Empty);
        }

        /// <summary>The objects and all below them, down to another application, as the compile goes through them.</summary>
        static IEnumerable<IMetaObjectStub> Below(int nProjectHandle, IEnumerable<Guid> objects)
        {
            foreach (Guid objectGuid in objects)
            {
                IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    continue;
                yield return mos;
                foreach (IMetaObjectStub sub in Below(nProjectHandle, mos.SubObjectGuids))
                    yield return sub;
            }
        }

        /// <summary>A signature of this context by its name, else of the precompile contexts.</summary>
        ISignature Resolve(string stName)
        {
            ISignature signature = _signatures.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));
            if (signature != null)
                return signature;
            foreach (IPreCompileContext context in SystemInstances.LanguageModelMgr.AllPreCompileContexts(false, true))
                if ((signature = context.FindSignature(stName).FirstOrDefault()) != null)
                    return signature;
            return null;
        }

        void CompileObject(int nProjectHandle, Guid objectGuid, ref int nCodeOffset)
        {
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            // Another application below this one is compiled on its own.
            if (mo.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)
                return;
            _visited.Add(objectGuid);
            if (mo.Object is PELTELOR.ElreVia.TaskConfig.ITaskObject)
                _tasks.Add(new TaskInfo { TaskName = mo.Name, TaskGuid = objectGuid });
            IPOUObject pou = mo.Object as IPOUObject;
            IVarDeclObject varDecl = pou != null ? pou.Interface : mo.Object is PELTELOR.ElreVia.GVLObject.IGVLObject ? ((PELTELOR.ElreVia.GVLObject.IGVLObject)mo.Object).Interface : null;
            ITextVarDeclObject declaration = varDecl as ITextVarDeclObject;
            Signature signature = declaration == null ? null
                : PreCompileContext.Parse(objectGuid, declaration.TextDocument.Text, string.Empty, Resolve, pou == null ? mo.Name : null);
            ISTImplementationObject st = pou == null ? null : pou.Implementation as ISTImplementationObject;
            if (st != null)
            {
                if (signature == null)
                    signature = new Signature(PreCompileContext.IdOf(objectGuid), mo.Name, Operator.Program) { ObjectGuid = objectGuid };
                signature.PlaceInFrame();
                ITextDocument text = st.TextDocument;
                SequenceStatement body = new SequenceStatement();
                string stText = text.Text;
                for (int nStart = 0; nStart < stText.Length; )
                {
                    while (nStart < stText.Length && char.IsWhiteSpace(stText[nStart]))
                        nStart++;
                    if (nStart == stText.Length)
                        break;
                    int nEnd = stText.IndexOf(';', nStart);
                    nEnd = nEnd < 0 ? stText.Length : nEnd + 1;
                    int nLine = text.FindLineByOffset(nStart);
                    body.AddStatement(new TextStatement(stText.Substring(nStart, nEnd - nStart))
                    {
                        Position = new SourcePosition(nProjectHandle, objectGuid, text.GetLineId(nLine), (short)(nStart - text.GetLineStartOffset(nLine)), (short)(nEnd - nStart))
                    });
                    nStart = nEnd;
                }
                CompiledPOU compiledPOU = new CompiledPOU(signature, body);
                int nStatement = 0;
                foreach (TextStatement statement in body.Statements)
                    ((BreakpointList)compiledPOU.BreakpointList).Add(statement.SetBreakpoint(STATEMENT_SIZE * nStatement++, 0));
                compiledPOU.CompiledCode = new CodeBlock(new DataLocation(CODE_AREA, nCodeOffset, false), STATEMENT_SIZE * nStatement);
                nCodeOffset += STATEMENT_SIZE * nStatement;
                _codeSum.CRC32Update(mo.Name + ":" + stText);
                _compiledPOUs[signature.Id] = compiledPOU;
                if (declaration != null)
                    DeclareVariables(mo.Name, declaration.TextDocument.Text);
            }
            if (signature != null)
            {
                _inputs[objectGuid] = new KeyValuePair<string, long>(mo.Name, ((IMetaObject3)mo).TimeStamp);
                _signatures.Add(signature);
                Scope.Add(signature);
            }
            foreach (Guid subGuid in mo.SubObjectGuids)
                CompileObject(nProjectHandle, subGuid, ref nCodeOffset);
        }

        /// <summary>
        /// Places the variables of the VAR blocks of a declaration in the data area, each aligned to
        /// its size (at most 4); those of a type that is not elementary are left out.
        /// </summary>
        void DeclareVariables(string stPOU, string stDeclaration)
        {
            foreach (Match block in s_varBlock.Matches(s_comment.Replace(stDeclaration, " ")))
            {
                foreach (string stDecl in block.Groups[2].Value.Split(';'))
                {
                    int nColon = stDecl.IndexOf(':');
                    TypeClass tc;
                    if (nColon < 0 || !TryParseType(stDecl.Substring(nColon + 1).Split(new[] { ":=" }, StringSplitOptions.None)[0].Trim(), out tc))
                        continue;
                    foreach (string stName in stDecl.Substring(0, nColon).Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
                    {
                        int nSize = CodeAdapter.TypeSize(tc);
                        int nAlign = Math.Min(nSize, 4);
                        int nOffset = (_nDataSize + nAlign - 1) / nAlign * nAlign;
                        _nDataSize = nOffset + nSize;
                        _programVariables[stPOU + "." + stName] = new Variable(stName, new CompiledType(tc), new DataLocation(DATA_AREA, nOffset, false));
                        _dataSum.CRC32Update(stPOU + "." + stName + ":" + tc + "@" + nOffset);
                    }
                }
            }
        }

        static bool TryParseType(string stType, out TypeClass tc)
        {
            return Enum.TryParse(stType, true, out tc) && Regex.IsMatch(stType, "^[A-Za-z]+$")
                && (CodeAdapter.IsIntegerClass(tc) || tc == TypeClass.Bool || tc == TypeClass.Real || tc == TypeClass.LReal);
        }

        /// <summary>The variable of a program by its path (PLC_PRG.nCount); null when none is declared.</summary>
        public Variable FindProgramVariable(string stPath)
        {
            Variable variable;
            return _programVariables.TryGetValue(stPath.Trim(), out variable) ? variable : null;
        }

        public Guid ApplicationGuid { get; private set; }

        public Scope Scope { get; private set; }

        public IScope CreateGlobalIScope()
        {
            return Scope;
        }

        public IScope CreateIScope(int id)
        {
            return Scope;
        }

        public ISignature[] AllSignatures
        {
            get { return _signatures.ToArray(); }
        }

        public ICodegenerator Codegenerator
        {
            get { return null; }
        }

        public ISignature GetSignatureById(int baseSignatureId)
        {
            return _signatures.FirstOrDefault(s => s.Id == baseSignatureId);
        }

        public IBreakpoint GetBreakpointByCodePosition(ushort area, uint uiOffsetBP, ref ICompiledPOU compiledPOU)
        {
            return null;
        }

        public IBreakpoint FindBreakpointByCodePosition(ushort area, uint offset, bool arg2, ref ICompiledPOU compiledPOU)
        {
            return null;
        }

        public ICompiledPOU GetCompiledPOUById(object id)
        {
            ICompiledPOU compiledPOU;
            return _compiledPOUs.TryGetValue(Convert.ToInt32(id), out compiledPOU) ? compiledPOU : null;
        }

        public ICompiledPOU GetTaskSuccessor(ICompiledPOU currentPOU, ISignature sign)
        {
            return null;
        }

        public ICompiledPOU GetPOUByCodePosition(object area, uint offset)
        {
            return null;
        }

        public ISignature GetSignature(string objectGuid)
        {
            return null;
        }

        public ISignature GetSignature(Guid objectGuid)
        {
            return _signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);
        }

        public ISignature[] GetSubSignatures(object objectGuid)
        {
            return new ISignature[0];
        }

        /// <summary>
        /// The instance paths of the signature: a program's name, or the paths (PLC_PRG.fb1.fb2)
        /// of the instances of a function block in the programs and global variable lists; each
        /// with the variable that ends it and the signature that declares that variable.
        /// </summary>
        public string[] InstancePaths(object sign, out IVariable[] varStackPath, out ISignature[] declaringSignaturesPath)
        {
            var paths = new List<string>();
            var variables = new List<IVariable>();
            var declaring = new List<ISignature>();
            ISignature signature = sign as ISignature;
            if (signature != null && signature.POUType == Operator.Program)
            {
                paths.Add(signature.Name);
                variables.Add(null);
                declaring.Add(null);
            }
            else if (signature != null)
            {
                foreach (ISignature root in _signatures.Where(s => s.POUType == Operator.Program || s.POUType == Operator.GVL))
                    FindInstances(root, root.Name, signature, paths, variables, declaring, 0);
            }
            varStackPath = variables.ToArray();
            declaringSignaturesPath = declaring.ToArray();
            return paths.ToArray();
        }

        /// <summary>Adds the paths below the container's instance that are instances of the signature, down to 8 levels.</summary>
        static void FindInstances(ISignature container, string stPath, ISignature signature, List<string> paths, List<IVariable> variables, List<ISignature> declaring, int nDepth)
        {
            if (nDepth > 8)
                return;
            foreach (IVariable variable in container.All)
            {
                UserdefType type = variable.Type as UserdefType;
                ISignature instance = type == null ? null : type.Signature;
                if (instance == null)
                    continue;
                string stInstancePath = stPath + "." + variable.Name;
                if (instance.ObjectGuid == signature.ObjectGuid)
                {
                    paths.Add(stInstancePath);
                    variables.Add(variable);
                    declaring.Add(container);
                }
                FindInstances(instance, stInstancePath, signature, paths, variables, declaring, nDepth + 1);
            }
        }

        public string[] InstancePaths(ISignature curSignature, ref IVariable[] foundVar, ref ISignature[] foundSignature)
        {
            return InstancePaths((object)curSignature, out foundVar, out foundSignature);
        }

        public IDataLocation LocateAddress(ref bool isExternBit, object directAddress)
        {
            return null;
        }

        public string[] SubElements(string stSignatureName, string stElem, out bool bRetain)
        {
            bRetain = false;
            return new string[0];
        }

        /// <summary>
        /// Whether no object changed since the compile (FindChangedObjects); bLastCompileSuccessful is
        /// true: only a compile without errors makes a context.
        /// </summary>
        public bool IsUpToDate(out bool bLastCompileSuccessful)
        {
            bLastCompileSuccessful = true;
            return FindChangedObjects().Count == 0;
        }

        /// <summary>
        /// The names of the objects changed since the compile: those it read a signature from that
        /// were stored again or deleted, and the POUs and global variable lists added below since.
        /// </summary>
        public IList<string> FindChangedObjects()
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            List<string> changed = _inputs.Where(i => !objectMgr.ExistsObject(_nProjectHandle, i.Key)
                || ((IMetaObject3)objectMgr.GetObjectToRead(_nProjectHandle, i.Key)).TimeStamp != i.Value.Value).Select(i => i.Value.Key).ToList();
            if (ApplicationGuid == Guid.Empty || objectMgr.ExistsObject(_nProjectHandle, ApplicationGuid))
                changed.AddRange(Below(_nProjectHandle, TopObjects(_nProjectHandle, ApplicationGuid)).Where(mos => !_visited.Contains(mos.ObjectGuid)
                    && (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType) || typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(mos.ObjectType))).Select(mos => mos.Name));
            return changed;
        }

        /// <summary>The tasks below the application when it was compiled.</summary>
        public ITaskInfo[] AllTasks
        {
            get { return _tasks.ToArray(); }
        }

        /// <summary>The CRC-32 of the compiled POUs' names and code.</summary>
        public uint CheckSumCode
        {
            get { return _codeSum.CurrentSum; }
        }

        /// <summary>The CRC-32 of the programs' variables: path, type and offset.</summary>
        public uint CheckSumData
        {
            get { return _dataSum.CurrentSum; }
        }

        public int PointerSize
        {
            get { return CodeAdapter.TypeSize(TypeClass.Pointer); }
        }

        public IScope CreateIScope(object id)
        {
            return Scope;
        }

        public ISignature GetSignatureById(object signatureId)
        {
            return GetSignatureById(Convert.ToInt32(signatureId));
        }

        public IEnumerable<ISignature> GetAllSignaturesFlatEx()
        {
            return _signatures.ToArray();
        }

        public IList<ICompiledPOU4> GetAllCompiledPOUsEx()
        {
            return _compiledPOUs.Values.OfType<ICompiledPOU4>().ToList();
        }

        public IDataManager GetDataManager()
        {
            return new DataManager(Scope.GlobalArea);
        }

        /// <summary>The bytes placed in the code or the data area.</summary>
        public IMemoryManager GetMemoryManager(ushort area)
        {
            int nSize = area == CODE_AREA ? _nCodeSize : area == DATA_AREA ? _nDataSize : 0;
            return new MemoryArea { Size = nSize, SizeAllocated = nSize };
        }

        /// <summary>The instance paths as the three-argument overload gives them (no network variables, exec-as instances or sync paths here).</summary>
        public string[] InstancePaths(ISignature sig, out IVariable[] ssVars, out ISignature[] ssPous, bool useForNetVarInfo, bool syncPathAllowed, bool includeExecAs)
        {
            return InstancePaths((object)sig, out ssVars, out ssPous);
        }

        /// <summary>A library's namespace is its title, the part of its display name before the first comma.</summary>
        public string GetLibraryNamespace(object libraryPath)
        {
            return Convert.ToString(libraryPath).Split(',')[0].Trim();
        }

        /// <summary>None: the stand-in builds no boot application whose content it could tell.</summary>
        public IApplicationContent GetApplicationContent()
        {
            return null;
        }

        /// <summary>None: the stand-in compiles no direct variables (AT %I...).</summary>
        public IDirectVariable FindDirectVariable(IAbsoluteAddressInfo address)
        {
            return null;
        }

        /// <summary>The statements of the compiled POU, each at its code offset.</summary>
        public string GetDisassembly(ICompiledPOU cpou)
        {
            IStatement[] statements = cpou.ParseTree is SequenceStatement ? ((SequenceStatement)cpou.ParseTree).Statements : new IStatement[0];
            return string.Join(Environment.NewLine, statements.Select((s, i) => string.Format("{0:X4}  {1}", i * STATEMENT_SIZE, s.ToString().Trim())));
        }

        public void AddWatchVariable(string stName, object type, IDataLocation location)
        {
            _watchVariables[stName] = new Variable(stName, type as ICompiledType, location);
        }

        public IVariable GetWatchVariable(string stName)
        {
            IVariable variable;
            return _watchVariables.TryGetValue(stName, out variable) ? variable : null;
        }

        /// <summary>A watch variable placed after the data of the programs.</summary>
        public IVariable AddWatchVariable(string stName, object type)
        {
            int nOffset = _nDataSize;
            _nDataSize += type is IType ? CodeAdapter.TypeSize(((IType)type).Class) : 4;
            AddWatchVariable(stName, type, new DataLocation(DATA_AREA, nOffset, false));
            return _watchVariables[stName];
        }

        public void RemoveWatchVariables()
        {
            _watchVariables.Clear();
        }

        class TaskInfo : ITaskInfo
        {
            public string TaskName { get; set; }

            public Guid TaskGuid { get; set; }
        }

        class MemoryArea : IMemoryManager
        {
            public int SizeAllocated { get; set; }

            public int Size { get; set; }
        }

        readonly List<string> _lateLanguageModels = new List<string>();

        /// <summary>The language models that were added late to the compile.</summary>
        public IList<string> LateLanguageModels
        {
            get { return _lateLanguageModels; }
        }

        public void AddLanguageModel(string lmObject)
        {
            _lateLanguageModels.Add(lmObject);
        }
    }
}
