/*
 * Supplies the editors for four connector kinds: CAN bus, CANopen manager, CANopen module and
 * CANopen remote device. The base class holds the parameter filter, connector id, frame and page
 * array that the host reads through IConnectorEditor. Each subclass builds its pages in Reload,
 * handing each page the frame and connector id (the manager and remote device editors also pass
 * themselves as Editor) before calling the page's own Reload. ConnectorEditorFrame must be set
 * before Reload, because the manager and remote device versions ask the frame for the associated
 * device first, and Save reaches pages that exist only after Reload.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Only the parameter filter is kept from the constructor arguments; the device object and
    /// connector passed in are not stored.
    /// </summary>
    public abstract class CANbusConnectorEditorBase : IConnectorEditor, IBaseDeviceEditor, IBaseDeviceEditor2
    {
        protected HideParameterDelegate _paramFilter;
        protected int _iConnectorId;

        protected IConnectorEditorFrame _parentFrame;
        protected UserControl _control;
        protected IEditorPage _page;
        protected IEditorPage[] _pages;


        public CANbusConnectorEditorBase(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;
        }


        public virtual IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _parentFrame;
            }
            set
            {
                // Assigning null is ignored, so the editor keeps the frame it had.
                if (value != null)
                {
                    _parentFrame = value;
                }
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }


        public int ConnectorId
        {
            get
            {
                return _iConnectorId;
            }
            set
            {
                _iConnectorId = value;
            }
        }

        public abstract void Reload();
        public abstract void Save(bool bCommit);

        public virtual IEditorPage[] Pages
        {
            get { return _pages; }
        }

        public virtual bool HideGenericEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Sets the single page shown by the base Select. A control that is not an IEditorPage
        /// leaves _page null inside a one-element array; a null control gives an empty page array.
        /// </summary>
        protected virtual void GeneralReload(UserControl control)
        {
            _control = control;
            if (control != null)
            {
                _page = _control as IEditorPage;
                _pages = new IEditorPage[] { _page };
            }
            else
            {
                _page = null;
                _pages = new IEditorPage[0];
            }
        }

        /// <summary>
        /// Only position 0 maps to a page; any other position yields null.
        /// </summary>
        public virtual IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            if (lPosition == 0)
                return _page;
            return null;
        }

        /// <summary>
        /// Returns 0 for every pair, so all positions compare as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            return 0;
        }
    }

    public class CANbusConnectorEditor : CANbusConnectorEditorBase
    {
        BusEditorPage _editor;

        public CANbusConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {
        }

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return base.ConnectorEditorFrame;
            }
            set
            {
                // The frame is stored first and then passed on to the page, if Reload has already
                // created it.
                base.ConnectorEditorFrame = value;
                if (_editor != null)
                    _editor.ConnectorEditorFrame = value;
            }
        }

        public override IEditorPage[] Pages
        {
            // Builds a new array on each read; before Reload its only element is null.
            get { return new IEditorPage[] { _editor }; }
        }

        /// <summary>
        /// GeneralReload is not called here, so _page stays null and the inherited Select returns
        /// null even for position 0.
        /// </summary>
        public override void Reload()
        {
            _editor = new BusEditorPage();
            _editor.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _editor.ConnectorId = this.ConnectorId;
            _editor.Reload();
        }

        public override void Save(bool bCommit)
        {
            //nothing to save, done in postSave, preSave
        }
    }

    public class CANopenMasterConnectorEditor : CANbusConnectorEditorBase
    {
        MasterEditorPage _editor;
        private StackFeatures _supportedStackFeatures; 

        public CANopenMasterConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {
        }

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return base.ConnectorEditorFrame;
            }
            set
            {
                base.ConnectorEditorFrame = value;
                if (_editor != null)
                    _editor.ConnectorEditorFrame = value;
            }
        }

        /// <summary>
        /// Reads the device from the frame, so the frame must already be set. StackFeatures is
        /// created before the page, so it is already in place when the page reloads with this
        /// editor as its Editor.
        /// </summary>
        public override void Reload()
        {
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            _supportedStackFeatures = new StackFeatures(device);

            _editor = new MasterEditorPage();
            _editor.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _editor.Editor = this;
            _editor.ConnectorId = this.ConnectorId;
            _editor.Reload();
            // Runs after the page has reloaded, making it the single entry of Pages and the page
            // returned by Select.
            GeneralReload(_editor);
        }

        public override void Save(bool bCommit)
        {
            _editor.Save(bCommit);
        }

        /// <summary>
        /// TrySelect is always called first, even for position 0. Position 0 matches whatever
        /// TrySelect returns.
        /// </summary>
        public override IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            if (_editor.TrySelect(lPosition, nLength) ||
                lPosition == 0)
                return _page;
            return null;
        }

        public StackFeatures SupportedStackFeatures
        {
            get
            {
                return _supportedStackFeatures;
            }
        }

    }

    public class CANopenModuleConnectorEditor : CANbusConnectorEditorBase
    {
        public CANopenModuleConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {

        }

        /// <summary>
        /// With a null control this editor has no pages, and Select returns null for every
        /// position.
        /// </summary>
        public override void Reload()
        {
            GeneralReload(null);
        }

        public override void Save(bool bCommit)
        {
           
        }
    }

    public class CANopenRemoteDeviceConnectorEditor : CANbusConnectorEditorBase, IDisposable
    {
        private RemoteDeviceEditorPage _RemoteDevicepage;
        private RemoteDeviceSDOPage _RemoteDevicesdopage;
        private RemoteDevicePDOPage _RemoteDevicePDOPage;  
        private EDSFileHelper _edshelper;
        private StackFeatures _supportedStackFeatures;
        /// <summary>
        /// Set either by the Pages getter from the host parameter set or through ExpertPDOSettings.
        /// </summary>
        bool _bExpertPDOSettings; 

        public CANopenRemoteDeviceConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
        {
        }

        public override IEditorPage[] Pages
        {
            // Each read re-reads the expert-settings host parameter. If it is missing or empty,
            // the flag keeps its previous value; text that bool.TryParse rejects sets it to false;
            // "True" sets it to true.
            get
            {
                IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (conn.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
                {
                    string value = ((IDataElement)conn.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS)).Value;
                    if (!string.IsNullOrEmpty(value))
                        bool.TryParse(value, out _bExpertPDOSettings);
                }
               
                // The pages appear in the order general, PDO, SDO, which differs from the order in
                // which Reload creates them.
                return new IEditorPage[] { _RemoteDevicepage, _RemoteDevicePDOPage, _RemoteDevicesdopage };
            }
        }

        public override IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // Position 0 selects the general page; the PDO and SDO pages are never returned here.
            if (lPosition == 0)
                return _RemoteDevicepage;
            return null;
        }

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return base.ConnectorEditorFrame;
            }
            set
            {
                base.ConnectorEditorFrame = value;
                
                if (_RemoteDevicepage != null)
                    _RemoteDevicepage.ConnectorEditorFrame = value;

                if (_RemoteDevicesdopage != null)
                    _RemoteDevicesdopage.ConnectorEditorFrame = value;

                if (_RemoteDevicePDOPage != null)
                    _RemoteDevicePDOPage.ConnectorEditorFrame = value;
            }
        }

        public virtual IEditorPage[] AllPages
        {
            get { return new IEditorPage[] { _RemoteDevicepage, _RemoteDevicePDOPage, _RemoteDevicesdopage }; }
        }

        /// <summary>
        /// Requires Reload to have run, since all three pages are used without null checks. Pages
        /// save in the order general, SDO, PDO.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _RemoteDevicepage.Save(bCommit);
            _RemoteDevicesdopage.Save(bCommit);
            _RemoteDevicePDOPage.Save(bCommit);
        }

        /// <summary>
        /// Each call rebuilds the EDS helper, stack features and all three pages. Any earlier page
        /// instances are replaced, not reused.
        /// </summary>
        public override void Reload()
        {
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            _edshelper = new EDSFileHelper(((IObject)device).MetaObject);
            _supportedStackFeatures = new StackFeatures(device);

            _RemoteDevicepage = new RemoteDeviceEditorPage();
            _RemoteDevicepage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _RemoteDevicepage.ConnectorId = this.ConnectorId;
            _RemoteDevicepage.Editor = this;
            _RemoteDevicepage.Reload();

            _RemoteDevicesdopage = new RemoteDeviceSDOPage();
            _RemoteDevicesdopage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _RemoteDevicesdopage.ConnectorId = this.ConnectorId;
            _RemoteDevicesdopage.Editor = this;
            _RemoteDevicesdopage.Reload();

            _RemoteDevicePDOPage = new RemoteDevicePDOPage();
            _RemoteDevicePDOPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
            _RemoteDevicePDOPage.ConnectorId = this.ConnectorId;
            _RemoteDevicePDOPage.Editor = this;
            _RemoteDevicePDOPage.Reload();
        }

        public StackFeatures SupportedStackFeatures
        {
            get
            {
                return _supportedStackFeatures;
            }
        }

        public bool ExpertPDOSettings
        {
            get
            {
                return _bExpertPDOSettings;
            }
            set
            {
                _bExpertPDOSettings = value;
            }
        }

        public EDSFileHelper EDSHelper
        {
            get
            {
                // Creates the helper lazily from the device's meta object if it is read before
                // Reload.
                if (_edshelper == null)
                {
                    _edshelper = new EDSFileHelper(((IObject)ConnectorEditorFrame.GetAssociatedDeviceObject(false)).MetaObject);
                }
                return _edshelper;
            }
        }

       
        public ObjectDictionary OD
        {
            get
            {
                // Each read calls CreateObjectDirectory again, so separate reads return the
                // results of separate calls.
                if (EDSHelper != null)
                    return EDSHelper.CreateObjectDirectory();

                return null;
            }
        }
		
		#region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }
}
