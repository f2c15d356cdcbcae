// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public class ButtonRendererEditorBase
    {
        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control) { throw new NotImplementedException(); }

        protected virtual void Execute(IButtonActionExecuterBase executer) { }

        protected ButtonRendererEditorBase(string arg0, object arg1)
        {
        }
    }
}
