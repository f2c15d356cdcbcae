// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ButtonRendererEditorBase
    {
        public virtual object AcceptEdit(PELTELOR.ElreVia.PropertyView.IPropertyViewNodeDescription nodeDescription, System.Windows.Forms.Control control) { throw new System.NotImplementedException(); }

        protected virtual void Execute(PELTELOR.ElreVia.VisualElem.IButtonActionExecuterBase executer) { }

        protected ButtonRendererEditorBase(string arg0, object arg1)
        {
        }
    }
}
