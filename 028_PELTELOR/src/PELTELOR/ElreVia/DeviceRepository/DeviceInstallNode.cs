using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// A tree node displayed in the device install view.
    /// </summary>
    class DeviceInstallNode : ITreeTableNode
    {
        /// <summary>
        /// Loaded once per process through the resource manager; GetValue makes a fresh bitmap from
        /// the handle on every call.
        /// </summary>
        public static readonly Icon WARNING_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.InfoWarning.ico");
        public static readonly Icon ERROR_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.Error.ico");
        public static readonly Icon INFORMATION_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.Info.ico");

        /// <summary>
        /// Holds only DeviceInstallNode instances; GetValue casts every child to that type while
        /// looping.
        /// </summary>
        private LList<ITreeTableNode> _children = new LList<ITreeTableNode>();
        private ITreeTableNode _parent;
        string _stName;
        string _stToolTip;
        ElreVia.DeviceObject.DeviceDescriptionMessageSeverity _severity;

        /// <summary>
        /// Creates an instance.
        /// </summary>
        /// <param name="parent">The node's parent.</param>
        /// <param name="stName">The node's name.</param>
        /// <param name="stTooltip">The node's tooltip.</param>
        /// <param name="severity">The node's severity.</param>
        public DeviceInstallNode(DeviceInstallNode parent, string stName, string stTooltip, ElreVia.DeviceObject.DeviceDescriptionMessageSeverity severity)
        {
            // A root node keeps a null parent and is not added anywhere; the model registers it as
            // a root instead.
            if (parent != null)
            {
                _parent = parent;
                // Attaching happens inside the constructor, so a child is visible in its parent
                // before name, tooltip and severity are set.
                parent.AddChild(this);
            }
            _stName = stName;
            _stToolTip = stTooltip;
            _severity = severity;
        }
        
        /// <summary>
        /// Adds a child to this node.
        /// </summary>
        /// <param name="node">The child node.</param>
        public void AddChild(DeviceInstallNode node)
        {
            _children.Add(node);
        }

        #region ITreeTableNode Members
        /// <summary>
        /// Number of children.
        /// </summary>
        public int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// A child node.
        /// </summary>
        /// <param name="nIndex">Index of the child node.</param>
        /// <returns>The child node.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// The index of a child.
        /// </summary>
        /// <param name="node">The child.</param>
        /// <returns>The index.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Value for the given column. This node is read-only.
        /// </summary>
        /// <param name="nColumnIndex">The column.</param>
        /// <returns>The value.</returns>
        public object GetValue(int nColumnIndex)
        {
            // Set icon for node according to severity.
            Image img = null;
            // Severities other than these three leave the image null unless a child supplies one.
            switch (_severity)
            {
                case DeviceDescriptionMessageSeverity.Error:
                    img = Bitmap.FromHicon(ERROR_ICON.Handle);
                    break;

                case DeviceDescriptionMessageSeverity.Information:
                    img = Bitmap.FromHicon(INFORMATION_ICON.Handle);
                    break;

                case DeviceDescriptionMessageSeverity.Warning:
                    img = Bitmap.FromHicon(WARNING_ICON.Handle);
                    break;
            }

            // check all children for severity -> show icon of greatest severity
            if (ChildCount > 0)
            {
                // Only direct children are checked, not grandchildren. An Error child wins at
                // once; a Warning child replaces the icon unless this node itself is an Error. A
                // node of severity Information with one Warning child therefore shows the warning
                // icon.
                foreach (DeviceInstallNode node in _children)
                {
                    if (node._severity == DeviceDescriptionMessageSeverity.Error)
                    {
                        // Error is the greatest severity -> no need to check children
                        img = Bitmap.FromHicon(ERROR_ICON.Handle);
                        break;
                    }
                    else if (node._severity == DeviceDescriptionMessageSeverity.Warning
                        && _severity != DeviceDescriptionMessageSeverity.Error)
                    {
                        img = Bitmap.FromHicon(WARNING_ICON.Handle);
                    }
                }
            }

            // A new cell object and bitmap are built on every call; the column index is ignored
            // because the model has one column.
            return new RepositoryIconLabelTreeTableViewCellData(img, _stName, _stToolTip);
        }

        /// <summary>
        /// Whether this node possesses any children.
        /// </summary>
        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        /// <summary>
        /// Whether the specific column of this node is editable or not.
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>Whether the column is editable or not.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// The node's parent.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// The node's severity.
        /// </summary>
        public ElreVia.DeviceObject.DeviceDescriptionMessageSeverity Severity
        {
            get { return _severity; }
            // Changing the severity raises no event; the icon only updates once the view asks for
            // the value again.
            set { _severity = value; }
        }

        /// <summary>
        /// Sets the value for a column. This node is read-only!
        /// </summary>
        /// <param name="nColumnIndex">The column index.</param>
        /// <param name="value">The value.</param>
        public void SetValue(int nColumnIndex, object value)
        {
        }

        /// <summary>
        /// Swaps two children.
        /// </summary>
        /// <param name="nIndex1">Index of the first child.</param>
        /// <param name="nIndex2">Index of the second child.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
