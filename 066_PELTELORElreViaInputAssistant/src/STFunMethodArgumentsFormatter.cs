/*
 * Builds the argument list inserted after a function or method name, such as "(a:= , b:= , q=> )".
 * It uses the signature's visible inputs, in-outs and outputs in the order signature.All returns
 * them. Outputs take "=> " and all others ":= ".
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class STFunMethodArgumentsFormatter : IInputAssistantArgumentsFormatter
    {
        #region IInputAssistantArgumentsFormatter methods

        public string FormatString(ISignature signature)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");

            LStringBuilder stb = new LStringBuilder();
            // More than four inputs and in-outs together put each argument on its own tab-indented
            // line; outputs do not count toward this limit.
            bool bUseMultiline = signature.Inputs.Length + signature.InOuts.Length > 4;

            bool bFirst = true;
            stb.Append("(");
            foreach (IVariable var in signature.All)
            {
                // ausschluss unsichtbarer Variablen
                if (VisibilityUtil.IsHiddenVariable(signature, var, unchecked((GUIHidingFlags)0xFFFF000000000000)) != false)
                {
                    continue;
                }

                // ignore name variable. it has to filter all other dependencies
                if (var.GetFlag(VarFlag.Output) && var.Name == signature.Name)
                    continue;

                // Variables that are neither input, in-out nor output, such as locals, are left
                // out.
                if (!(var.GetFlag(VarFlag.Input) || var.GetFlag(VarFlag.InOut) || var.GetFlag(VarFlag.Output)))
                    continue;

                // The separator is written before every argument except the first, so no trailing
                // comma is left.
                if (bFirst)
                {
                    bFirst = false;
                }
                else
                {
                    stb.Append(", ");
                }

                if (bUseMultiline)
                {
                    stb.Append(Environment.NewLine + "\t");
                }

                stb.Append(var.OrgName);

                if (var.GetFlag(VarFlag.Output))
                {
                    stb.Append("=> ");
                }
                else
                {
                    stb.Append(":= ");
                }
            }

            stb.Append(")");
            return stb.ToString();
        }

        #endregion
    }
}
