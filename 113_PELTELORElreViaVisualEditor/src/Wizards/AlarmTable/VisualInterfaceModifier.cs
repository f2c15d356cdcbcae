/*
 * Supplies the four variable names given to its constructor to the shared interface rewriting in
 * AbstractVisualInterfaceModifier. Each of these names that is missing from the visual object's
 * interface and contains no dot is declared there as a local BOOL variable.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
    using System.Collections.Generic;
    using System.Text;

    using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
    using PELTELOR.ElreVia.VisualObject;

    internal sealed class VisualInterfaceModifier : AbstractVisualInterfaceModifier
    {
        private string _stAckSelectedVariable;
        private string _stAckAllVisibleVariable;
        private string _stHistoryVariable;
        private string _stFreezeScrolingPosVariable;

        /// <summary>
        /// Set by DetermineVariablesToDeclare to the name to declare, or to null when the name is
        /// empty, already declared or dotted; null names are skipped when appending.
        /// </summary>
        private string _stAckSelectedVariableToDeclare;
        private string _stAckAllVisibleVariableToDeclare;
        private string _stHistoryVariableToDeclare;
        private string _stFreezeScrolingPosVariableToDeclare;

        internal VisualInterfaceModifier(IVisualObject vo, string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable)
            : base(vo)
        {
            this._stAckSelectedVariable = stAckSelectedVariable;
            this._stAckAllVisibleVariable = stAckAllVisibleVariable;
            this._stHistoryVariable = stHistoryVariable;
            this._stFreezeScrolingPosVariable = stFreezeScrolingPosVariable;
        }

        /// <summary>
        /// Called by the base class once, after the first pass over the interface has collected
        /// every declared name.
        /// </summary>
        protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
        {
            this._stAckSelectedVariableToDeclare = this.DetermineVariable(_stAckSelectedVariable, variables);
            this._stAckAllVisibleVariableToDeclare = this.DetermineVariable(_stAckAllVisibleVariable, variables);
            this._stHistoryVariableToDeclare = this.DetermineVariable(_stHistoryVariable, variables);            
            this._stFreezeScrolingPosVariableToDeclare = this.DetermineVariable(_stFreezeScrolingPosVariable, variables);            
        }

        /// <summary>
        /// Called during later reads of Interface, inside the first local VAR section or a new one;
        /// e.g. an undeclared history variable named xHist adds a line with a tab followed by
        /// "xHist : BOOL;".
        /// </summary>
        protected override void AppendVariablesToDeclare(StringBuilder sb)
        {
            this.AppendVarDeclaration(sb,this._stAckSelectedVariableToDeclare, "BOOL");
            this.AppendVarDeclaration(sb, this._stAckAllVisibleVariableToDeclare, "BOOL");
            this.AppendVarDeclaration(sb, this._stHistoryVariableToDeclare, "BOOL");
            this.AppendVarDeclaration(sb, this._stFreezeScrolingPosVariableToDeclare, "BOOL");
        }
    }
}
