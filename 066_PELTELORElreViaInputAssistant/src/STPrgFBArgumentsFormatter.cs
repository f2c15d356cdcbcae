/*
 * Builds the argument list for calls of programs, function blocks and procedures, including
 * variables inherited from base signatures. The flags set through SetFlag change both the text and
 * the selection. With PlaceholderForAssignmentTarget the text starts with " := (", and
 * non-property normal variables of PROCEDURE signatures are listed instead of in-outs and outputs.
 * The result always ends with ");". The two subclasses add no members and share this behaviour.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class STPrgFBArgumentsFormatter : IInputAssistantArgumentsFormatter2
    {
        #region Private/internal memebers

        /// <summary>
        /// Configuration flags
        /// </summary>
        private FormatterFlags m_flags = FormatterFlags.None;

        #endregion


        #region IInputAssistantArgumentsFormatter methods

        public string FormatString(ISignature signature)
        {
            if (signature == null)
                throw new ArgumentNullException("signature");

            LStringBuilder stb = new LStringBuilder();
            List<IVariable> alVars = new List<IVariable>();
            HashSet<ISignature> hsRecursionCheck = new HashSet<ISignature>();
            // Variables are collected first, because their total count decides the layout.
            GetAllVariables(signature, alVars, hsRecursionCheck);

            // With more than four collected variables, each one goes on its own tab-indented line;
            // outputs count toward the limit here.
            bool bUseMultiline = alVars.Count > 4;

            bool bFirst = true;

            if (GetFlag(FormatterFlags.PlaceholderForAssignmentTarget))
            {
                stb.Append(" := (");
            }
            else
            {
                stb.Append("(");
            }

            foreach (IVariable varItem in alVars)
            {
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

                stb.Append(varItem.OrgName);

                if (varItem.GetFlag(VarFlag.Output))
                {
                    stb.Append("=> ");
                }
                else
                {
                    stb.Append(":= ");
                }
            }

            // The closing text also ends the statement with a semicolon.
            stb.Append(");");

            return stb.ToString();
        }

        /// <summary>
        /// Hole die Variablen einer Signatur und fuege diese der uebergebenen Liste hinzu
        /// </summary>
        /// <param name="signature"></param>
        /// <param name="alVars"></param>
        private void GetAllVariables(ISignature signature, List<IVariable> alVars, HashSet<ISignature> hsRecursionCheck)
        {
            // Base-signature variables are appended before the signature's own, recursing up the
            // inheritance chain. A signature already in hsRecursionCheck is skipped, which ends
            // cyclic or repeated base chains.
            if (hsRecursionCheck.Contains(signature))
                return;

            hsRecursionCheck.Add(signature);

            // Basissignatur mit einfuegen
            if (signature is ISignature2)
            {
                // Only ISignature2 instances are asked for a base signature.
                ISignature basisSig = APEnvironment.LanguageModelMgr.GetBaseSignature(signature as ISignature2);
                if (basisSig != null)
                {
                    GetAllVariables(basisSig, alVars, hsRecursionCheck);
                }
            }

            bool bAddUsingLocalVars = GetFlag(FormatterFlags.PlaceholderForAssignmentTarget);

            foreach (IVariable var in signature.All)
            {
                // ausschluss unsichtbarer Variablen
                if (VisibilityUtil.IsHiddenVariable(signature, var, unchecked((GUIHidingFlags)0xFFFF000000000000)) != false)
                {
                    continue;
                }

                // Inputs always; inouts and outputs only without the flag;
                // normal variables (not part of a property) only with the flag
                if (!var.GetFlag(VarFlag.Input)
                    && !(var.GetFlag(VarFlag.InOut) && !bAddUsingLocalVars)
                    && !(var.GetFlag(VarFlag.Output) && !bAddUsingLocalVars)
                    && !(var.GetFlag(VarFlag.Normal)
                        && (signature.POUType == Operator.PROCEDURE) && !var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)
                        && bAddUsingLocalVars))
                    continue;

                // The order of signature.All is kept within each signature, and variables are
                // appended without a duplicate check.
                alVars.Add(var);
            }
        }

        /// <summary>
        /// Sets or clears every bit of flag at once; all other bits stay unchanged.
        /// </summary>
        public void SetFlag(FormatterFlags flag, bool bSetTrue)
        {
            if (bSetTrue)
                m_flags |= flag;
            else
                m_flags = m_flags & (~flag);
        }

        /// <summary>
        /// True only when every bit of flag is set, so a combined flag needs all of its parts.
        /// </summary>
        public bool GetFlag(FormatterFlags flag)
        {
            return ((m_flags & flag) == flag);
        }
        #endregion      
    }

    /// <summary>
    /// Both subclasses inherit all behaviour; only their type GUID attribute tells them apart.
    /// </summary>
    [TypeGuid("{4FA824C2-D566-44d1-B911-3AC22AC17A97}")]
    public class STProgramArgumentsFormatter : STPrgFBArgumentsFormatter
    {

    }

    [TypeGuid("{026107CA-1E83-452b-988A-A66F14620C84}")]
    public class STFunctionBlockArgumentsFormatter : STPrgFBArgumentsFormatter
    {

    }
}
