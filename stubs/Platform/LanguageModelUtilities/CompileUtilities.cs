// Stand-in for the platform's compile helpers of the language model utilities, on the stand-in
// compiler: an expression is the path of a variable that a program of the compiled application
// declares (PLC_PRG.nCount), typed by its declaration, and its address is where the compiler placed it.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Compiler;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class CompileUtilities : ICompileUtilities, IAddressInfoCreator
    {
        public IAddressInfoCreator CreateAddressInfoCreator()
        {
            return this;
        }

        /// <summary>The variable of the path in the application compiled last; null with an error when there is none.</summary>
        public IExpression ParseAndTypifyExpression(Guid appGuid, string stExpression, int signatureIdOpt, out IEnumerable<IMessage> messages)
        {
            CompileContext context = CompileContext.Find(appGuid);
            Variable variable = context == null ? null : context.FindProgramVariable(stExpression);
            if (variable == null)
            {
                string stError = context == null ? "The application is not compiled." : string.Format("'{0}' is no variable of the application.", stExpression);
                messages = new IMessage[] { new OnlineMessage(stError, Severity.Error) };
                return null;
            }
            messages = new IMessage[0];
            return new VariableExpression(variable, signatureIdOpt);
        }

        public IAddressInfo GetAddressInfo(string instancePath, IExpression exp, out string message)
        {
            IDataLocation location = exp == null ? null : exp.DataLocation(null);
            if (location == null || location.IsRelativ)
            {
                message = string.Format("'{0}' has no address of its own.", exp);
                return null;
            }
            message = string.Empty;
            return new DataAddressInfo(location.Area, location.Offset, exp.Type.Size(null));
        }

        /// <summary>The parse trees of the stand-in compiler hold no variable accesses to visit.</summary>
        public void VisitAllVariables(IVariableVisitor visitor, object parseTree)
        {
        }
    }
}
