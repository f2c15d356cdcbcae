/*
 * Ties a device's safety connector to two editor pages, one for SRDOs and one for their CRCs.
 * Reload reads the SRDOs stored in the connector's configuration and those in the object
 * dictionary built from the device's EDS file, applies EDS settings between the two lists, and
 * then builds both pages from them. A frame set on the editor is passed on to whichever pages
 * exist. Select maps a position identifier to a page, and Save delegates to the SRDO page. Pages,
 * Select and Save use fields that only Reload assigns, so Reload must run first.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class CANopenSafetyEditor : CANbusConnectorEditorBase, IDisposable
    {
        private CRCEditorPage _CRC_Page = null;
        /// <summary>
        /// Created lazily by OD from the device behind the current frame and then kept for the
        /// editor's lifetime.
        /// </summary>
        private EDSFileHelper _eds = null;
        private RemoteDeviceSRDOPage _SRDO_Page = null;
        #region Constructors
        public CANopenSafetyEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {
        }
        #endregion
        #region Properties
        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            set
            {
                // The base is always updated, but the pages are null until Reload, so a frame set
                // earlier reaches them only through Reload.
                base.ConnectorEditorFrame = value;
                if (_SRDO_Page != null)
                    _SRDO_Page.ConnectorEditorFrame = value;
                if (_CRC_Page != null)
                    _CRC_Page.ConnectorEditorFrame = value;
            }
            get
            {
                return base.ConnectorEditorFrame;
            }
        }
        /// <summary>
        /// Returns ObjectDictionary created from the .eds-file associated to this's device
        /// </summary>
        public ObjectDictionary OD
        {
            get
            {
                if (_eds == null)
                {
                    IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    _eds = new EDSFileHelper(device.MetaObject);
                }
                // Every access builds a new object dictionary from the cached helper.
                return _eds.CreateObjectDirectory();
            }
        }
        public override IEditorPage[] Pages
        {
            get
            {
                ConnectorEditorFrame.GetConnector(ConnectorId, false);
                // Both entries are null until Reload has run.
                return new IEditorPage[] { _SRDO_Page, _CRC_Page };
            }
        }
        #endregion
        #region Methods
        #region IDisposable Members

        public void Dispose()
        { }

        #endregion

        public override void Reload()
        {
            SortedList<uint, SRDO> before = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromConfig(ConnectorEditorFrame.GetConnector(ConnectorId, false)));
            SortedList<uint, SRDO> after = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromOD(OD));
            // EDS settings are applied to the two lists before either page receives them.
            SRDOHelper.ApplyEDSSettings(before, after);

            _SRDO_Page = new RemoteDeviceSRDOPage();
            _SRDO_Page.ConnectorEditorFrame = ConnectorEditorFrame;
            _SRDO_Page.ConnectorId = ConnectorId;
            _SRDO_Page.Editor = this;
            _SRDO_Page.Reload(before, after);

            _CRC_Page = new CRCEditorPage();
            _CRC_Page.ConnectorEditorFrame = ConnectorEditorFrame;
            _CRC_Page.ConnectorId = ConnectorId;
            _CRC_Page.Editor = this;
            // The CRC page gets a copy because its Reload adds EDS-only SRDOs to the list it is
            // given, and those must not end up in the SRDO page's list. The copy is shallow, so
            // both pages share the same SRDO objects.
            _CRC_Page.Reload(new SortedList<uint, SRDO>(before), after);
        }
        public override IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // The upper bits select the page and the low 16 bits carry an SRDO communication
            // index. A match is possible only if POSID_SAFETY_SRDOPAGE has zero low bits. For
            // example, POSID_SAFETY_SRDOPAGE | 0x1301 yields nID 0x1301.
            if ((lPosition & ~0xFFFFL) == CANErrors.POSID_SAFETY_SRDOPAGE)
            {
                uint nID = (uint)(lPosition & 0xFFFF);
                if (nID > 0)
                {
                    // A hidden page cannot open properties yet, so the index is stored to be
                    // opened once the page is shown.
                    if (_SRDO_Page.IsHidden)
                    {
                        _SRDO_Page.OpenSRDOComIndex = nID;
                        _SRDO_Page.OpenSRDOProperties = true;
                    }
                    else
                    {
                        _SRDO_Page.TryOpenSRDOProperties(nID);
                    }
                }
                return this._SRDO_Page;
            }
            // The CRC page matches only the exact identifier and carries no index.
            if (lPosition == CANErrors.POSID_SAFETY_CRCPAGE)
                return this._CRC_Page;
            else
                return null;
        }

        public override void Save(bool bCommit)
        {
            // The CRC page is not saved here because its handlers write their changes to the
            // connector directly.
            _SRDO_Page.Save(bCommit);
        }
        #endregion
    }
}
