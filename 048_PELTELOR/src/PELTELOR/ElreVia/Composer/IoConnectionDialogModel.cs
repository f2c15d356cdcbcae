/*
 * Backs an I/O connection dialog as a model: the view drives it through the ViewChanged methods
 * and listens to it through events. Initialize stores the editing context and the existing
 * connection, and puts that connection in the cache slot for its kind. It then selects that
 * connection's type, which recomputes the current connection, validates it and raises the error,
 * accept and unsupported-visibility events. Each connection kind keeps its own cached value, so
 * switching the type back and forth restores what was last entered for that kind. While any event
 * is being raised, view calls are ignored, so the view's echo of a model update cannot re-enter
 * the model.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
    internal class IoConnectionDialogModel : IIoConnectionDialogModel
    {
        /// <summary>
        /// Starts with the Missing type and empty cache slots; m_ioc keeps its default null until
        /// Initialize or a type change sets it.
        /// </summary>
        public IoConnectionDialogModel()
        {
            m_bDuringChange = false;

            m_gdApp = Guid.Empty;
            m_mio = null;
            m_iod = null;
            m_getToplevel = null;
            m_mrep = null;

            m_ct = EIoConnectionType.IOCTriv_Missing;
            m_ioChannel = null;
            m_ioExpression = null;
            m_ioDirectConnection = null;
            m_ioUnsupported = null;

            m_stErr = "";
        }


        #region IIoConnectionDialogModel Members

        /// <summary>
        /// Holds either the cached value for the selected kind or a fresh missing or void
        /// connection; it is null when the selected kind has no cached value yet.
        /// </summary>
        public IIoConnection Connection
        {
            get { return m_ioc; }
        }

        /// <summary>
        /// ioc and iod are dereferenced here and in Title, so neither may be null. The
        /// kind-specific property is set before ConnectionType because the ConnectionType setter
        /// reads that cache slot; in the reverse order, m_ioc would become null for a channel,
        /// expression or direct connection. For a missing or void connection no slot is filled, and
        /// m_ioc is replaced by a new instance of the same kind.
        /// </summary>
        public void Initialize(
            Guid gdApp,
            IModuleInstanceObject mio,
            IModuleIoDecl iod,
            IIoConnection ioc,
            GetToplevelInstances getToplevel,
            IModuleRepository mrep)
        {
            m_gdApp = gdApp;
            m_mio = mio;
            m_iod = iod;
            m_ioc = ioc;
            m_getToplevel = getToplevel;
            m_mrep = mrep;

            switch (m_ioc.ConnectionType)
            {
            case EIoConnectionType.IOCType_Channel:
                Channel = (IIoChannel)m_ioc;
                break;
            case EIoConnectionType.IOCType_Expression:
                Expression = (IIoExpression)m_ioc;
                break;
            case EIoConnectionType.IOCType_DirectConnection:
                DirectConnection = (IIoDirectConnection)m_ioc;
                break;
            case EIoConnectionType.IOCType_Unsupported:
                Unsupported = (IIoUnsupportedConnection)m_ioc;
                break;
            }
            ConnectionType = m_ioc.ConnectionType;

            // The title depends only on m_iod, so it is raised once here and not again.
            OnTitleChanged();
        }

        public Guid ApplicationGuid
        {
            get { return m_gdApp; }
        }

        public IModuleInstanceObject ModuleInstance
        {
            get { return m_mio; }
        }

        public IModuleIoDecl IoDecl
        {
            get { return m_iod; }
        }

        /// <summary>
        /// Invokes the stored delegate on every call, so the list is fetched anew each time; before
        /// Initialize the delegate is null and the call throws.
        /// </summary>
        public IEnumerable<IModuleInstance> GetToplevel()
        {
            return m_getToplevel();
        }

        public IModuleRepository Repository
        {
            get { return m_mrep; }
        }

        /// <summary>
        /// Maps the selected type to the connection it yields, then revalidates and refreshes
        /// accept state and unsupported visibility. Example: the user picks Expression before
        /// entering one, so m_ioExpression is null, m_ioc becomes null, CheckForErrors keeps the
        /// old error text and AcceptEnabled reports false. TypeChanged is not raised here.
        /// </summary>
        private void HandleConnectionTypeChange()
        {
            switch (m_ct)
            {
            case EIoConnectionType.IOCType_Channel:
                m_ioc = m_ioChannel;
                break;
            case EIoConnectionType.IOCType_Expression:
                m_ioc = m_ioExpression;
                break;
            case EIoConnectionType.IOCType_DirectConnection:
                m_ioc = m_ioDirectConnection;
                break;
            case EIoConnectionType.IOCTriv_Missing:
                m_ioc = new IoMissingConnection();
                break;
            case EIoConnectionType.IOCTriv_Void:
                m_ioc = new IoVoidConnection();
                break;
            case EIoConnectionType.IOCType_Unsupported:
                m_ioc = m_ioUnsupported;
                break;
            }

            CheckForErrors();

            OnAcceptEnabledChanged();
            OnUnsupportedVisibleChanged();
        }

        /// <summary>
        /// Only channel, expression and direct connections go through IOH.CheckIo; unsupported
        /// connections get the fixed error text, and missing or void ones clear it. ErrorChanged is
        /// raised only when the text differs from the stored one, so repeated checks with the same
        /// result stay silent.
        /// </summary>
        private void CheckForErrors()
        {
            IProject proj = Common.PrimaryProject();
            int hProj = proj.Handle;

            // With no connection there is nothing to check, and the previous error text is kept.
            if (m_ioc == null)
                return;

            string stErr = m_stErr;
            switch (m_ct)
            {
            case EIoConnectionType.IOCType_Channel:
            case EIoConnectionType.IOCType_Expression:
            case EIoConnectionType.IOCType_DirectConnection:
                stErr = IOH.CheckIo(
                    hProj,
                    m_gdApp, m_mrep, m_mio, m_iod, m_ioc,
                    new Dictionary<string, string>(),
                    false);
                break;
            case EIoConnectionType.IOCType_Unsupported:
                stErr = Strings.Dlg_IOC_Err_UnsupportedConnection;
                break;
            case EIoConnectionType.IOCTriv_Missing:
            case EIoConnectionType.IOCTriv_Void:
            default:
                stErr = "";
                break;
            }
            if (stErr != m_stErr)
            {
                m_stErr = stErr;
                OnErrorChanged();
            }
        }

        /// <summary>
        /// Sets m_ct directly instead of through ConnectionType, so TypeChanged is not sent back to
        /// the view that reported the change.
        /// </summary>
        public void ViewChangedType(EIoConnectionType newType)
        {
            if (m_bDuringChange)
                return;

            m_ct = newType;

            HandleConnectionTypeChange();
        }

        /// <summary>
        /// Selecting the type through the setter makes the view's type selector follow the edit via
        /// TypeChanged. The view's resulting ViewChangedType call arrives while m_bDuringChange is
        /// set and is ignored.
        /// </summary>
        public void ViewChangedChannel(IIoChannel newChan)
        {
            if (m_bDuringChange)
                return;

            m_ioChannel = newChan;

            ConnectionType = EIoConnectionType.IOCType_Channel;
        }

        /// <summary>
        /// Same pattern as ViewChangedChannel, for the expression slot.
        /// </summary>
        public void ViewChangedExpression(IIoExpression newExp)
        {
            if (m_bDuringChange)
                return;

            m_ioExpression = newExp;

            ConnectionType = EIoConnectionType.IOCType_Expression;
        }

        public void ViewChangedDirectConnection(IIoDirectConnection newConn)
        {
            if (m_bDuringChange)
                return;

            m_ioDirectConnection = newConn;

            ConnectionType = EIoConnectionType.IOCType_DirectConnection;
        }

        /// <summary>
        /// All events are raised through CallViewEvent, so handlers run with ViewChanged calls
        /// suppressed.
        /// </summary>
        public event EventHandlerTT<string> TitleChanged;
        public event EventHandlerTT<EIoConnectionType> TypeChanged;

        public event EventHandlerTT<IIoChannel> ChannelChanged;
        public event EventHandlerTT<IIoExpression> ExpressionChanged;
        public event EventHandlerTT<IIoDirectConnection> DirectConnectionChanged;
        public event EventHandlerTT<IIoUnsupportedConnection> UnsupportedConnectionChanged;

        public event EventHandlerTT<bool> UnsupportedConnectionVisibleChanged;

        public event EventHandlerTT<string> ErrorChanged;
        public event EventHandlerTT<bool> AcceptEnabledChanged;


        #endregion


        #region Propertys for view binding

        /// <summary>
        /// Any direction other than IO_Input is shown as output. The format takes the direction
        /// word first and the declaration's display name second.
        /// </summary>
        private string Title
        {
            get
            {
                string stType =
                    m_iod.Dir == EModuleIo.IO_Input
                        ? Strings.Dlg_IOC_Input
                        : Strings.Dlg_IOC_Output;
                return string.Format(
                    Strings.Dlg_IOC_Title_2,
                    stType,
                    m_iod.DisplayName);
            }
        }

        /// <summary>
        /// The setter raises TypeChanged before recomputing the connection, so the view learns the
        /// new type before the error and accept events that follow.
        /// </summary>
        private EIoConnectionType ConnectionType
        {
            get { return m_ct; }
            set
            {
                m_ct = value;

                OnConnectionTypeChanged();

                HandleConnectionTypeChange();
            }
        }

        /// <summary>
        /// These slot setters only store and notify; unlike ConnectionType they do not recompute
        /// m_ioc, and in this class they are set only from Initialize.
        /// </summary>
        private IIoChannel Channel
        {
            get { return m_ioChannel; }
            set
            {
                m_ioChannel = value;

                OnChannelChanged();
            }
        }

        private IIoExpression Expression
        {
            get { return m_ioExpression; }
            set
            {
                m_ioExpression = value;

                OnExpressionChanged();
            }
        }

        private IIoDirectConnection DirectConnection
        {
            get { return m_ioDirectConnection; }
            set
            {
                m_ioDirectConnection = value;

                OnDirectConnectionChanged();
            }
        }

        /// <summary>
        /// No view call replaces this slot, so choosing the unsupported type can only restore the
        /// connection the dialog was opened with.
        /// </summary>
        private IIoUnsupportedConnection Unsupported
        {
            get { return m_ioUnsupported; }
            set
            {
                m_ioUnsupported = value;

                OnUnsupportedChanged();
            }
        }

        private bool UnsupportedVisible
        {
            get { return m_ct == EIoConnectionType.IOCType_Unsupported; }
        }

        /// <summary>
        /// The type test keeps accept off for unsupported connections whatever the error text is.
        /// </summary>
        private bool AcceptEnabled
        {
            get
            {
                return
                    m_ioc != null &&
                    m_stErr == "" &&
                    m_ct != EIoConnectionType.IOCType_Unsupported;
            }
        }

        #endregion


        #region Helpers for view events


        private void OnTitleChanged()
        {
            CallViewEvent(TitleChanged, Title);
        }

        private void OnConnectionTypeChanged()
        {
            CallViewEvent(TypeChanged, ConnectionType);
        }

        private void OnChannelChanged()
        {
            CallViewEvent(ChannelChanged, Channel);
        }

        private void OnExpressionChanged()
        {
            CallViewEvent(ExpressionChanged, Expression);
        }

        private void OnDirectConnectionChanged()
        {
            CallViewEvent(DirectConnectionChanged, DirectConnection);
        }

        private void OnUnsupportedChanged()
        {
            CallViewEvent(UnsupportedConnectionChanged, Unsupported);
        }

        private void OnUnsupportedVisibleChanged()
        {
            CallViewEvent(UnsupportedConnectionVisibleChanged, UnsupportedVisible);
        }

        private void OnErrorChanged()
        {
            CallViewEvent(ErrorChanged, m_stErr);
        }

        private void OnAcceptEnabledChanged()
        {
            CallViewEvent(AcceptEnabledChanged, AcceptEnabled);
        }

        /// <summary>
        /// The flag is saved and restored rather than cleared, so an event raised from inside
        /// another handler does not end suppression early. The finally block restores it even when
        /// a handler throws. With no subscribers the flag is left untouched.
        /// </summary>
        private void CallViewEvent<T>(EventHandlerTT<T> ev, T arg)
        {
            if (ev != null)
            {
                bool bPrevDuringChange = m_bDuringChange;
                m_bDuringChange = true;
                try
                {
                    ev(this, new EventArgsT<T>(arg));
                }
                finally
                {
                    m_bDuringChange = bPrevDuringChange;
                }
            }
        }


        #endregion


        /// <summary>
        /// True while a view event is being raised; each ViewChanged method returns at once while
        /// it is set.
        /// </summary>
        private bool m_bDuringChange;

        private Guid m_gdApp;
        private IModuleInstanceObject m_mio;
        private IModuleIoDecl m_iod;
        private GetToplevelInstances m_getToplevel;
        private IModuleRepository m_mrep;

        /// <summary>
        /// Chosen from the per-kind slots below according to m_ct, or newly created for missing and
        /// void.
        /// </summary>
        private IIoConnection m_ioc;

        private EIoConnectionType m_ct;
        private IIoChannel m_ioChannel;
        private IIoExpression m_ioExpression;
        private IIoDirectConnection m_ioDirectConnection;
        private IIoUnsupportedConnection m_ioUnsupported;

        /// <summary>
        /// An empty string means no error, which is what AcceptEnabled tests for.
        /// </summary>
        private string m_stErr;
    }
}
