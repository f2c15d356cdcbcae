/*
 * Builds the non-leaf rows of a device repository tree table. The abstract base keeps an ordered
 * child list and handles child navigation and read-only editing for every group row. Subclasses
 * supply the parent link, the category or family the row stands for, and the value of the name
 * column. Category and family nodes build their row image once in the constructor, falling back to
 * the model's default icons. The miscellaneous node has no parent and builds its image and
 * localized label on each call. Category, family and description nodes implement IComparable by
 * name, so sibling rows of one kind can be sorted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Represents an intermediate group node in the device repository tree.
    /// This node may contain device categories or device families with their respective device descriptions.
    /// </summary>
    internal abstract class AbstractDeviceGroupNode : ITreeTableNode
    {
        /// <summary>
        /// Children are kept in insertion order, and GetIndex, GetChild and SwapChildren all use
        /// positions in this list; adding the same node twice is not rejected.
        /// </summary>
        private LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();

        protected AbstractDeviceGroupNode()
        {
        }

        /// <summary>
        /// Registers a new child node.
        /// </summary>
        /// <param name="node">The child node to add.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the new child node is <c>null</c>.
        /// </exception>
        public void AddChildNode(ITreeTableNode node)
        {
            // Rejecting null here means GetChild never hands a null row to the tree view.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            _childNodes.Add(node);
        }

        public void RemoveChildNode(ITreeTableNode node)
        {
            _childNodes.Remove(node);
        }

        #region Abstract Methods
        /// <summary>
        /// In every subclass in this file, at most one of DeviceCategory and DeviceFamily is
        /// non-null; the miscellaneous node returns null for both.
        /// </summary>
        public abstract IDeviceCategory DeviceCategory { get; }
        public abstract IDeviceFamily DeviceFamily { get; }
        /// <summary>
        /// Subclasses return the same field from ParentNode and from Parent; this property gives
        /// callers the group-node type without a cast.
        /// </summary>
        public abstract AbstractDeviceGroupNode ParentNode { get; }
        #endregion

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// Group rows are read-only: IsEditable returns false for every column, and a direct call
        /// throws.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is not editable.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _childNodes.IndexOf(node);
        }

        /// <summary>
        /// Swaps in place with no index check of its own, so both indexes must lie between 0 and
        /// ChildCount - 1.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode tmp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = tmp;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public abstract ITreeTableNode Parent { get; }

        #endregion
    }

    /// <summary>
    /// Row for a device category taken from the repository. Its image is resolved once, and it
    /// sorts by category name.
    /// </summary>
    internal class DefinedDeviceCategoryNode : AbstractDeviceGroupNode, IComparable
    {
        private AbstractDeviceGroupNode _parentNode;
        private IDeviceCategory _deviceCategory;
        private System.Drawing.Image _image = null;

        /// <summary>
        /// Only the category is required; parentNode is stored as given, so a null parent makes
        /// this a top-level row.
        /// </summary>
        public DefinedDeviceCategoryNode(AbstractDeviceGroupNode parentNode, IDeviceCategory deviceCategory)
        {
            if (deviceCategory == null)
            {
                throw new ArgumentNullException("deviceCategory");
            }

            _parentNode = parentNode;
            _deviceCategory = deviceCategory;

            // Determine the default device icon for the category that matches the node
            IntPtr hdefaultIcon = DeviceRepositoryModel.DEFAULT_ICON.Handle;
            // These fallback icons are used only when the category has no SmallIcon. Category code
            // 4098 picks the safety icon, codes 101033 and 101036 pick the safety IO icon, and any
            // other code keeps DEFAULT_ICON.
            if (deviceCategory.Category == 4098)
            {
                hdefaultIcon = DeviceRepositoryModel.DEFAULT_SAFETY_ICON.Handle;
            }
            if (deviceCategory.Category == 101033
                    || deviceCategory.Category == 101036)
            {
                hdefaultIcon = DeviceRepositoryModel.DEFAULT_SAFETYIO_ICON.Handle;
            }
            // Set the icon of the node
            _image = System.Drawing.Bitmap.FromHicon(_deviceCategory.SmallIcon != null
                                                     ? _deviceCategory.SmallIcon.Handle
                                                     : hdefaultIcon);
        }

        #region AbstractDeviceGroupNode Members

        public override IDeviceCategory DeviceCategory
        {
            get { return _deviceCategory; }
        }

        public override IDeviceFamily DeviceFamily
        {
            get { return null; }
        }

        public override AbstractDeviceGroupNode ParentNode
        {
            get { return _parentNode; }
        }

        /// <summary>
        /// Only the name column gets a cell object: the cached image, the category name and an
        /// empty tooltip. Every other column shows an empty string.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
            {
                return new RepositoryIconLabelTreeTableViewCellData(_image, _deviceCategory.Name, string.Empty);
            }
            return string.Empty;
        }

        public override ITreeTableNode Parent
        {
            get { return _parentNode; }
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Any argument that is not a DefinedDeviceCategoryNode, including null, throws
        /// ArgumentException. Names are compared ordinally ignoring case, so "io" and "IO" sort as
        /// equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            // By now, all the nodes in the child nodes are of the same sort, cast is safe
            DefinedDeviceCategoryNode node = obj as DefinedDeviceCategoryNode;
            if (node == null)
            {
                throw new ArgumentException();
            }
            return string.Compare(DeviceCategory.Name, node.DeviceCategory.Name, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }

    /// <summary>
    /// Parentless group row with neither a category nor a family. It is shown with the default icon
    /// and a localized label.
    /// </summary>
    internal class MiscellaneousDeviceCategoryNode : AbstractDeviceGroupNode
    {

        #region AbstractDeviceGroupNode Members

        public override DeviceObject.IDeviceCategory DeviceCategory
        {
            get { return null; }
        }

        public override DeviceObject.IDeviceFamily DeviceFamily
        {
            get { return null; }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
            {
                // A new bitmap and a fresh resource lookup are made on every call for the name
                // column; nothing is cached.
                return new RepositoryIconLabelTreeTableViewCellData(System.Drawing.Bitmap.FromHicon(DeviceRepositoryModel.DEFAULT_ICON.Handle),
                                                                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MiscellaneousCategoryName"),
                                                                    string.Empty);
            }
            return string.Empty;
        }

        public override ITreeTableNode Parent
        {
            get { return null; }
        }

        public override AbstractDeviceGroupNode ParentNode
        {
            get { return null; }
        }
        #endregion
    }

    #region DeviceFamilyNode
    /// <summary>
    /// Row for a device family. It mirrors DefinedDeviceCategoryNode but has no category-specific
    /// icon choice: the only fallback is DEFAULT_ICON.
    /// </summary>
    internal class DeviceFamilyNode : AbstractDeviceGroupNode, IComparable
    {
        private AbstractDeviceGroupNode _parentNode;
        private IDeviceFamily _deviceFamily;
        private System.Drawing.Image _image = null;

        /// <summary>
        /// Only the family is required; the parent may be null.
        /// </summary>
        public DeviceFamilyNode(AbstractDeviceGroupNode parentNode, IDeviceFamily deviceFamily)
        {
            if (deviceFamily == null)
            {
                throw new ArgumentNullException("deviceFamily");
            }

            _parentNode = parentNode;
            _deviceFamily = deviceFamily;

            _image = System.Drawing.Bitmap.FromHicon(_deviceFamily.SmallIcon != null
                                                     ? _deviceFamily.SmallIcon.Handle
                                                     : DeviceRepositoryModel.DEFAULT_ICON.Handle);
        }

        #region AbstractDeviceGroupNode Members

        public override IDeviceCategory DeviceCategory
        {
            get { return null; }
        }

        public override IDeviceFamily DeviceFamily
        {
            get { return _deviceFamily; }
        }

        public override AbstractDeviceGroupNode ParentNode
        {
            get { return _parentNode; }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
            {
                return new RepositoryIconLabelTreeTableViewCellData(_image, _deviceFamily.Name, string.Empty);
            }
            return string.Empty;
        }

        public override ITreeTableNode Parent
        {
            get { return _parentNode; }
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Ordering works like the category node: any other type throws ArgumentException, and
        /// names compare case-insensitively.
        /// </summary>
        public int CompareTo(object obj)
        {
            // By now, all the nodes in the child nodes are of the same sort, cast is safe
            DeviceFamilyNode node = obj as DeviceFamilyNode;
            if (node == null)
            {
                throw new ArgumentException();
            }
            return String.Compare(this.DeviceFamily.Name, node.DeviceFamily.Name, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Minimal IDeviceCategory for a sub-category row. It has category code 0, an empty description
    /// and no icons. It carries only a name and a parent guid.
    /// </summary>
    internal class SubCategoryCategory : DeviceObject.IDeviceCategory
    {
        string _stName;
        Guid _parentGuid;
        public SubCategoryCategory(string stName, Guid parentGuid)
        {
            _stName = stName;
            _parentGuid = parentGuid;
        }

        #region IDeviceCategory Members

        public int Category
        {
            get { return 0; }
        }

        public Guid ParentDeviceCategory
        {
            get { return _parentGuid; }
        }

        public string Name
        {
            get { return _stName; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        #endregion
    }

    /// <summary>
    /// Folder row that groups entries under a sub-category name. It has no family, and it has a
    /// category only when its parent has one.
    /// </summary>
    internal class SubCategoryNode : AbstractDeviceGroupNode
    {
        AbstractDeviceGroupNode _parentNode;
        string _stSubCategory;
        System.Drawing.Image _image;
        SubCategoryCategory _deviceCategory;

        /// <summary>
        /// _deviceCategory stays null when the parent is null or has no category, for example under
        /// a family or miscellaneous node. In that case DeviceCategory returns null.
        /// </summary>
        public SubCategoryNode(AbstractDeviceGroupNode parentNode, string stSubCategory)
        {
            _parentNode = parentNode;
            _stSubCategory = stSubCategory;
            _image = System.Drawing.Bitmap.FromHicon(DeviceRepositoryModel.FOLDER_ICON.Handle);
            if (parentNode != null && parentNode.DeviceCategory != null)
            {
                // The synthetic category takes its ParentDeviceCategory guid from the parent
                // node's category's own ParentDeviceCategory.
                _deviceCategory = new SubCategoryCategory(stSubCategory, parentNode.DeviceCategory.ParentDeviceCategory);
            }
        }

        public override AbstractDeviceGroupNode ParentNode
        {
            get { return _parentNode; }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
            {
                return new RepositoryIconLabelTreeTableViewCellData(_image, _stSubCategory, string.Empty);
            }
            return string.Empty;
        }

        public override ITreeTableNode Parent
        {
            get { return _parentNode; }
        }

        public override DeviceObject.IDeviceCategory DeviceCategory
        {
            get
            {
                return _deviceCategory;
            }
        }

        public override DeviceObject.IDeviceFamily DeviceFamily
        {
            get { return null; }
        }

        public string SubCategory
        {
            get { return _stSubCategory; }
        }
    }
}
