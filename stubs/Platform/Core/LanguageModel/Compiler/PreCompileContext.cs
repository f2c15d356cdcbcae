// Stand-in for the platform's compiler: the precompile context of an open project (a library, whose
// signatures carry its display name, or the project's own POUs). Its signatures are read from the
// declarations of the project's POUs: the header (FUNCTION_BLOCK, PROGRAM, FUNCTION, INTERFACE,
// METHOD with EXTENDS and IMPLEMENTS), the {attribute 'name' := 'value'} pragmas before the header
// and before each variable, and the VAR blocks; a variable of a type that is not elementary is left
// out. A signature keeps its id as long as its object exists, so ids found once find it again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class PreCompileContext : IPreCompileContext
    {
        static readonly Regex s_comment = new Regex(@"\(\*.*?\*\)|//[^\n]*", RegexOptions.Singleline);
        static readonly Regex s_attribute = new Regex(@"\{\s*attribute\s+'([^']*)'(?:\s*:=\s*'([^']*)')?\s*\}", RegexOptions.IgnoreCase);
        static readonly Regex s_header = new Regex(@"^((?:\s*\{[^}]*\})*)\s*(FUNCTION_BLOCK|PROGRAM|FUNCTION|INTERFACE|METHOD)\s+(?:(?:PUBLIC|PRIVATE|PROTECTED|INTERNAL|ABSTRACT|FINAL)\s+)*(\w+)(?:\s*:\s*\w+)?(?:\s+EXTENDS\s+([\w.]+(?:\s*,\s*[\w.]+)*))?(?:\s+IMPLEMENTS\s+([\w.]+(?:\s*,\s*[\w.]+)*))?", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex s_varBlock = new Regex(@"\b(VAR_INPUT|VAR_OUTPUT|VAR_IN_OUT|VAR_\w+|VAR)\b(.*?)\bEND_VAR\b", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex s_declaration = new Regex(@"^\s*(?:(?:CONSTANT|RETAIN|PERSISTENT)\s+)*([\w\s,]+?)\s*:\s*(\w+)\s*(?:\(\s*\d+\s*\)|\[\s*\d+\s*\])?\s*(?::=.*)?$", RegexOptions.Singleline);
        static readonly Dictionary<Guid, int> s_ids = new Dictionary<Guid, int>();

        readonly List<Signature> _signatures = new List<Signature>();

        /// <summary>The context of the project: its library's display name (its id) when it is a library.</summary>
        public PreCompileContext(IProject project)
        {
            LibraryPath = project.Library ? project.Id : string.Empty;
            // The namespace of a library is its title, the display name up to the comma.
            Namespace = LibraryPath.Contains(",") ? LibraryPath.Substring(0, LibraryPath.IndexOf(',')).Trim() : string.Empty;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            foreach (Guid objectGuid in objectMgr.GetAllObjects(project.Handle))
            {
                IMetaObject mo = objectMgr.GetObjectToRead(project.Handle, objectGuid);
                IPOUObject pou = mo.Object as IPOUObject;
                ITextVarDeclObject declaration = pou == null ? null : pou.Interface as ITextVarDeclObject;
                Signature signature = declaration == null ? null : Parse(objectGuid, declaration.TextDocument.Text);
                if (signature != null)
                    _signatures.Add(signature);
            }
        }

        static int IdOf(Guid objectGuid)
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

        Signature Parse(Guid objectGuid, string stDeclaration)
        {
            return Parse(objectGuid, stDeclaration, LibraryPath, Resolve, null);
        }

        /// <summary>
        /// The signature of a declaration; a declaration without a header the stand-in reads is a
        /// global variable list of the name given, or, without a name, none (null).
        /// </summary>
        internal static Signature Parse(Guid objectGuid, string stDeclaration, string stLibraryPath, Func<string, ISignature> resolve, string stGlobalListName)
        {
            string stText = s_comment.Replace(stDeclaration ?? string.Empty, " ");
            Match header = s_header.Match(stText);
            Signature signature;
            if (header.Success)
            {
                Operator kind = KindOf(header.Groups[2].Value);
                signature = new Signature(IdOf(objectGuid), header.Groups[3].Value, kind) { ObjectGuid = objectGuid, LibraryPath = stLibraryPath, Resolve = resolve };
                SetAttributes(header.Groups[1].Value, signature.SetAttribute);
                // An interface extends interfaces; a function block extends one base and implements interfaces.
                string[] extends = Names(header.Groups[4]);
                if (kind == Operator.Interface)
                    signature.InterfaceNames = extends;
                else
                {
                    signature.BaseName = extends.FirstOrDefault();
                    signature.InterfaceNames = Names(header.Groups[5]);
                }
            }
            else if (stGlobalListName != null)
                signature = new Signature(IdOf(objectGuid), stGlobalListName, Operator.GVL) { ObjectGuid = objectGuid, LibraryPath = stLibraryPath, Resolve = resolve };
            else
                return null;
            foreach (Match block in s_varBlock.Matches(stText.Substring(header.Success ? header.Length : 0)))
            {
                Operator blockKind;
                switch (block.Groups[1].Value.ToUpperInvariant())
                {
                    case "VAR_INPUT": blockKind = Operator.VarInput; break;
                    case "VAR_OUTPUT": blockKind = Operator.VarOutput; break;
                    case "VAR_IN_OUT": blockKind = Operator.VarInOut; break;
                    default: blockKind = Operator.Var; break;
                }
                foreach (string stPiece in block.Groups[2].Value.Split(';'))
                {
                    Match m = s_declaration.Match(s_attribute.Replace(stPiece, " "));
                    TypeClass tc;
                    if (!m.Success || !Enum.TryParse(m.Groups[2].Value, false, out tc) || tc > TypeClass.TimeOfDay || tc == TypeClass.Bit)
                        continue;
                    foreach (string stName in m.Groups[1].Value.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
                    {
                        IVariable2 variable = new Variable(stName, new CompiledType(tc), null);
                        SetAttributes(stPiece, variable.AddAttribute);
                        signature.AddVariable(blockKind, variable);
                    }
                }
            }
            return signature;
        }

        /// <summary>A signature by its name, qualified with a library's namespace or not: this context's first, then any other's.</summary>
        ISignature Resolve(string stName)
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

        public ISignature[] AllSignatures
        {
            get { return _signatures.ToArray(); }
        }

        public ISignature[] AllValidSignatures
        {
            get { return AllSignatures; }
        }

        public ISignature[] GVLSignatures
        {
            get { return _signatures.Where(s => s.POUType == Operator.GVL).ToArray(); }
        }

        /// <summary>The signatures of that name; a name qualified with this library's namespace counts too.</summary>
        public ISignature[] FindSignature(string stTypeName)
        {
            if (stTypeName == null)
                return new ISignature[0];
            string stPrefix = Namespace + ".";
            if (Namespace.Length > 0 && stTypeName.StartsWith(stPrefix, StringComparison.OrdinalIgnoreCase))
                stTypeName = stTypeName.Substring(stPrefix.Length);
            return _signatures.Where(s => string.Equals(s.Name, stTypeName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public ISignature GetSignature(object objectGuid)
        {
            return objectGuid is Guid ? _signatures.FirstOrDefault(s => s.ObjectGuid == (Guid)objectGuid) : null;
        }

        public bool IsEmpty()
        {
            return _signatures.Count == 0;
        }

        // What the stand-in does not precompile: applications, libraries of libraries, sub-signatures,
        // expressions, compiled code.

        public Guid ApplicationGuid
        {
            get { return Guid.Empty; }
        }

        public IPreCompileContext[] LibraryContexts
        {
            get { return new IPreCompileContext[0]; }
        }

        public ISignature[] GetSubSignatures(Guid objectGuid)
        {
            return new ISignature[0];
        }

        public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags fsf, out bool bCompleted)
        {
            bCompleted = true;
            return new IIdentifierInfo[0];
        }

        public IExpressionInfo GetExpressionInfo(Guid gdIntelliAppGuid, string stVariableName)
        {
            return null;
        }

        public IIdentifierInfo[] GetIdentifierInfo(Guid empty, string stVariable)
        {
            return new IIdentifierInfo[0];
        }

        public IDeclarationInfo[] ParseForUnknownIdentifiers(string stContent, string stPOU, string stAction)
        {
            return new IDeclarationInfo[0];
        }

        public ICompiledPOU GetCompiledPOU(Guid objectGuid)
        {
            return null;
        }

        public IPrecompileScope CreatePrecompileScope(Guid empty)
        {
            return null;
        }
    }
}
