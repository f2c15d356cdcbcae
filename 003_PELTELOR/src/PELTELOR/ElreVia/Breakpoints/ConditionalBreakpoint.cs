using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>provides methods to support conditional breakpoints</summary>
    internal class ConditionalBreakpoint
    {
        /// <summary>Validates the given condition</summary>
        /// <param name="appGuid">the application</param>
        /// <param name="bDataBreakpoint">if true, the condition is from a WatchDecl breakpoint and all variables are allowed (use dataaccess() to check for breakable variables)</param>
        /// <param name="pou">the current POU(is needed if this is not a datapoint); ProjectHandle may be ProhectGuid.Empty, if app is the app of the Compile-/Frontendproject</param>
        /// <param name="stConditionIn">the expression; for watchdecl breakpoints without the ".condition="</param>
        /// <param name="errors">an out list containing all errors.</param>
        /// <returns>true, if the condition (expression) is valid; otherwise false</returns>
        internal static bool ValidateCondition(Guid appGuid, bool bDataBreakpoint, ObjectId pou, string stConditionIn, LList<string> errors)
        {
            // Any exception from the language model, including a null expression when parsing
            // fails, makes the condition count as invalid instead of reaching the caller.
            try
            {
                ICompileContext ccOfObject = null;
                ccOfObject = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
                // Without a compile context for the application nothing can be parsed, so the
                // condition is rejected without adding an error text.
                if (null == ccOfObject)
                    return false;
                int signatureIdOpt = -1;
                string stExpression = String.Empty;
                // A normal breakpoint resolves identifiers in the scope of the POU's signature, so
                // a missing object stub or signature rejects the condition.
                if (!bDataBreakpoint)	//normal Breakpoint conditions need the pou as root
                {
                    stExpression = stConditionIn;
                    //search the signature id of the signature scope of the POU, maybe internal only
                    IMetaObjectStub os = APEnvironment.ObjectMgr.GetMetaObjectStub(pou.ProjectHandle, pou.ObjectGuid);
                    if (null == os)
                        return false;
                    ISignature signature = ccOfObject.GetSignature(os.ObjectGuid);
                    if (null == signature)
                        return false;
                    // This id stays -1 for data breakpoints, so their expression is parsed without
                    // a POU scope.
                    signatureIdOpt = signature.Id;
                }
                else	//WatchDecl have to get the full idents as valid expression in order dataaccess can check it
                {
                    stExpression = stExpression.Insert(0, "{implicit on}" + "\r\n");
                    stExpression += stConditionIn;
                    stExpression += "\r\n" + "{implicit off}";
                }
                //we have a condition, so check syntax
                IExpression expCondition = APEnvironment.LanguageModelUtilities.CompileUtils.ParseAndTypifyExpression(appGuid, stExpression, signatureIdOpt, out IEnumerable<IMessage> messageOfCondition);
                // Only errors and fatal errors are collected; warnings and infos still let the
                // condition pass.
                foreach (IMessage current in messageOfCondition)
                {
                    if (current.Severity == Severity.Error || current.Severity == Severity.FatalError)
                        errors.Add(current.Text);
                }

                //now ask, if the boolean-typed until errors are not found
                if (errors.Count == 0)
                {
                    // A condition whose type could not be determined is reported the same way as
                    // one that is not boolean.
                    if (null != expCondition.Type && expCondition.Type.Class == TypeClass.Bool)	//condition conforms to valid rules
                        return true;
                    else
                        errors.Add(Strings.ConditionNotBoolean);
                }
                // Also reached when errors were already in the list before the call, since the
                // count is taken over the whole list.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>creates an expression which may be evaluated, expression is used in an online breakpoint</summary>
        /// <param name="bp">the breakpoint interface of the breakpoint</param>
        /// <returns>the online expression</returns>
        internal static IExpression AddInstancesToCondition(IBP6 bp, int signId, Guid app)
        {
            // With neither a condition nor instance paths there is nothing to evaluate, and null
            // means the breakpoint halts unconditionally.
            if (String.IsNullOrWhiteSpace(bp.Condition) && !bp.InstancePaths.Any())
                return null;

            IExpression expression = null, expUserCondition = null;

            ILanguageModelBuilder9 languageModelBuilder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder9;

            // Uses the reference context only if one exists; without it, or without the newer
            // builder interface, no online expression can be built.
            ICompileContext20 compileContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(app) as ICompileContext20;
            if (null == compileContext || null == languageModelBuilder)
                return null;

            IScope globalScope = compileContext.CreateGlobalIScope();
            // The user condition is typified in the online scope of the given signature, while the
            // instance paths are typified globally, because they name instances from the root.
            IScope onlineScope = compileContext.CreateOnlineExpressionScope(signId);
            IExpressionTypifier6 localTypifier = APEnvironment.LanguageModelMgr.CreateTypifier(app, onlineScope, true, true) as IExpressionTypifier6;
            IExpressionTypifier6 globalTypifier = APEnvironment.LanguageModelMgr.CreateTypifier(app, globalScope, true, true) as IExpressionTypifier6;

            if (null == localTypifier || null == globalTypifier)
                return null;

            bool bUserCondition = !string.IsNullOrWhiteSpace(bp.Condition);
            if (bUserCondition)
            {
                // Typifying throws an ApplicationException on the first message, so an unknown
                // variable aborts the whole build instead of producing a partial expression.
                expUserCondition = languageModelBuilder.ParseExpression(bp.Condition, true);
                TypifyAndCheckExpression(localTypifier, expUserCondition);

                expression = expUserCondition;
            }

            // the user condition AND one of the instance paths (__THIS = instance OR __THIS = instance ...)
            if (bp.InstancePaths.Any())
            {
                // The instance accesses and the OR and AND nodes built here are typed as bool by
                // hand, because only the leaves are typified.
                ICompiledType typeBool = languageModelBuilder.CreateSimpleType(TypeClass.Bool);

                IExpression instExpression = null;
                // The __THIS expression is created once and shared by every instance access in the
                // chain.
                IExpression instanceRoot = languageModelBuilder.CreateThisExpression(null);
                localTypifier.TypifyExpression(instanceRoot);

                bool bIsFirst = true;
                foreach (string instancePath in bp.InstancePaths)
                {
                    // The resource prefix is removed so the remaining path can be resolved in the
                    // global scope.
                    IExpression strippedPath = LMHelper.StripResourceFromInstancePath(instancePath);
                    IExpression identRight = languageModelBuilder.CreateOperatorExpression(null, Operator.SymbolicAccess, strippedPath);
                    IExpression instAccess = languageModelBuilder.CreateOperatorExpression(null, Operator.InstanceAccess, instanceRoot, identRight);

                    TypifyAndCheckExpression(globalTypifier, identRight);
                    languageModelBuilder.SetType(instAccess, typeBool);

                    if (bIsFirst)
                    {
                        bIsFirst = false;
                        instExpression = instAccess;
                    }
                    else
                    {
                        // The instance paths are chained to the left; for paths A, B, C the result
                        // is ((A OR B) OR C).
                        IOperatorExpression newInstanceExp = languageModelBuilder.CreateOperatorExpression(null, Operator.OR, instExpression, instAccess);
                        languageModelBuilder.SetType(newInstanceExp, typeBool);

                        instExpression = newInstanceExp;
                    }
                }

                if (bUserCondition)
                {
                    // The user condition is the left operand, so the breakpoint halts only if the
                    // condition holds and the current instance is one of the listed ones.
                    IOperatorExpression andExpression = languageModelBuilder.CreateOperatorExpression(null, Operator.AND, expUserCondition, instExpression);
                    languageModelBuilder.SetType(andExpression, typeBool);
                    expression = andExpression;
                }
                else
                {
                    expression = instExpression;
                }
            }
            return expression;
        }

        /// <summary>Typifies the given expression and throws an exception in case of an error.</summary>
        /// <param name="localTypifier">The local typifier.</param>
        /// <param name="expUserCondition">The expression containing the condition written by the user.</param>
        /// <exception cref="System.ApplicationException">If errors appear during typifying.</exception> 
        private static void TypifyAndCheckExpression(IExpressionTypifier6 localTypifier, IExpression expUserCondition)
        {
            IEnumerable<IMessage> msgs;
            localTypifier.TypifyAndCheckExpression(expUserCondition, out msgs);
            // Any message, not only an error, makes this throw, and only the first message text
            // goes into the exception.
            foreach (IMessage msg in msgs)
            {
                throw new ApplicationException(Strings.BPCond_VarUnknown + Environment.NewLine + msg.Text);
            }
        }
    }
}
