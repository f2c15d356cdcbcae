// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AbstractSymbolConfigLeafTreeTableNode
    {
        public virtual bool SetCheckStateRecursively(System.Windows.Forms.CheckState newState, PELTELOR.ElreVia.Core.ChildFirstUpdateSet notifiedParents, PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.SetCheckBoxBackup> oldStateBackup) { throw new System.NotImplementedException(); }

        public virtual System.Drawing.Icon Icon { get; set; }

        public virtual bool CheckBoxEnabled { get; set; }

        public virtual bool CheckBoxPresent { get; set; }

        protected virtual bool IsVisible { get; set; }

        public virtual void SetValue(int nColumnIndex, object value) { }

        public virtual string GetToolTipText(int nColumnIndex) { throw new System.NotImplementedException(); }

        public virtual object GetValue(int nColumnIndex) { throw new System.NotImplementedException(); }

        public virtual bool IsEditable(int nColumnIndex) { throw new System.NotImplementedException(); }

        public virtual bool CheckStateAsWildCard { get; set; }

        public string Name { get; set; }

        public PELTELOR.ElreVia.Core.IInternalParent InternalParent { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IModel Model { get; set; }

        public object HasHiddenExistingChildren { get; set; }

        public PELTELOR.ElreVia.Core.INodeColor NodeColor { get; set; }

        public void RaiseNodeChanged()
        {
            throw new System.NotImplementedException();
        }

        protected AbstractSymbolConfigLeafTreeTableNode(PELTELOR.ElreVia.Core.SymbolConfigPouTreeTableNode parent, string stName)
        {
        }
        public System.Drawing.Color Color { get; set; }

        public object Parent { get; set; }
    }
}
