using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DataSourceObject.CodeGeneration
{
    public class LanguageModelHelper 
    {
        private ILanguageModelBuilder3 _builder;

        internal LanguageModelHelper(ILanguageModelBuilder3 lmBuilder)
        {
            Debug.Assert(lmBuilder != null);
            _builder = lmBuilder;
        }

        internal ILanguageModelBuilder3 Builder
        {
            get { return _builder; }
        }

        /// <summary>
        /// The builder's duplicate is cast back to T, so callers keep the static type they started
        /// with. An explicit cast of a copy that is not a T throws InvalidCastException.
        /// </summary>
        internal T DUP<T>(T expr) where T : IExprement
        {
            Debug.Assert(expr != null);
            return (T)_builder.DuplicateExprement(expr);
        }

        internal ILiteralExpression LIT(int value)
        {
            return _builder.CreateLiteralExpression(null, value);
        }

        internal ILiteralExpression LIT(uint value)
        {
            return _builder.CreateLiteralExpression(null, value);
        }

        internal ILiteralExpression LIT(string value)
        {
            return _builder.CreateLiteralExpression(null, value);
        }

        internal ILiteralExpression LITW(string value)
        {
            // Same as LIT(string), except that the literal is typed as WString.
            return _builder.CreateLiteralExpression(null, value, TypeClass.WString);
        }

        internal ICompiledType SimpleType(TypeClass tc)
        {
            return _builder.CreateSimpleType(tc);
        }

        /// <summary>
        /// Creates a scanner over the interface text with fixed flags and wraps it in a parser that
        /// must be an IParser3. It then parses the text as an interface declaration into a
        /// signature.
        /// </summary>
        internal ISignature ParseSignature(string itfText)
        {
            IParser3 parser3 = APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner(
                    itfText, true, false, true, false)) as IParser3;
            Debug.Assert(parser3 != null);
            return parser3.ParseInterface();
        }

        internal ISequenceStatement2 CreateSequenceStatement(params IStatement[] statements)
        {
            Debug.Assert(statements != null);

            // The params array is copied into a list, which is the form the builder accepts.
            List<IStatement> stmts = new List<IStatement>(statements);
            return _builder.CreateSequenceStatement(null, stmts);
        }

        internal IVariableExpression2 CreateVarExpr(string ident)
        {
            Debug.Assert(ident != null);
            return _builder.CreateVariableExpression(null, ident);
        }

        internal IExpression CreateCompoAccess(IExpression leftSide, string identRight)
        {
            Debug.Assert(leftSide != null);
            Debug.Assert(identRight != null);

            // Produces leftSide.identRight, with the right side built as a variable expression.
            return _builder.CreateCompoAccessExpression(null, leftSide, CreateVarExpr(identRight));
        }

        internal IExpression CreateCompoAccess(string compo1, string compo2, params string[] furtherComponents)
        {
            Debug.Assert(compo1 != null);
            Debug.Assert(compo2 != null);
            Debug.Assert(furtherComponents != null);

            // The chain is built left-associatively: ("a","b","c","d") becomes ((a.b).c).d.
            IExpression leftNode = _builder.CreateCompoAccessExpression(null, CreateVarExpr(compo1), CreateVarExpr(compo2));

            for (int i = 0; i < furtherComponents.Length; i++)
            {
                leftNode = _builder.CreateCompoAccessExpression(null, leftNode, CreateVarExpr(furtherComponents[i]));
            }

            return leftNode;
        }

        internal IStatement CreateAssignToCompo(IExpression leftSide, string identRight, IExpression assignmentValue)
        {
            Debug.Assert(leftSide != null);
            Debug.Assert(identRight != null);
            Debug.Assert(assignmentValue != null);

            return _builder.CreateAssignmentStatement(null, CreateCompoAccess(leftSide, identRight), assignmentValue);
        }

        internal IStatement CreateMessageStatement(string msg, Severity sev, bool showCompileOnly)
        {
            Debug.Assert(msg != null);

            // The message is attached to an empty statement, so adding it to a body emits only the
            // message. showCompileOnly false maps to ShowAttribute.Always.
            IStatement res = _builder.CreateEmptyStatement(null);
            _builder.CreateCompilerMessage(null, res, msg, sev, showCompileOnly ? ShowAttribute.Compile : ShowAttribute.Always);
            return res;
        }

        internal IExpression CreateCompilerDefineDefined(string define)
        {
            Debug.Assert(define != null);
            // This tests a compiler define by name, unlike the variable-reference defined(...)
            // built in the frame manager code.
            return _builder.CreateDefinedExpression(null, _builder.CreateDefineReference(null, define));
        }

        internal IStatement CreateMethodCallStatement(IExpression objectExpr, string methodName, params IExpression[] arguments)
        {
            Debug.Assert(objectExpr != null);
            Debug.Assert(methodName != null);
            Debug.Assert(arguments != null);

            // Wraps the call expression so it can be appended to a body as a statement.
            return _builder.CreateExpressionStatement(CreateMethodCallExpression(objectExpr, methodName, arguments));
        }

        internal IExpression CreateMethodCallExpression(IExpression objectExpr, string methodName, params IExpression[] arguments)
        {
            Debug.Assert(objectExpr != null);
            Debug.Assert(methodName != null);
            Debug.Assert(arguments != null);

            IExpression methodExpr = _builder.CreateCompoAccessExpression(null, objectExpr, CreateVarExpr(methodName));
            // Builds objectExpr.methodName(args) as a non-formal call with an empty list of named
            // assignments. For example: g_DataServerFrameManager.Initialize(ADR(__arrFrameData),
            // n).
            return _builder.CreateNonFormalCallExpression(null, methodExpr, null, null, arguments, new List<IAssignmentExpression>());
        }

        internal IExpression CreateLiteralArrayAccess(string arrayIdent, int index)
        {
            Debug.Assert(arrayIdent != null);

            return CreateLiteralArrayAccess(CreateVarExpr(arrayIdent), index);
        }

        internal IExpression CreateLiteralArrayAccess(IExpression array, int index)
        {
            Debug.Assert(array != null);

            // The index is always a literal, so CreateLiteralArrayAccess("arr", 3) yields arr[3].
            return _builder.CreateIndexAccessExpression(null, array, LIT(index));
        }

        internal IExpression CreateAdrExpression(IExpression baseExpr)
        {
            Debug.Assert(baseExpr != null);

            return _builder.CreateOperatorExpression(null, Operator.ADR, baseExpr);
        }

        internal IStatement CreateAssignmentOfAdr(IExpression lvalue, IExpression rvalue)
        {
            Debug.Assert(lvalue != null);
            Debug.Assert(rvalue != null);

            // Produces lvalue := ADR(rvalue).
            return _builder.CreateAssignmentStatement(null, lvalue, CreateAdrExpression(rvalue));
        }

        internal IStatement ImplicitOn
        {
            get { return _builder.CreatePragmaStatement2(null, "implicit on"); }
        }

        internal IStatement ImplicitOff
        {
            get { return _builder.CreatePragmaStatement2(null, "implicit off"); }
        }

        public IExpression Value_TRUE_Literal
        {
            get { return _builder.CreateLiteralExpression(null, true); }
        }

        public IExpression Value_FALSE_Literal
        {
            get { return _builder.CreateLiteralExpression(null, false); }
        }
    }
}
