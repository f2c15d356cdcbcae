/*
 * Turns a list of licenses into a flat, read-only, single-column tree table. LicenseModel adds one
 * column, drops redundant unavailable entries, and adds one root node per remaining license. Each
 * LicenseNode wraps one ILicenseInfo. Its GetValue supplies the state icon and license name for
 * the table cell. Its string properties format the license fields for display, using Strings.NA
 * when a value is missing, zero or unset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeMeter;
using ContainerList = System.Collections.Generic.List<PELTELOR.ElreVia.CodeMeter.ILicenseInfo>;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    #region LicenseModel
    /// <summary>
    /// Simplified tree table model.
    /// </summary>
    internal class LicenseModel : AbstractTreeTableModel
    {
        /// <summary>
        /// A null list leaves the model with its column and no rows.
        /// </summary>
        internal LicenseModel(IList<LicenseItem> licenses)
        {
            // first column
            UnderlyingModel.AddColumn(string.Empty,
                HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            //remove dublicated licenses
            if (licenses != null)
            {
                // The copy is filtered so the caller's list is not modified.
                List<LicenseItem> filteredLicenses = new List<LicenseItem>(licenses);
                // Walking backwards lets RemoveAt(i) run without shifting entries not yet visited.
                // For example, with [X NotAvailable, X Ok] sharing FirmCode and ProductCode, i=1
                // is skipped and i=0 finds j=1, leaving [X Ok]. Two NotAvailable entries with no
                // available match are both kept.
                for (int i = filteredLicenses.Count - 1; i >= 0; i--)
                {
                    if (filteredLicenses[i].State == LicenseState.NotAvailable)
                    {
                        for (int j = 0; j < filteredLicenses.Count; j++)
                        {
                            // Comparing an entry with itself never matches, because it must also
                            // have a state other than NotAvailable.
                            if (filteredLicenses[j].FirmCode == filteredLicenses[i].FirmCode &&
                                filteredLicenses[j].ProductCode == filteredLicenses[i].ProductCode &&
                                filteredLicenses[j].State != LicenseState.NotAvailable)
                            {
                                // The break is needed: once index i is removed, it must not be
                                // read again.
                                filteredLicenses.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
                foreach (LicenseItem license in filteredLicenses)
                {
                    UnderlyingModel.AddRootNode(new LicenseNode(license));
                }
            }
        }
    }
    #endregion

    #region LicenseNode
    /// <summary>
    /// A license might contain more than one Feature i.e more than one 
    /// container. Here we just consider one feature i.e. one container.
    /// </summary>
    internal class LicenseNode : ITreeTableNode
    {
        #region Members
        /// <summary>
        /// The icons are loaded once per type and shared by every node.
        /// </summary>
        private static readonly Bitmap LICENSE_OK = Strings.Lic_Ok;
        private static readonly Bitmap LICENSE_INVALID = Strings.Lic_Invalid;
        private static readonly Bitmap LiICENSE_NOT_AVAILABLE = Strings.Lic_NotAvailable;

        private ILicenseInfo _license;
        #endregion

        #region Construction
        /// <summary>
        /// Null is rejected here, so every property below can read _license without a check.
        /// </summary>
        internal LicenseNode(ILicenseInfo license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("license");
            }
            _license = license;
        }
        #endregion

        #region Properties
        internal string Name
        {
            get { return _license.Name ?? Strings.NA; }
        }

        internal string Company
        {
            get { return _license.Company ?? Strings.NA; }
        }

        internal string FirmCode
        {
            get { return _license.FirmCode.ToString(); }
        }

        internal string ProductCode
        {
            get { return _license.ProductCode.ToString(); }
        }

        internal string FeatureMap
        {
            get 
            {
                // Values not above zero show as NA. Other values are formatted as hex padded to
                // four digits, so 26 becomes "001A".
                if (_license.FeatureMap > 0)
                {
                    return string.Format("{0:X4}", _license.FeatureMap);
                }
                return Strings.NA;
            }
        }

        internal string Description
        {
            get { return _license.Description ?? Strings.NA; }
        }

        internal string ExpirationTime
        {
            get 
            {
                // DateTime.MinValue marks an unset time. Set times use the current culture's
                // default format.
                if (_license.ExpirationTime != DateTime.MinValue)
                {
                    return _license.ExpirationTime.ToString();
                }
                return Strings.NA;
            }
        }
        internal string ActivationTime
        {
            get 
            {
                if (_license.ActivationTime != DateTime.MinValue)
                {
                    return _license.ActivationTime.ToString();
                }
                return Strings.NA;
            }
        }

        internal string UsagePeriod
        {
            get 
            {
                // For example, 30 is shown as "30 " followed by the Strings.Days text.
                if (_license.UsagePeriod > 0)
                {
                    return string.Format("{0} {1}", _license.UsagePeriod, Strings.Days);
                }
                return Strings.NA;
            }
        }

        internal string Quantity
        {
            get 
            {
                uint quantity;
                string quantityUnit;

                // The quantity and unit are used only when GetQuantity reports them as available.
                // A quantity of 5 then shows as "5 (unit)".
                bool qtyAvailable = _license.GetQuantity(out quantity, out quantityUnit);
                if (qtyAvailable)
                {
                    return string.Format("{0} ({1})", quantity, quantityUnit);
                }
                return Strings.NA;
            }
        }

        internal string UnitCounter
        {
            get 
            {
                if (_license.UnitCounter > 0)
                {
                    return _license.UnitCounter.ToString();
                }
                return Strings.NA;
            }
        }

        internal string ActivationUrl
        {
            get
            {
                // Unlike the other properties, this passes the value through unchanged, with no NA
                // fallback.
                return _license.ActivationUrl;
            }
        }

        #endregion

        #region ITreeTableNode Members
        /// <summary>
        /// Every node is a childless root, so the child and parent members return empty results: 0,
        /// null and -1.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // The model defines only column 0, so any other index means a caller error and throws.
            if (nColumnIndex != 0)
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            Image image;
            // Any state other than Ok or Invalid, including values this switch does not list, gets
            // the not-available icon.
            switch (_license.State)
            {			
                case LicenseState.Ok:
                    image = LICENSE_OK;                            
                    break;
                case LicenseState.Invalid:
                    image = LICENSE_INVALID;                            
                    break;
                case LicenseState.NotAvailable:
                default:
                    image = LiICENSE_NOT_AVAILABLE;
                    break;
            }
            // The cell takes the name directly from the license, not from the Name property, so a
            // null name is not replaced by NA here.
            return new IconLabelTreeTableViewCellData(image, _license.Name);
        }

        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Nodes are read-only. IsEditable always returns false, so the no-op SetValue and
        /// SwapChildren below leave the data unchanged.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // do nothing
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // do nothing
        }
        #endregion
    }
    #endregion
}
