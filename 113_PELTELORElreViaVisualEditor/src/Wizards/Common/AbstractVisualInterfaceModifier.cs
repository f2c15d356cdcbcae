/*
 * Regenerates the declaration text of a visual object's interface with the variables a wizard
 * needs added to it. The constructor parses the interface text into a variable declaration list
 * once. The Interface property writes the parsed sections back as text. On its first read, it
 * calls itself once so the inner call can collect the names already declared and let the subclass
 * pick the missing ones through DetermineVariablesToDeclare. The outer call then writes the text
 * again and has the subclass append the missing declarations through AppendVariablesToDeclare,
 * with DetermineVariable and AppendVarDeclaration as helpers.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;

    internal abstract class AbstractVisualInterfaceModifier
    {
        /// <summary>
        /// Parse result of the interface text at construction; later edits to the document are not
        /// reflected.
        /// </summary>
        private IStatement _varDeclaration;        
        /// <summary>
        /// Set once the first full pass has called DetermineVariablesToDeclare; from then on, each
        /// read of Interface appends the missing declarations.
        /// </summary>
        private bool _bVariableToDeclareAlreadyDetermined = false;
        /// <summary>
        /// Stops the self call in Interface from recurring; it is never reset, so only the first
        /// read makes the self call.
        /// </summary>
        private bool _bDuringRecursiveCall = false;

        protected abstract void DetermineVariablesToDeclare(Dictionary<string, object> variables);
        protected abstract void AppendVariablesToDeclare(StringBuilder sb);

        internal AbstractVisualInterfaceModifier(IVisualObject vo)
        {
            ITextDocument doc = vo.Interface;
            string stDeclaration = doc.Text;
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(stDeclaration, true, false, false, false);
            IParser3 parser = SystemInstances.LanguageModelMgr.CreateParser(scanner) as IParser3;
            // Only this parse result is kept; the scanner and parser are not stored.
            this._varDeclaration = parser.ParseVariableDeclarationList();
        }

        /// <summary>
        /// Returns the name to declare, or null when it is empty, already declared
        /// (case-insensitively with the dictionary Interface passes) or contains a dot; e.g.
        /// "GVL.xAck" yields null.
        /// </summary>
        protected string DetermineVariable(string stVariable, Dictionary<string, object> alreadyDeclaredVariables)
        {
            string result = null;

            if (!string.IsNullOrEmpty(stVariable))
            {
                object nothing = null;
                //Prepare variables to declare because they are missing
                if (!alreadyDeclaredVariables.TryGetValue(stVariable, out nothing) && stVariable.Contains(".") == false /* You can not declare a structured variable */)
                {
                    result = stVariable;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes one tab-indented line "name : type;" and skips null or empty names, so subclasses
        /// can pass unset names without checking them.
        /// </summary>
        protected void AppendVarDeclaration(StringBuilder sb, string stVariable, string stType)
        {
            if (!string.IsNullOrEmpty(stVariable))
            {                                                
                sb.AppendLine(string.Format("\t{0} : {1};", stVariable, stType));
            }                        
        }

        internal string Interface
        {            
            get
            {
                StringBuilder sb = new StringBuilder();
                // On the first read, the inner self call runs with the flag still false, so it
                // collects names and calls DetermineVariablesToDeclare; this outer call then
                // continues with the flag true. If the parsed declaration is not a sequence, every
                // read returns an empty string and the flag stays false.
                if (!this._bVariableToDeclareAlreadyDetermined && !this._bDuringRecursiveCall)
                {
                    this._bDuringRecursiveCall = true;
                    //First fire a time to determine variables missing in the declaration includes the availability in the interface of the armed dll
                    string stInterfaceDummy = this.Interface;                    
                }

                if (this._varDeclaration is ISequenceStatement)
                {
                    ISequenceStatement seqStatement = (ISequenceStatement)this._varDeclaration;
                    // Case-insensitive, so xAck and XACK count as the same declared name.
                    Dictionary<string, object> alreadyDeclaredVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    bool bVar = false;
                    bool bAppended = false;
                    foreach (IStatement statement in seqStatement.Statements)
                    {
                        if (statement is IVariableDeclarationListStatement)
                        {
                            IVariableDeclarationListStatement varDecListStatement = (IVariableDeclarationListStatement)statement;
                            switch (varDecListStatement.Flags)
                            {
                                case VarFlag.Input:
                                    sb.AppendLine("VAR_INPUT");
                                    break;
                                case VarFlag.Local:
                                    sb.AppendLine("VAR");
                                    // Only local sections receive the appended declarations, so
                                    // bVar records whether one exists.
                                    bVar = true;
                                    break;
                                case VarFlag.Output:
                                    sb.AppendLine("VAR_OUTPUT");
                                    break;
                                case VarFlag.InOut:
                                    sb.AppendLine("VAR_IN_OUT");
                                    break;                                
                            }

                            foreach (IVariableDeclarationStatement dec in varDecListStatement.Declarations)
                            {                            
                                sb.Append("\t");
                                // Several names in one declaration are joined, e.g. "a, b : INT :=
                                // 5;", and each name is recorded for DetermineVariable.
                                for (int i = 0; i < dec.VariableNames.Length; i++)
                                {
                                    if (0 < i)
                                    {
                                        sb.Append(", ");
                                    }
                                    sb.Append(dec.VariableNames[i]);
                                    if (!alreadyDeclaredVariables.ContainsKey(dec.VariableNames[i].ToString()))
                                    {
                                        alreadyDeclaredVariables.Add(dec.VariableNames[i].ToString(), null);
                                    }
                                }
                                sb.AppendFormat(" : {0}", dec.DeclaredType.ToString());
                                if (dec.InitializationExpression != null)
                                {
                                    sb.AppendFormat(" := {0}", dec.InitializationExpression.ToString());
                                }
                                sb.AppendLine(";");                                
                            }

                            // With several local sections, the missing variables are appended to
                            // the first one only.
                            if (VarFlag.Local == varDecListStatement.Flags && this._bVariableToDeclareAlreadyDetermined && !bAppended)
                            {                                
                                AppendVariablesToDeclare(sb);
                                bAppended = true;
                            }
                            
                            sb.AppendLine("END_VAR");                                                
                        }
                    }                    
                    // Without any local section, the missing variables get a VAR block of their
                    // own after all other sections.
                    if (!bVar && this._bVariableToDeclareAlreadyDetermined)
                    {
                        sb.AppendLine("VAR");
                        AppendVariablesToDeclare(sb);
                        sb.AppendLine("END_VAR");
                    }

                    // Reached with the flag false only during the inner first call, after every
                    // section has been scanned, so the dictionary is complete when the subclass
                    // decides.
                    if (!this._bVariableToDeclareAlreadyDetermined)
                    {
                        DetermineVariablesToDeclare(alreadyDeclaredVariables);
                        this._bVariableToDeclareAlreadyDetermined = true;
                    }
                }

                return sb.ToString();
            }
        }
    }
}
