/*
 * Leaf row of the device repository tree for one device description and its optional repository
 * source. The row image is worked out lazily on the first name-column request and then cached. On
 * each such request, four repository status checks are also run to choose a warning image and
 * tooltip. The node never has children, so the child members return empty results or throw.
 * Sorting is by device name, then by version.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceRepository
{
    internal class DeviceDescriptionNode : ITreeTableNode, IComparable
    {
        private AbstractDeviceGroupNode _parentNode;
        private IDeviceDescription _deviceDescription;
        private IRepositorySource _source;
        private Image _image;

        #region Public Interface
        /// <summary>
        /// Only the description is required. A null source just leaves the source column empty.
        /// </summary>
        public DeviceDescriptionNode(AbstractDeviceGroupNode parentNode, IDeviceDescription deviceDescription, IRepositorySource source)
        {
            if (deviceDescription == null)
            {
                throw new ArgumentNullException("deviceDescription");
            }
            _parentNode = parentNode;
            _deviceDescription = deviceDescription;
            _source = source;
        }

        /// <summary>
        /// Every category is checked, and a later match overrides an earlier one: for categories
        /// [101033, 4098] the safety icon wins. The category-based icon is a fallback used only
        /// when DeviceInfo.Icon is null. DestroyIcon is called only when an icon was obtained, and
        /// only after the bitmap has been built from its handle.
        /// </summary>
        private void GetImage()
        {
            // Determine the default device icon for the category that matches the node
            IntPtr hdefaultIcon = DeviceRepositoryModel.DEFAULT_ICON.Handle;
            foreach (int category in _deviceDescription.DeviceInfo.Categories)
            {
                if (category == 4098)
                {
                    hdefaultIcon = DeviceRepositoryModel.DEFAULT_SAFETY_ICON.Handle;
                }
                if (category == 101033
                    || category == 101036)
                {
                    hdefaultIcon = DeviceRepositoryModel.DEFAULT_SAFETYIO_ICON.Handle;
                }
                if (category == 21)
                {
                    hdefaultIcon = DeviceRepositoryModel.DEFAULT_SAFETY_ICON.Handle;
                }
            }

            Icon ic = _deviceDescription.DeviceInfo.Icon;
            _image = System.Drawing.Bitmap.FromHicon(ic != null ? ic.Handle : hdefaultIcon);
            if (ic != null && _deviceDescription.DeviceInfo is IDeviceInfo3)
            {
                ((_deviceDescription.DeviceInfo as IDeviceInfo3)).DestroyIcon();
            }
        }

        /// <summary>
        /// The (managed) device description of this node.
        /// </summary>
        public IDeviceDescription DeviceDescription
        {
            get { return _deviceDescription; }
        }

        /// <summary>
        /// The source of the device description of this node.
        /// </summary>
        public IRepositorySource Source
        {
            get { return _source; }
        }

        /// <summary>
        /// The parent node in the device repository tree this node resides in.
        /// </summary>
        public AbstractDeviceGroupNode ParentNode
        {
            get { return _parentNode; }
        }
        #endregion

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
            {
                // The image is resolved once; later calls reuse _image.
                if (_image == null)
                {
                    GetImage();
                }

                Image addImg = null;
                string stToolTip = string.Empty;
                // These checks run on every call and are not cached. Each match overwrites the
                // tooltip, so the last matching check wins. For example, an outdated description
                // whose external converter is missing shows ExternalConverterMissing. All four
                // checks use the same warning image.
                if (APEnvironment.DeviceRepository.DevDescShouldReimport(_deviceDescription))
                {
                    stToolTip = Strings.DeviceOutdated;
                    addImg = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
                }
                if (APEnvironment.DeviceRepository.DevDescInvalid(_deviceDescription))
                {
                    // This replaces the two-character text sequence backslash-r in the resource
                    // string with a real line break.
                    stToolTip = Strings.DeviceInvalid.Replace("\\r", Environment.NewLine);
                    addImg = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
                }
                if (APEnvironment.DeviceRepository.ExternalConverterShouldReimport(_deviceDescription))
                {
                    stToolTip = Strings.ExternalConverterOutdated.Replace("\\r", Environment.NewLine);
                    addImg = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
                }
                if (APEnvironment.DeviceRepository.ExternalConverterInvalid(_deviceDescription))
                {
                    stToolTip = Strings.ExternalConverterMissing.Replace("\\r", Environment.NewLine);
                    addImg = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
                }

                RepositoryIconLabelTreeTableViewCellData cellData = new RepositoryIconLabelTreeTableViewCellData(_image, _deviceDescription.DeviceInfo.Name, stToolTip);
                if (addImg != null)
                {
                    cellData.AdditionalImage = addImg;
                }
                return cellData;
            }
            else if(nColumnIndex == DeviceRepositoryModel.COLIDX_VENDOR)
            {
                return _deviceDescription.DeviceInfo.Vendor;
            }	
            else if(nColumnIndex == DeviceRepositoryModel.COLIDX_VERSION)
            {
                // A parsable version is shown in its normalized Version.ToString form. If
                // ParseVersion returns null, the raw version string is shown unchanged.
                Version v = DeviceIdentification.ParseVersion(_deviceDescription.DeviceIdentification.Version);
                if(v != null)
                {
                    return v.ToString();
                }
                return _deviceDescription.DeviceIdentification.Version;
            }	
            else if(nColumnIndex == DeviceRepositoryModel.COLIDX_DESCRIPTION)
            {
                return _deviceDescription.DeviceInfo.Description;
            }	
            else if(nColumnIndex == DeviceRepositoryModel.COLIDX_SOURCE)
            {
                if (_source == null)
                {
                    return string.Empty;
                }
                return _source.RepositoryName;
            }
            return string.Empty;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// A leaf has no children, so no node is ever found.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// A leaf has nothing to swap, so this is a no-op.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// ChildCount is 0, so every index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parentNode; }
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Any argument that is not a DeviceDescriptionNode throws ArgumentException. Names compare
        /// ignoring case, and equal names fall back to version order.
        /// </summary>
        public int CompareTo(object obj)
        {
            // By now, all the nodes in the child nodes are of the same sort, cast is safe
            DeviceDescriptionNode node = obj as DeviceDescriptionNode;
            if (node == null)
            {
                throw new ArgumentException();
            }
            int nCompare = String.Compare(this.DeviceDescription.DeviceInfo.Name, node.DeviceDescription.DeviceInfo.Name, StringComparison.OrdinalIgnoreCase);
            if (nCompare == 0)
            {
                Version v1 = DeviceIdentification.ParseVersion(this.DeviceDescription.DeviceIdentification.Version);
                Version v2 = DeviceIdentification.ParseVersion(node.DeviceDescription.DeviceIdentification.Version);
                // Parsed versions compare numerically. If ParseVersion gives 1.10 and 1.9, the
                // result is 1, whereas an ordinal string comparison would put "1.10" before "1.9".
                if (v1 != null && v2 != null)
                {
                    if (v1 < v2)
                    {
                        nCompare = -1;
                    }
                    else if (v1 == v2)
                    {
                        nCompare = 0;
                    }
                    else
                    {
                        nCompare = 1;
                    }
                }
                else
                {
                    // If either version fails to parse, the raw strings are compared ordinally,
                    // ignoring case.
                    nCompare = string.Compare(this.DeviceDescription.DeviceIdentification.Version, 
                                              node.DeviceDescription.DeviceIdentification.Version, 
                                              StringComparison.OrdinalIgnoreCase);
                }
            }
            return nCompare;
        }
        #endregion
    }
}
