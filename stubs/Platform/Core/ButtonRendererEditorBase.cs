// Stand-in for the platform (declared from what its callers use): a property view cell that shows a
// button; clicking the editor's button runs Execute with the executer the subclass was made with.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public class ButtonRendererEditorBase : IPropertyViewRenderer, IPropertyViewEditor
    {
        private readonly string _stTitle;
        private readonly object _executer;

        protected ButtonRendererEditorBase(string stTitle, object executer)
        {
            _stTitle = stTitle;
            _executer = executer;
        }

        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            return nodeDescription.Value;
        }

        protected virtual void Execute(IButtonActionExecuterBase executer) { }

        public Control BeginEdit(IPropertyViewNodeDescription nodeDesc, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Button button = new Button();
            button.Text = _stTitle;
            button.Bounds = nodeDesc.Bounds;
            button.Click += delegate { Execute(_executer as IButtonActionExecuterBase); };
            return button;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription desc, int nColumnIndex)
        {
            return true;
        }

        public string GetStringRepresentation(IPropertyViewNodeDescription desc, int nColumnIndex)
        {
            return _stTitle;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription desc, int nColumnIndex, Graphics g)
        {
            return TextRenderer.MeasureText(g, _stTitle ?? string.Empty, desc.Font).Width + 8;
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription desc, int nColumnIndex, Graphics g)
        {
            return desc.Bounds;
        }

        public void DrawCell(IPropertyViewNodeDescription desc, int nColumnIndex, Graphics g)
        {
            ButtonRenderer.DrawButton(g, desc.Bounds, _stTitle, desc.Font, false, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
        }
    }
}
