/*
 * Represents one toolbar as a root node whose children come from the toolbar's items, followed by
 * an append placeholder. It is shown with the popup-menu icon and the toolbar's default name,
 * which can be renamed in place. The model changes the child list only through InsertChild and
 * RemoveChildAt, at the same indexes it uses on Toolbar.Items. Renaming checks the label, stores
 * it on the toolbar and raises Changed through the owning model.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    #region ToolbarTreeTableNode

    internal class ToolbarTreeTableNode : ITreeTableNode
    {
        #region Class members
        /// <summary>
        /// This icon is loaded once for the type and shared by all toolbar nodes.
        /// </summary>
        private static Image IMAGE;
        #endregion //region Class members

        #region Instance members
        #region Declarations
        /// <summary>
        /// The owning model is kept so that a rename can raise the model's Changed event.
        /// </summary>
        private ToolbarTreeTableModel _model;
        private IToolbar _toolbar;
        private LList<ITreeTableNode> _childNodes;
        #endregion //region Declarations

        #region Properties
        /// <summary>
        /// Gets the toolbar this node belongs to.
        /// </summary>
        /// <remarks>
        /// The child nodes are filled by items of this toolbar.
        /// </remarks>
        internal IToolbar Toolbar
        {
            get { return _toolbar; }
        }
        #endregion //region Properties

        #region Constructors
        static ToolbarTreeTableNode ()
        {
            IMAGE = Bitmap.FromHicon (APEnvironment.Engine.ResourceManager.GetIcon (typeof (ToolbarTreeTableNode), "PELTELOR.ElreVia.PackageManagement.Resources.PopupMenu.ico").Handle);
        }

        internal ToolbarTreeTableNode(ToolbarTreeTableModel model, IToolbar toolbar)
        {
            if (model == null)
                throw new ArgumentNullException ("model");
            if (toolbar == null)
				throw new ArgumentNullException ("toolbar");

			_model = model;
			_toolbar = toolbar;
            _childNodes = new LList<ITreeTableNode> ();

			// An item that maps to no node is skipped, and from then on child indexes no longer
			// match item indexes.
			foreach (IToolbarItemBase item in _toolbar.Items) {
				ITreeTableNode node = ToolbarTreeTableModel.CreateTreeTableNode (this, item);
				if (node != null)
					_childNodes.Add (node);
			}

            // The placeholder is always added last, so ChildCount is at least 1 after
            // construction.
            _childNodes.Add (new EmptyForAppendTreeTableNode (this, false));
        }
        #endregion //region Constructors

        #region Methods
        internal void InsertChild (int index, ITreeTableNode node)
        {
            _childNodes.Insert (index, node);
        }

        internal void RemoveChildAt (int index)
        {
            _childNodes.RemoveAt (index);
        }
        #endregion //region Methods
        
        #region ITreeTableNode Members
        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _childNodes.IndexOf(node);
        }

        public object GetValue(int nColumnIndex)
        {
            // The toolbar must implement IToolbar2; otherwise the cast throws
            // InvalidCastException.
            return new IconLabelTreeTableViewCellData (IMAGE, ((IToolbar2)_toolbar).DefaultName);
        }

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public ITreeTableNode Parent
        {
            // A null parent marks this node as a root, and the model uses that to choose between
            // root-list and child-list operations.
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            IconLabelTreeTableViewCellData data = value as IconLabelTreeTableViewCellData;
			// A null value, a non-string label or an empty string is rejected with the localized
			// "name required" message, and the toolbar keeps its old name.
			if (data == null || !(data.Label is string) || string.IsNullOrEmpty ((string)data.Label))
                throw new ApplicationException(Resources.ToolbarNameRequired);

            ((IToolbar2)_toolbar).SetDefaultName ((string)data.Label);
            // The event carries a null parent and index -1, naming only this node as changed.
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }

        /// <summary>
        /// This does nothing; reordering goes through the model's Move instead.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion //region ITreeTableNode Members
        #endregion //region Instance members
    }
    #endregion //region ToolbarTreeTableNode
}
