/*
 * Common base for the EtherCAT connector editors: it keeps the editor frame and connector id that
 * the frame assigns, resolves the hosting device from them, and tells whether an application below
 * that device is logged in. Assigning a frame subscribes to the online manager's login and logout
 * events, which go to virtual handlers that subclasses override; assigning null removes those
 * subscriptions. It supplies no pages and an empty Reload and Save. GetConnectorMaster climbs the
 * I/O provider tree to the enclosing master connector.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Ethercat
{
    class EthercatBaseEditor : IConnectorEditor, IBaseDeviceEditor
    {
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        private XMLFileHelper _helper;

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                // Null is the detach signal: both handlers are removed and the stored frame is
                // kept, not overwritten. A new delegate instance still matches, because delegates
                // compare equal by target and method.
                if (value == null)
                {
                    APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
                    APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
                    return;
                }
                _ParentFrame = value;
                APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
                APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get
            {
                // Always true, so the frame hides its generic parameter editor; derived editors
                // supply their own pages instead.
                return true;
            }
        }

        public virtual IEditorPage[] Pages
        {
            get
            {
                return new IEditorPage[0];
            }
        }

        public virtual void Reload()
        {
        }

        public virtual void Save(bool bCommit)
        {
        }

        internal bool IsOnline
        {
            get
            {
                // True when OnlineState recorded an application id other than Guid.Empty, which
                // happens only when the search below found a logged-in application.
                return OnlineState.OnlineApplication != Guid.Empty;
            }
        }

        internal OnlineState OnlineState
        {
            get
            {
                // Searches two levels below the hosting device: first its direct sub-objects, then
                // each of their sub-objects. It returns the first one that is an application
                // object with a logged-in online application. Any exception during the walk is
                // swallowed and ends in the default state.
                try
                {
                    IMetaObject host = GetHost();
                    if (host != null)
                    {
                        IDeviceObject device = host.Object as IDeviceObject;
                        if (device != null && device.MetaObject != null)
                        {
                            foreach (Guid subGuid in device.MetaObject.SubObjectGuids)
                            {
                                IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, subGuid);
                                if (subStub != null)
                                {
                                    foreach (Guid appGuid in subStub.SubObjectGuids)
                                    {
                                        IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(device.MetaObject.ProjectHandle, appGuid);
                                        // Only stubs whose object type implements
                                        // IApplicationObject are looked up in the online manager;
                                        // all other children are skipped.
                                        if (appStub != null && typeof(IApplicationObject).IsAssignableFrom(appStub.ObjectType))
                                        {
                                            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid);
                                            if (onlineApp != null && onlineApp.IsLoggedIn)
                                            {
                                                OnlineState state = new OnlineState();
                                                state.OnlineApplication = appGuid;
                                                return state;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                return default(OnlineState);
            }
        }

        internal IMetaObject GetHost()
        {
            // Each missing link yields null instead of an exception: no frame, a connector that is
            // not an IConnector3, no host device, or no meta object.
            if (ConnectorEditorFrame == null)
                return null;
            IConnector3 connector = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IConnector3;
            if (connector == null)
                return null;
            IDeviceObject device = connector.GetHost();
            if (device == null || device.MetaObject == null)
                return null;
            return device.MetaObject;
        }

        internal virtual void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
        }

        internal virtual void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
        }

        public XMLFileHelper XmlHelper
        {
            get
            {
                return _helper;
            }
            set
            {
                _helper = value;
            }
        }

        internal IConnector GetConnectorMaster()
        {
            // Expects ConnectorEditorFrame to be assigned; here only a missing connector gives
            // null.
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            if (connector == null)
                return null;
            // The walk starts at the connector's parent, so the connector itself is never
            // returned, even when it is a master. It climbs parent by parent, stops at the first
            // connector whose module type is the master type, and returns null after the root.
            for (IIoProvider provider = (connector as IIoProvider).Parent; provider != null; provider = provider.Parent)
            {
                if (provider is IConnector && (provider as IConnector).ModuleType == ETCConstants.MASTER_TYPE)
                    return provider as IConnector;
            }
            return null;
        }
    }
}
