/*
 * Shows one device download item as a read-only, childless row in a tree table with three columns:
 * a check icon with the device name, the localized download state, and the item's download URLs.
 * The check flag is stored on the node, starts set, and changes only through Checked. Every
 * GetValue call reads the item's current DownloadState and URLs, so the row shows the latest
 * progress without being rebuilt.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    public class DevicesDownloadNode : ITreeTableNode
    {
        public DevicesDownloadNode(ITreeTableModel model, DeviceDownloadItem device)
        {
            _model = model;
            _device = device;
            // New rows start checked.
            _bChecked = true;
        }

        public DeviceDownloadItem Device
        {
            get
            {
                return _device;
            }
        }

        public bool Checked
        {
            get
            {
                return _bChecked;
            }
            set
            {
                _bChecked = value;
            }
        }

        #region ITreeTableNode Members
        /// <summary>
        /// Rows are leaves: there are no children, GetChild always throws, and GetIndex always
        /// returns -1.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
			{
				// The icon follows the check flag, and the label is the item's ToString().
				return new IconLabelTreeTableViewCellData(_bChecked ? IMAGE_CHECKED : IMAGE_UNCHECKED, _device.ToString());
            }
            else if (nColumnIndex == 1)
            {
                switch (_device.DownloadState)
                {
                    case DevicesDownloadState.Pending:
                        return Strings.DeviceDownloadStatePending;
                    case DevicesDownloadState.Downloading:
                        return Strings.DeviceDownloadStateDownloading;
                    case DevicesDownloadState.DownloadFinished:
                        return Strings.DeviceDownloadStateDownloadFinished;
                    case DevicesDownloadState.DownloadError:
                        return Strings.DeviceDownloadStateDownloadError;
                    case DevicesDownloadState.Installing:
                        return Strings.DeviceDownloadStateInstalling;
                    case DevicesDownloadState.InstallationFinished:
                        return Strings.DeviceDownloadStateInstallationFinished;
                    case DevicesDownloadState.InstallationError:
                        return Strings.DeviceDownloadStateInstallationError;
                    case DevicesDownloadState.Canceled:
                        return Strings.DeviceDownloadStateCanceled;
                    case DevicesDownloadState.FileNotFound:
                        return Strings.DeviceDownloadStateFileNotFound;
                    default:
                        // Any state not listed here shows an empty cell.
                        return string.Empty;
                }
            }
            else if (nColumnIndex == 2)
            {
                // URLs are joined with CRLF. A null URL adds nothing, but its separator is kept,
                // so entries u1, null, u3 give "u1\r\n\r\nu3".
                string stDownloadUrls = string.Empty;
                for (int i = 0; i < _device.DownloadInfo.Length; i++)
                {
                    if (_device.DownloadInfo[i].DownloadUrl != null)
                    {
                        stDownloadUrls += _device.DownloadInfo[i].DownloadUrl;
                    }
                    if (i < (_device.DownloadInfo.Length - 1))
                    {
                        stDownloadUrls += "\r\n";
                    }
                }
                return stDownloadUrls;
            }
            else
            {
				// Only columns 0 to 2 exist.
				throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Any edit attempt throws; IsEditable returns false for every column.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }
        #endregion

        private ITreeTableModel _model;
        private DeviceDownloadItem _device;
        private bool _bChecked;
        /// <summary>
        /// Both images are created once from the icon handles and shared by all rows.
        /// </summary>
        private static readonly Image IMAGE_CHECKED = Bitmap.FromHicon(Strings.Checked.Handle);
        private static readonly Image IMAGE_UNCHECKED = Bitmap.FromHicon(Strings.Unchecked.Handle);
    }
}
