// Stand-in for the platform's precompile cross reference service: the accesses of each signature
// and variable, found in the structured text of the open projects' POUs, methods and global variable lists as their
// precompile contexts read them. In a declaration, each variable's name declares it and each type
// or base named there reads that signature; in an implementation, each name and component (a.b.c)
// is resolved in the scope of its POU (a variable, then a signature) and read, or written where an
// assignment (:=) follows it or an output (=>) is assigned to it; a name followed by := or =>
// inside the parentheses of a call is a parameter of the POU called.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IPrecompileCrossReferenceService")]
    public class PrecompileCrossReferenceService : IPrecompileCrossReferenceService
    {
        public IEnumerable<ICrossReferenceNode> GetSignatureCrossReferences(int nSignaturePrecompileId)
        {
            return Accesses().Where(n => n.Variable == null && n.ReferencedSignature.Id == nSignaturePrecompileId).ToArray();
        }

        public IEnumerable<ICrossReferenceNode> GetVariableCrossReferences(int nSignaturePrecompileId, int nVariablePrecompileId)
        {
            return Accesses().Where(n => n.Variable is Variable && n.ReferencedSignature.Id == nSignaturePrecompileId
                && ((Variable)n.Variable).PrecompileId == nVariablePrecompileId).ToArray();
        }

        /// <summary>The accesses in all the open projects' POUs.</summary>
        static IEnumerable<Node> Accesses()
        {
            foreach (PreCompileContext context in SystemInstances.LanguageModelMgr.AllPreCompileContexts(true, true).OfType<PreCompileContext>())
            {
                foreach (ISignature signature in context.GetAllSignaturesFlat())
                {
                    IObject obj = SystemInstances.ObjectMgr.GetObjectToRead(context.ProjectHandle, signature.ObjectGuid).Object;
                    IVarDeclObject declaration = obj is IPOUObject ? ((IPOUObject)obj).Interface : obj is IPOUMethodObject ? ((IPOUMethodObject)obj).Interface
                        : obj is PELTELOR.ElreVia.GVLObject.IGVLObject ? ((PELTELOR.ElreVia.GVLObject.IGVLObject)obj).Interface : null;
                    object implementation = obj is IPOUObject ? ((IPOUObject)obj).Implementation : obj is IPOUMethodObject ? ((IPOUMethodObject)obj).Implementation : null;
                    var scan = new Scan(context, signature);
                    if (declaration is ITextVarDeclObject)
                        scan.Declaration(((ITextVarDeclObject)declaration).TextDocument);
                    if (implementation is ISTImplementationObject)
                        scan.Implementation(((ISTImplementationObject)implementation).TextDocument);
                    foreach (Node node in scan.Nodes)
                        yield return node;
                }
            }
        }

        /// <summary>The accesses in the texts of one POU.</summary>
        class Scan
        {
            readonly PreCompileContext _context;
            readonly ISignature _signature;
            readonly PrecompileScope _scope;
            readonly List<Node> _nodes = new List<Node>();
            ITextDocument _text;
            Scanner _scanner;

            public Scan(PreCompileContext context, ISignature signature)
            {
                _context = context;
                _signature = signature;
                _scope = (PrecompileScope)context.CreatePrecompileScope(signature.ObjectGuid);
            }

            public IEnumerable<Node> Nodes
            {
                get { return _nodes; }
            }

            void Add(IToken token, string stName, ISignature referenced, IVariable variable, AccessFlag access)
            {
                int nLine = _text.FindLineByOffset(token.SourceOffset);
                var position = new SourcePosition(_context.ProjectHandle, _signature.ObjectGuid,
                    PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(_text.GetLineId(nLine), token.SourceOffset - _text.GetLineStartOffset(nLine)), 0, (short)token.Length);
                _nodes.Add(new Node(stName, _signature, referenced, variable, access, position));
            }

            Operator NextOperator(out IToken token)
            {
                return _scanner.GetNext(out token) == TokenType.Operator ? _scanner.GetOperator(token) : Operator.None;
            }

            /// <summary>The variables declared by their names, the signatures named as types or bases read.</summary>
            public void Declaration(ITextDocument text)
            {
                _text = text;
                _scanner = new Scanner(text.Text, false, false);
                IToken token;
                while (_scanner.GetNext(out token) != TokenType.Null)
                {
                    if (token.Type != TokenType.Identifier)
                        continue;
                    string stName = _scanner.GetTokenText(token);
                    IVariable variable = _signature[stName];
                    ISignature named = variable == null ? _scope.FindSignatureGlobal(stName) : null;
                    if (variable != null)
                        Add(token, stName, _signature, variable, AccessFlag.Declaration);
                    else if (named != null && named.ObjectGuid == _signature.ObjectGuid)
                        Add(token, stName, named, null, AccessFlag.Declaration);
                    else if (named != null)
                        Add(token, stName, named, null, AccessFlag.Read);
                }
            }

            /// <summary>The names and components of the text, resolved in the POU's scope (or of the POU called).</summary>
            public void Implementation(ITextDocument text)
            {
                _text = text;
                _scanner = new Scanner(text.Text, false, false);
                var calls = new Stack<ISignature>();
                IToken token;
                TokenType type = _scanner.GetNext(out token);
                bool bOutputTarget = false;
                while (type != TokenType.Null)
                {
                    if (type != TokenType.Identifier)
                    {
                        Operator op = type == TokenType.Operator ? _scanner.GetOperator(token) : Operator.None;
                        if (op == Operator.CloseParen && calls.Count > 0)
                            calls.Pop();
                        // => is scanned as = and >: the name after it is assigned the output.
                        bOutputTarget = op == Operator.Greater && token.SourceOffset > 0 && text.Text[token.SourceOffset - 1] == '=';
                        type = _scanner.GetNext(out token);
                        continue;
                    }
                    // A name followed by := or => in the parentheses of a call is a parameter of the POU called.
                    IToken next;
                    string stRest = text.Text.Substring(token.SourceOffset + token.Length).TrimStart();
                    bool bParameter = calls.Count > 0 && (stRest.StartsWith(":=") || stRest.StartsWith("=>"));
                    ISignature called = bParameter ? calls.Peek() : null;
                    ISignature current = null;
                    IVariable variable = null;
                    string stPath = _scanner.GetTokenText(token);
                    Resolve(token, stPath, called, ref current, ref variable);
                    // The components that follow: a.b.c
                    Operator op2 = NextOperator(out next);
                    while (op2 == Operator.Dot && _scanner.GetNext(out token) == TokenType.Identifier)
                    {
                        string stName = _scanner.GetTokenText(token);
                        stPath += "." + stName;
                        ISignature container = variable != null ? (variable.Type is UserdefType ? ((UserdefType)variable.Type).Signature : null) : current;
                        current = null;
                        variable = null;
                        if (container != null)
                            Member(token, stPath, container, ref current, ref variable);
                        op2 = NextOperator(out next);
                    }
                    if (_nodes.Count > 0 && _nodes[_nodes.Count - 1].Name == stPath)
                    {
                        Node last = _nodes[_nodes.Count - 1];
                        bool bWritten = bOutputTarget || (op2 == Operator.Assign && !bParameter) || (bParameter && stRest.StartsWith(":="));
                        if (bWritten)
                            last.Access = AccessFlag.Write;
                    }
                    bOutputTarget = false;
                    if (op2 == Operator.OpenParen)
                        calls.Push(variable != null && variable.Type is UserdefType ? ((UserdefType)variable.Type).Signature : current);
                    token = next;
                    type = next.Type;
                }
            }

            /// <summary>The first name of a path: a parameter of the POU called, a variable of the scope, or a signature.</summary>
            void Resolve(IToken token, string stName, ISignature called, ref ISignature current, ref IVariable variable)
            {
                if (called != null)
                {
                    Member(token, stName, called, ref current, ref variable);
                    return;
                }
                ISignature declaring;
                IPrecompileScope found;
                if (_scope.FindDeclaration(stName, out variable, out declaring, out found))
                    Add(token, stName, declaring, variable, AccessFlag.Read);
                else if ((current = _scope.FindSignatureLocal(stName) ?? _scope.FindSignatureGlobal(stName)) != null)
                    Add(token, stName, current, null, AccessFlag.Read);
            }

            /// <summary>A variable (or method) of the container or of its bases.</summary>
            void Member(IToken token, string stPath, ISignature container, ref ISignature current, ref IVariable variable)
            {
                string stName = stPath.Substring(stPath.LastIndexOf('.') + 1);
                var seen = new HashSet<ISignature>();
                for (ISignature s = container; s != null && seen.Add(s); s = s.BaseSignature as ISignature)
                {
                    if ((variable = s[stName]) != null)
                    {
                        Add(token, stPath, s, variable, AccessFlag.Read);
                        return;
                    }
                    if ((current = s.GetSubSignature(stName)) != null)
                    {
                        Add(token, stPath, current, null, AccessFlag.Read);
                        return;
                    }
                }
            }
        }

        /// <summary>One access: where (the POU and position) and what (the signature and variable).</summary>
        class Node : ICrossReferenceNode, IPrecompileCrossReferenceNode2
        {
            public Node(string stName, ISignature signature, ISignature referenced, IVariable variable, AccessFlag access, ISourcePosition position)
            {
                Name = stName;
                Signature = signature;
                ReferencedSignature = referenced;
                Variable = variable;
                Access = access;
                Position = position;
            }

            public string Name { get; private set; }

            public ISignature Signature { get; private set; }

            public ISignature ReferencedSignature { get; private set; }

            public IVariable Variable { get; private set; }

            public AccessFlag Access { get; set; }

            ISourcePosition Position { get; set; }

            public IAccessInfo AccessInfo
            {
                get { return new AccessInfoOf(Access, Position); }
            }

            public IIdentifierInfo IdentifierInfo
            {
                get { return new IdentifierInfo(Name, ReferencedSignature, Variable); }
            }

            public CrossRefOccurence Occurence
            {
                get { return Access == AccessFlag.Declaration ? CrossRefOccurence.Declaration : Access == AccessFlag.Write ? CrossRefOccurence.Write : CrossRefOccurence.Read; }
            }

            public CrossReferenceMatchType MatchType
            {
                get { return CrossReferenceMatchType.Identifier; }
            }

            public Guid ObjectGuid
            {
                get { return Position.ObjectGuid; }
            }

            public Guid MessageGuid
            {
                get { return Guid.Empty; }
            }

            long ICrossReferenceNode.Position
            {
                get { return Position.Position; }
            }

            public short PositionOffset
            {
                get { return Position.PositionOffset; }
            }

            public int Length
            {
                get { return Position.Length; }
            }
        }

        class AccessInfoOf : IAccessInfo
        {
            public AccessInfoOf(AccessFlag access, ISourcePosition position)
            {
                Access = access;
                Position = position;
            }

            public AccessFlag Access { get; private set; }

            public ISourcePosition Position { get; private set; }
        }
    }
}
