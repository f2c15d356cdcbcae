// Stand-in for the platform's compiler: the precompile context of an open project: of a library
// (all its objects; its signatures carry its display name), of an application (the objects below
// it) or of the project's pool (the objects below no application). Its signatures are read from the
// declarations of the POUs, interfaces, their methods and the global variable lists: the header
// (FUNCTION_BLOCK, PROGRAM, FUNCTION, INTERFACE, METHOD with EXTENDS and IMPLEMENTS), the
// {attribute 'name' := 'value'} pragmas before the header and before each variable, and the VAR
// blocks with their qualifiers (a persistent list declares instance paths, dotted names); a variable of elementary, string or array type or of a named type
// (an instance of a function block) is read, others are left out. A method is a sub-signature of
// the POU it stands below. A signature keeps its id as long as its object exists, so ids found once
// find it again. The names of a text that no declaration of its scope knows are its unknown
// identifiers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class PreCompileContext : IPreCompileContext12
    {
        static readonly Regex s_comment = new Regex(@"\(\*.*?\*\)|//[^\n]*", RegexOptions.Singleline);
        static readonly Regex s_attribute = new Regex(@"\{\s*attribute\s+'([^']*)'(?:\s*:=\s*'([^']*)')?\s*\}", RegexOptions.IgnoreCase);
        static readonly Regex s_pragma = new Regex(@"\{[^}]*\}");
        static readonly Regex s_header = new Regex(@"^((?:\s*\{[^}]*\})*)\s*(FUNCTION_BLOCK|PROGRAM|FUNCTION|INTERFACE|METHOD)\s+(?:(?:PUBLIC|PRIVATE|PROTECTED|INTERNAL|ABSTRACT|FINAL)\s+)*(\w+)(?:\s*:\s*([\w.]+))?(?:\s+EXTENDS\s+([\w.]+(?:\s*,\s*[\w.]+)*))?(?:\s+IMPLEMENTS\s+([\w.]+(?:\s*,\s*[\w.]+)*))?", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex s_struct = new Regex(@"^((?:\s*\{[^}]*\})*)\s*TYPE\s+(\w+)\s*:\s*STRUCT\b(.*?)\bEND_STRUCT\b", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex s_varBlock = new Regex(@"\b(VAR_INPUT|VAR_OUTPUT|VAR_IN_OUT|VAR_GLOBAL|VAR_TEMP|VAR_STAT|VAR_EXTERNAL|VAR_\w+|VAR)\b((?:\s+(?:CONSTANT|RETAIN|PERSISTENT)\b)*)(.*?)\bEND_VAR\b", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex s_declaration = new Regex(@"^\s*([\w\s,.]+?)(?:\s+AT\s+%\S+)?\s*:(?!=)\s*(.+?)\s*(?::=.*)?$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Dictionary<Guid, int> s_ids = new Dictionary<Guid, int>();

        /// <summary>The words of structured text and the standard operators that are no names to declare.</summary>
        static readonly HashSet<string> s_reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "IF", "THEN", "ELSIF", "ELSE", "END_IF", "CASE", "OF", "END_CASE", "FOR", "TO", "BY", "DO", "END_FOR", "WHILE", "END_WHILE",
            "REPEAT", "UNTIL", "END_REPEAT", "EXIT", "CONTINUE", "RETURN", "JMP", "TRUE", "FALSE", "AND", "AND_THEN", "OR", "OR_ELSE",
            "XOR", "NOT", "MOD", "THIS", "SUPER", "ABS", "SQRT", "LN", "LOG", "EXP", "EXPT", "SIN", "COS", "TAN", "ASIN", "ACOS", "ATAN",
            "ADD", "SUB", "MUL", "DIV", "MOVE", "SHL", "SHR", "ROL", "ROR", "SEL", "MAX", "MIN", "LIMIT", "MUX", "GT", "GE", "EQ", "LE",
            "LT", "NE", "LEN", "LEFT", "RIGHT", "MID", "CONCAT", "INSERT", "DELETE", "REPLACE", "FIND", "TRUNC", "SIZEOF", "ADR", "BITADR",
            "STRING", "WSTRING", "ARRAY", "POINTER", "REFERENCE",
        };

        readonly List<Signature> _signatures = new List<Signature>();

        /// <summary>
        /// The context of the project's application, or with Guid.Empty of its pool (the objects
        /// below no application); a library's context holds all its objects.
        /// </summary>
        public PreCompileContext(IProject project, Guid applicationGuid)
        {
            ProjectHandle = project.Handle;
            ApplicationGuid = project.Library ? Guid.Empty : applicationGuid;
            LibraryPath = project.Library ? project.Id : string.Empty;
            // The namespace of a library is its title, the display name up to the comma.
            Namespace = LibraryPath.Contains(",") ? LibraryPath.Substring(0, LibraryPath.IndexOf(',')).Trim() : string.Empty;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            var parents = new Dictionary<Signature, Guid>();
            foreach (Guid objectGuid in objectMgr.GetAllObjects(project.Handle))
            {
                if (!project.Library && ApplicationOf(project.Handle, objectGuid) != applicationGuid)
                    continue;
                IMetaObject mo = objectMgr.GetObjectToRead(project.Handle, objectGuid);
                Signature signature = Parse(mo);
                if (signature == null)
                    continue;
                _signatures.Add(signature);
                parents[signature] = mo.ParentObjectGuid;
            }
            // A signature below another one (a method below its POU) is its sub-signature.
            foreach (var pair in parents)
            {
                Signature parent = _signatures.FirstOrDefault(s => s.ObjectGuid == pair.Value);
                if (parent != null)
                    parent.AddSubSignature(pair.Key);
            }
        }

        /// <summary>The application that the object stands below; Guid.Empty for one below none.</summary>
        public static Guid ApplicationOf(int nProjectHandle, Guid objectGuid)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            for (Guid guid = objectGuid; guid != Guid.Empty; )
            {
                IMetaObjectStub mos = objectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (guid != objectGuid && typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return guid;
                guid = mos.ParentObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>The declaration text of a POU, an interface, a method or a global variable list; null for another object.</summary>
        static string DeclarationOf(IObject obj)
        {
            IVarDeclObject declaration = obj is IPOUObject ? ((IPOUObject)obj).Interface
                : obj is IPOUMethodObject ? ((IPOUMethodObject)obj).Interface
                : obj is IInterfaceMethodObject ? ((IInterfaceMethodObject)obj).Interface
                : obj is PELTELOR.ElreVia.InterfaceObject.InterfaceObject ? ((PELTELOR.ElreVia.InterfaceObject.InterfaceObject)obj).Interface
                : obj is IGVLObject ? ((IGVLObject)obj).Interface : null;
            ITextVarDeclObject text = declaration as ITextVarDeclObject;
            return text == null ? null : text.TextDocument.Text;
        }

        /// <summary>The signature of the object's declaration as it stands now; null for an object without one.</summary>
        Signature Parse(IMetaObject mo)
        {
            string stDeclaration = DeclarationOf(mo.Object);
            return stDeclaration == null ? null : Parse(mo.ObjectGuid, stDeclaration, LibraryPath, Resolve, mo.Object is IGVLObject ? mo.Name : null);
        }

        public int ProjectHandle { get; private set; }

        internal static int IdOf(Guid objectGuid)
        {
            lock (s_ids)
            {
                int nId;
                if (!s_ids.TryGetValue(objectGuid, out nId))
                    s_ids[objectGuid] = nId = s_ids.Count + 1;
                return nId;
            }
        }

        static Operator KindOf(string stKeyword)
        {
            switch (stKeyword.ToUpperInvariant())
            {
                case "FUNCTION_BLOCK": return Operator.FB;
                case "PROGRAM": return Operator.Program;
                case "FUNCTION": return Operator.Function;
                case "INTERFACE": return Operator.Interface;
                default: return Operator.Method;
            }
        }

        static void SetAttributes(string stPragmas, Action<string, string> set)
        {
            foreach (Match m in s_attribute.Matches(stPragmas))
                set(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : string.Empty);
        }

        static string[] Names(Group group)
        {
            return group.Success ? group.Value.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToArray() : new string[0];
        }

        /// <summary>The flag of a VAR block by its keyword.</summary>
        static VarFlag BlockFlag(string stKeyword)
        {
            switch (stKeyword.ToUpperInvariant())
            {
                case "VAR_INPUT": return VarFlag.Input;
                case "VAR_OUTPUT": return VarFlag.Output;
                case "VAR_IN_OUT": return VarFlag.InOut;
                case "VAR_GLOBAL": return VarFlag.Global;
                case "VAR_TEMP": return VarFlag.Temp;
                case "VAR_STAT": return VarFlag.Static;
                case "VAR_EXTERNAL": return VarFlag.External;
                default: return VarFlag.Local;
            }
        }

        /// <summary>The type of a declaration: elementary, string, array, pointer or named; null for one the stand-in does not read.</summary>
        static ICompiledType TypeOf(string stType, Func<string, ISignature> resolve)
        {
            Match pointer = Regex.Match(stType, @"^POINTER\s+TO\s+(.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (pointer.Success)
            {
                ICompiledType baseType = TypeOf(pointer.Groups[1].Value.Trim(), resolve);
                return baseType == null ? null : new PointerType(baseType);
            }
            ICompiledType type = Parser.ParseType(stType);
            if (type != null)
                return type.Class == TypeClass.Bit ? null : type;
            return Regex.IsMatch(stType, @"^\w+(\.\w+)*$") ? new UserdefType(stType, resolve) : null;
        }

        /// <summary>
        /// The signature of a declaration; a declaration without a header the stand-in reads is a
        /// global variable list of the name given, or, without a name, none (null).
        /// </summary>
        internal static Signature Parse(Guid objectGuid, string stDeclaration, string stLibraryPath, Func<string, ISignature> resolve, string stGlobalListName)
        {
            string stText = s_comment.Replace(stDeclaration ?? string.Empty, " ");
            Match header = s_header.Match(stText);
            Match structure = s_struct.Match(stText);
            Signature signature;
            if (structure.Success)
            {
                // A data type declared as a structure: its members are read as the variables of one VAR block.
                signature = new Signature(IdOf(objectGuid), structure.Groups[2].Value, Operator.Struct) { ObjectGuid = objectGuid, LibraryPath = stLibraryPath, Resolve = resolve };
                SetAttributes(structure.Groups[1].Value, signature.SetAttribute);
                stText = "VAR" + structure.Groups[3].Value + "END_VAR";
            }
            else if (header.Success)
            {
                Operator kind = KindOf(header.Groups[2].Value);
                signature = new Signature(IdOf(objectGuid), header.Groups[3].Value, kind) { ObjectGuid = objectGuid, LibraryPath = stLibraryPath, Resolve = resolve };
                SetAttributes(header.Groups[1].Value, signature.SetAttribute);
                if (header.Groups[4].Success)
                    signature.ReturnType = TypeOf(header.Groups[4].Value, resolve);
                // An interface extends interfaces; a function block extends one base and implements interfaces.
                string[] extends = Names(header.Groups[5]);
                if (kind == Operator.Interface)
                    signature.InterfaceNames = extends;
                else
                {
                    signature.BaseName = extends.FirstOrDefault();
                    signature.InterfaceNames = Names(header.Groups[6]);
                }
            }
            else if (stGlobalListName != null)
                signature = new Signature(IdOf(objectGuid), stGlobalListName, Operator.GVL) { ObjectGuid = objectGuid, LibraryPath = stLibraryPath, Resolve = resolve };
            else
                return null;
            foreach (Match block in s_varBlock.Matches(stText.Substring(header.Success ? header.Length : 0)))
            {
                VarFlag blockFlag = BlockFlag(block.Groups[1].Value);
                string[] qualifiers = block.Groups[2].Value.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string stPiece in block.Groups[3].Value.Split(';'))
                {
                    Match m = s_declaration.Match(s_pragma.Replace(stPiece, " "));
                    ICompiledType type = m.Success ? TypeOf(m.Groups[2].Value.Trim(), resolve) : null;
                    if (type == null)
                        continue;
                    foreach (string stName in m.Groups[1].Value.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
                    {
                        Variable variable = new Variable(stName, type, null);
                        variable.SetFlag(blockFlag);
                        foreach (string stQualifier in qualifiers)
                            variable.SetFlag((VarFlag)Enum.Parse(typeof(VarFlag), stQualifier, true));
                        SetAttributes(stPiece, ((IVariable2)variable).AddAttribute);
                        signature.AddVariable(blockFlag == VarFlag.Input ? Operator.VarInput : blockFlag == VarFlag.Output ? Operator.VarOutput
                            : blockFlag == VarFlag.InOut ? Operator.VarInOut : Operator.Var, variable);
                    }
                }
            }
            return signature;
        }

        /// <summary>A signature by its name, qualified with a library's namespace or not: this context's first, then any other's.</summary>
        internal ISignature Resolve(string stName)
        {
            ISignature[] found = FindSignature(stName);
            if (found.Length > 0)
                return found[0];
            foreach (IPreCompileContext context in SystemInstances.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                found = context.FindSignature(stName);
                if (found.Length > 0)
                    return found[0];
            }
            return null;
        }

        public string LibraryPath { get; private set; }

        public string Namespace { get; private set; }

        /// <summary>The top-level signatures: POUs and global variable lists (their methods are sub-signatures).</summary>
        public ISignature[] AllSignatures
        {
            get { return _signatures.Where(s => s.ParentObjectGuid == Guid.Empty).ToArray(); }
        }

        public ISignature[] AllValidSignatures
        {
            get { return AllSignatures; }
        }

        public IEnumerable<ISignature> GetAllSignaturesFlat()
        {
            return _signatures.ToArray();
        }

        public ISignature[] GVLSignatures
        {
            get { return _signatures.Where(s => s.POUType == Operator.GVL).ToArray(); }
        }

        /// <summary>The top-level signatures of that name; a name qualified with this library's namespace counts too.</summary>
        public ISignature[] FindSignature(string stTypeName)
        {
            if (stTypeName == null)
                return new ISignature[0];
            string stPrefix = Namespace + ".";
            if (Namespace.Length > 0 && stTypeName.StartsWith(stPrefix, StringComparison.OrdinalIgnoreCase))
                stTypeName = stTypeName.Substring(stPrefix.Length);
            return AllSignatures.Where(s => string.Equals(s.Name, stTypeName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public ISignature GetSignature(object objectGuid)
        {
            return objectGuid is Guid ? _signatures.FirstOrDefault(s => s.ObjectGuid == (Guid)objectGuid) : null;
        }

        object IPreCompileContext9.GetSignature(Guid objectGuid)
        {
            return GetSignature(objectGuid);
        }

        /// <summary>The signature with that precompile id; null when this context holds none.</summary>
        public ISignature GetSignatureById(int nId)
        {
            return _signatures.FirstOrDefault(s => s.Id == nId);
        }

        public bool IsEmpty()
        {
            return _signatures.Count == 0;
        }

        public Guid ApplicationGuid { get; private set; }

        /// <summary>The methods below the object's signature.</summary>
        public ISignature[] GetSubSignatures(Guid objectGuid)
        {
            ISignature signature = GetSignature(objectGuid);
            return signature == null ? new ISignature[0] : signature.SubSignatures;
        }

        public ISignature[] GetSubSignatures(object objectGuid)
        {
            return objectGuid is Guid ? GetSubSignatures((Guid)objectGuid) : new ISignature[0];
        }

        /// <summary>The namespace that names the other context's signatures: a library's title, empty for a project's own.</summary>
        public string GetNamespaceOfLibrary(IPreCompileContext precomInterface, object arg1)
        {
            return precomInterface == null ? string.Empty : precomInterface.Namespace;
        }

        /// <summary>The scope of the object's signature (the global scope of the context for Guid.Empty).</summary>
        public IPrecompileScope CreatePrecompileScope(Guid objectGuid)
        {
            return new PrecompileScope(this, objectGuid == Guid.Empty ? null : GetSignature(objectGuid));
        }

        /// <summary>What the name means in the scope of the object: a variable, a component of an instance, a signature.</summary>
        public IIdentifierInfo[] GetIdentifierInfo(Guid objectGuid, string stVariable)
        {
            return ((IPrecompileScope5)CreatePrecompileScope(objectGuid)).GetIdentifierInfo(stVariable);
        }

        public IIdentifierInfo[] GetIdentifierInfo(object objectGuid, string searchStr)
        {
            return objectGuid is Guid ? GetIdentifierInfo((Guid)objectGuid, searchStr) : new IIdentifierInfo[0];
        }

        public IEnumerable<IIdentifierInfo> GetIdentifierInfoFast(object objectGuid, string symbol)
        {
            return GetIdentifierInfo(objectGuid, symbol);
        }

        /// <summary>
        /// The names of the text that the POU (or its method or action) does not declare, nor its
        /// bases, the global variable lists, or any context as a signature; each once, in the
        /// order of the text. The POU's declaration is read as it stands now.
        /// </summary>
        public IDeclarationInfo[] ParseForUnknownIdentifiers(string stContent, string stPOU, string stAction)
        {
            ISignature pou = FindSignature(stPOU).FirstOrDefault();
            if (pou == null)
                return new IDeclarationInfo[0];
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, pou.ObjectGuid);
            Signature current = Parse(mo) ?? (Signature)pou;
            var scopes = new List<ISignature> { current };
            if (!string.IsNullOrEmpty(stAction))
            {
                ISignature action = pou.GetSubSignature(stAction);
                if (action != null)
                    scopes.Insert(0, Parse(SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, action.ObjectGuid)) ?? action);
            }
            var unknown = new List<IDeclarationInfo>();
            var scanner = new Scanner(stContent, false, false);
            IToken token, previous = null;
            int nParentheses = 0;
            while (scanner.GetNext(out token) != TokenType.Null)
            {
                Operator op = token.Type == TokenType.Operator ? scanner.GetOperator(token) : Operator.None;
                nParentheses += op == Operator.OpenParen ? 1 : op == Operator.CloseParen && nParentheses > 0 ? -1 : 0;
                bool bComponent = previous != null && previous.Type == TokenType.Operator && scanner.GetOperator(previous) == Operator.Dot;
                previous = token;
                if (token.Type != TokenType.Identifier || bComponent || (nParentheses > 0 && IsParameterName(stContent, token)))
                    continue;
                string stName = scanner.GetTokenText(token);
                if (s_reserved.Contains(stName) || Parser.ParseType(stName) != null || stName.IndexOf("_TO_", StringComparison.OrdinalIgnoreCase) > 0
                    || unknown.Any(d => string.Equals(d.Name, stName, StringComparison.OrdinalIgnoreCase)))
                    continue;
                var pcs = new PrecompileScope(this, current);
                IVariable variable;
                ISignature declaring;
                IPrecompileScope found;
                if (scopes.Any(s => s[stName] != null) || pcs.FindDeclaration(stName, out variable, out declaring, out found) || Resolve(stName) != null)
                    continue;
                unknown.Add(new DeclarationInfo(stName, scopes[0].ObjectGuid));
            }
            return unknown.ToArray();
        }

        /// <summary>A name followed by := or => inside the parentheses of a call: a parameter of the called POU.</summary>
        static bool IsParameterName(string stContent, IToken token)
        {
            string stRest = stContent.Substring(token.SourceOffset + token.Length).TrimStart();
            return stRest.StartsWith(":=") || stRest.StartsWith("=>");
        }

        /// <summary>A name of a text that nothing declares, found in the object that would declare it.</summary>
        class DeclarationInfo : IDeclarationInfo2
        {
            public DeclarationInfo(string stName, Guid objectGuid)
            {
                Name = stName;
                ObjectGuid = objectGuid;
            }

            public string Name { get; private set; }

            public Guid ObjectGuid { get; private set; }

            /// <summary>The stand-in does not infer the type from the text.</summary>
            public IDerivedType DerivedType
            {
                get { return null; }
            }

            public object VarFlag
            {
                get { return LanguageModel.VarFlag.Local; }
            }

            public string Namespace
            {
                get { return string.Empty; }
            }
        }

        // What the stand-in does not precompile: libraries of libraries, subelements of access
        // paths, expressions, compiled code, variable sizes.

        public IPreCompileContext[] LibraryContexts
        {
            get { return new IPreCompileContext[0]; }
        }

        public object LibraryTable
        {
            get { return null; }
        }

        public bool QualifiedAccessOnly
        {
            get { return false; }
        }

        public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags fsf, out bool bCompleted)
        {
            bCompleted = true;
            return new IIdentifierInfo[0];
        }

        public IEnumerable<IIdentifierInfo> FindSubelements(Guid empty, object arg1, FindSubelementsFlags keepImplicits, ref bool bRetain)
        {
            return new IIdentifierInfo[0];
        }

        public void CalculateVariableSizes(List<ISignature> linearSigns, List<IVariable> linearVars, ref List<int> lstSizes)
        {
        }

        public IExpressionInfo GetExpressionInfo(Guid gdIntelliAppGuid, string stVariableName)
        {
            return null;
        }

        public ICompiledPOU GetCompiledPOU(Guid objectGuid)
        {
            return null;
        }
    }
}
