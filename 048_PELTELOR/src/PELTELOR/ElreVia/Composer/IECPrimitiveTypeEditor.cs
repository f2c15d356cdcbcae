using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Editor for IEC primitive types.
    /// </summary>
    class IECPrimitiveTypeEditor : TextBoxTreeTableViewEditor
    {
        /// <summary>
        /// Create a new editor.
        /// </summary>
        /// <param name="ci">
        /// provider of compile information.
        /// </param>
        /// <param name="paramDecl">
        /// information about the parameter that shall be edited by this editor.
        /// </param>
        /// <param name="errProvider">
        /// A widget for displaying error messages.
        /// </param>
        public IECPrimitiveTypeEditor(CompileInfo ci, IModuleParamDecl paramDecl, ErrorProvider errProvider)
        {
            m_ci = ci;
            m_ParamDecl = paramDecl;
            m_errProvider = errProvider;
        }

        private CompileInfo m_ci;
        private IModuleParamDecl m_ParamDecl;
        private ErrorProvider m_errProvider;

        /// <summary>
        /// Return the value that the given control is currently edited to.
        /// </summary>
        /// <param name="node">
        /// Node that is currently edited.
        /// </param>
        /// <param name="control">
        /// Control that is currently used to edit the new value.
        /// </param>
        /// <returns>
        /// Currently edited value.
        /// </returns>
        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The handler is detached here because the text box outlives one edit session, and
            // repeated BeginEdit calls would otherwise add it twice.
            TextBox tb = (TextBox)control;
            tb.TextChanged -= OnTextChanged;
            string stError = m_errProvider.GetError(tb);
            // An empty error means the text passed validation. Returning null makes
            // ParamNode.SetValue ignore the edit, so invalid text is never written.
            if (stError == "")
                return tb.Text;
            else
                return null;
        }

        /// <summary>
        /// an event that is invocated on every character that is enetered at the given ITEM(TextBox)
        /// </summary>
        public void OnTextChanged(object sender,EventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
                return;
            SetNecessaryErrors(txt);
        }

        /// <summary>
        /// Show the error message, if the value is out of range, or isn't a valid value for the current type.
        /// </summary>
        /// <param name="tb"></param>
        private void SetNecessaryErrors(TextBox tb)
        {
            // Checks run in order: literal syntax first, then limits, and the first failure wins.
            // Limits are checked only for numeric and time types on IModuleParamDecl3
            // declarations.
            string stMessage = string.Empty;
            TypeClass tc = CompileInfo.PCU.GetCompiledType(m_ParamDecl.Type).Class;
            if (!m_ci.IsValidLiteral(null, tb.Text, m_ParamDecl.Type))
            {
                string stMsg = string.Format(Strings.SubEd_Param_Err_InvVal_2, tb.Text, m_ParamDecl.Type);
                m_errProvider.SetError(tb, stMsg);
                return;
            }
            if (m_ParamDecl is IModuleParamDecl3)
            { 
                if (TypeH.IsNumeric(tc) || TypeH.IsTime(tc))
                {
                    bool bInLimits = TypeH.IsValueInLimits(
                        tb.Text,
                        (m_ParamDecl as IModuleParamDecl3).Min,
                        (m_ParamDecl as IModuleParamDecl3).Max,
                        CompileInfo.PCU.GetCompiledType(m_ParamDecl.Type).Class, out stMessage);
                    if (!bInLimits)
                    {
                        // The detail message from the limit check is appended after a colon only
                        // when it is not empty.
                        string stMsg = string.Format(Strings.SubEd_Param_Err_NotInLimits_1, tb.Text) + (stMessage != string.Empty ? ": " + stMessage : string.Empty);
                        m_errProvider.SetError(
                            tb, stMsg);
                        return;
                    }
                }
            }
            // Clearing the error is what lets AcceptEdit accept the text.
            m_errProvider.SetError(tb, "");
        }

        /// <summary>
        /// Set up the control that is temporarily visible during the visualisation of the node,
        /// that has to be edited (at the given column number), in the terms of the view.
        /// </summary>
        /// <param name="node">The node that has to be edited.</param>
        /// <param name="nColumnIndex">The column number of the node, that has to be edited.</param>
        /// <param name="cImmediate">The first char, if "immediate edit" is switched on.</param>
        /// <param name="bEditComplete">True, if edit is completed.</param>
        /// <returns>The switched control, usually an textbox, a combobox, a intelligent combobox, etc.,
        /// depends on the column.</returns>
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TextBox tb = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete) as TextBox;
            if (tb != null)
            {
                //initialize complete error provider for the textbox, that is kept while an edit is active
                tb.TextChanged += OnTextChanged;
                // The text is validated at once, so an already invalid initial value is flagged
                // before the user types anything.
                SetNecessaryErrors(tb);
                return tb;
            }
            return null;
        }

        protected override string ConvertToString(object value)
        {
            return ((string)value);
        }
    }
}
