using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Declares the hidden instances of a box tree: a function block box whose instance is not
    /// named gets one of its type, marked with the 'instancevar' attribute. The declarations go
    /// into the VAR block of the implicit variables (opened here when no declaration came before).
    /// </summary>
    internal class NWLLanguageImplicitDeclarationProvider : AbstractNWLItemVisitor
    {
        readonly LStringBuilder _sb;
        readonly string _stActionName;
        bool _bFirstDecl;

        public NWLLanguageImplicitDeclarationProvider(LStringBuilder stVarDecl, IBoxTree tree, IObject ownerObject, ref bool blFirstDecl)
        {
            _sb = stVarDecl;
            _bFirstDecl = blFirstDecl;
            _stActionName = ownerObject != null && ownerObject is PELTELOR.ElreVia.ActionObject.IActionObject ? ownerObject.MetaObject.Name : null;
            tree.Visit(this);
            blFirstDecl = _bFirstDecl;
        }

        public bool AttributeInstanceVarDeclared { get; private set; }

        /// <summary>The instance of a function block box: the one it names, else its hidden one.</summary>
        internal static string InstanceName(IBoxTreeBox ibtb, string stActionName)
        {
            string stInstance = ibtb.Instance != null ? ibtb.Instance.OperandExpr : null;
            if (!string.IsNullOrEmpty(stInstance) && stInstance != "???")
                return stInstance;
            return ImplicitVariablesList.GetName(stActionName, ibtb.Id, 1);
        }

        protected override void DoAction(IBoxTreeBox ibtb)
        {
            if (ibtb.CallType != Operator.FB_Call)
                return;
            string stInstance = ibtb.Instance != null ? ibtb.Instance.OperandExpr : null;
            if (!string.IsNullOrEmpty(stInstance) && stInstance != "???")
                return;
            if (_bFirstDecl)
            {
                _sb.Append("VAR\r\n\t{implicit on}\r\n");
                _bFirstDecl = false;
            }
            _sb.Append("\t{attribute 'hide'} {attribute 'instancevar'} ");
            _sb.Append(InstanceName(ibtb, _stActionName));
            _sb.Append(" : ");
            _sb.Append(ibtb.BoxType);
            _sb.Append(";\r\n");
            AttributeInstanceVarDeclared = true;
        }
    }
}
