// Stand-in for the platform's language model: a visitor of expressions whose visit of a node
// goes on to the visit of the node's kind; each kind's visit does nothing unless overridden.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public abstract class AbstractExprVisitor : IExprVisitor
    {
        public void visit(object node)
        {
            if (node is IOperatorExpression) visit((IOperatorExpression)node);
            else if (node is IConversionExpression) visit((IConversionExpression)node);
            else if (node is ILiteralExpression) visit((ILiteralExpression)node);
            else if (node is IIndexAccessExpression) visit((IIndexAccessExpression)node);
            else if (node is ICompoAccessExpression) visit((ICompoAccessExpression)node);
            else if (node is IGlobalScopeExpression) visit((IGlobalScopeExpression)node);
            else if (node is IVariableExpression) visit((IVariableExpression)node);
            else if (node is IAddressExpression) visit((IAddressExpression)node);
            else if (node is IDeRefAccessExpression) visit((IDeRefAccessExpression)node);
        }

        public virtual void visit(IOperatorExpression op) { }

        public virtual void visit(IConversionExpression conv) { }

        public virtual void visit(ILiteralExpression literal) { }

        public virtual void visit(IIndexAccessExpression indexaccess) { }

        public virtual void visit(ICompoAccessExpression compo) { }

        public virtual void visit(IGlobalScopeExpression globexp) { }

        public virtual void visit(IVariableExpression variable) { }

        public virtual void visit(IAddressExpression address) { }

        public virtual void visit(IDeRefAccessExpression deref) { }
    }
}
