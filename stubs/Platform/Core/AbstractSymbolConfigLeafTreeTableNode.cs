// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class AbstractSymbolConfigLeafTreeTableNode
    {
        public virtual bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup) { throw new NotImplementedException(); }

        public virtual System.Drawing.Icon Icon { get; set; }

        public virtual bool CheckBoxEnabled { get; set; }

        public virtual bool CheckBoxPresent { get; set; }

        protected virtual bool IsVisible { get; set; }

        public virtual void SetValue(int nColumnIndex, object value) { }

        public virtual string GetToolTipText(int nColumnIndex) { throw new NotImplementedException(); }

        public virtual object GetValue(int nColumnIndex) { throw new NotImplementedException(); }

        public virtual bool IsEditable(int nColumnIndex) { throw new NotImplementedException(); }

        public virtual bool CheckStateAsWildCard { get; set; }

        public string Name { get; set; }

        public IInternalParent InternalParent { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IModel Model { get; set; }

        public object HasHiddenExistingChildren { get; set; }

        public INodeColor NodeColor { get; set; }

        public void RaiseNodeChanged()
        {
            throw new NotImplementedException();
        }

        protected AbstractSymbolConfigLeafTreeTableNode(SymbolConfigPouTreeTableNode parent, string stName)
        {
        }
        public Color Color { get; set; }

        public object Parent { get; set; }
    }
}
