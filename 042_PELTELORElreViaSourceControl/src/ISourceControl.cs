/*
 * Declares the contract for a source-control provider: a connection target of host, port and
 * location set through Setup, checks for connection and project existence, binding of objects
 * identified by Guid, and per-object operations such as checkout, checkin, version history,
 * versions and differences. Nearly every operation reports its outcome as a bool. Two events,
 * BindingChanged and OwnerChanged, share one delegate whose arguments carry the affected Guids.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedInterface]
    public interface ISourceControl
    {
        void Setup(string stHost, int nPort, string stLocation);
        string Host { get; }
        int Port { get; }
        string Location { get; }
        bool IsConnected(bool bReportErrors);
        bool IsConnected(string stHost, int nPort, bool bReportErrors);
        bool IsProjectExisting();
        bool CreateProject();
        bool UseSourceControl { get; set; }
        bool AutomaticActionsEnabled { get; set; }
        /// <summary>
        /// The method argument picks one of three handling choices, and the result tells which of
        /// five outcomes happened, including Cancelled.
        /// </summary>
        UpdateLocalBindingInformationResult UpdateLocalBindingInformation(UpdateLocalBindingInformationMethod method, string stVersion);
        Guid[] GetBoundObjects();
        ISourceControlBinding GetBinding(Guid objectGuid);
        /// <summary>
        /// The bool carries the checkout state, and the out parameters give the user name and a
        /// flag tied to the current user.
        /// </summary>
        bool IsCheckedOut(Guid objectGuid, out string stUser, out bool bCheckedOutToMe);
        /// <summary>
        /// Each params overload accepts one Guid, several Guids, or a ready-made array.
        /// </summary>
        bool Bind(params Guid[] objectGuids);
        bool Bind(string stHost, int nPort, string stLocation, bool bRecurseAndKeepStructure, params Guid[] objectGuids);
        bool Unbind(params Guid[] objectGuids);
        bool GetLatestVersion(params Guid[] objectGuids);
        bool GetLatestVersionAll();
        bool AddAndBind(ISVNode svNode, string stHost, int nPort, string[] objectNames, string[] objectTypes);
        bool Checkout(params Guid[] objectGuids);
        bool Checkin(params Guid[] objectGuids);
        bool UndoCheckout(params Guid[] objectGuids);
        bool ShowVersionHistory();
        bool ShowVersionHistory(Guid objectGuid);
        bool ShowVersion(Guid objectGuid, string stVersion);
        /// <summary>
        /// This overload takes an explicit binding instead of looking one up from the Guid.
        /// </summary>
        bool ShowVersion(ISourceControlBinding binding, Guid objectGuid, string stVersion);
        bool GetVersion(Guid objectGuid, string stVersion);
        bool ResetVersion(Guid objectGuid, string stVersion);
        bool ShowDifferences(Guid objectGuid, string stLeftVersion, string stRightVersion);
        bool Label();
        bool RefreshStatus(params Guid[] objectGuids);
        bool Login();
        bool ExistsFolder(string stHost, int nPort, string stFolder);
        string[] BrowseFolders(string stHost, int nPort, string stFolder);
        /// <summary>
        /// Results come back in two out arrays, one of names and one of types.
        /// </summary>
        void BrowseObjects(string stHost, int nPort, string stFolder, out string[] childObjectNames, out string[] childObjectTypes);
        bool DoesFolderContainProject(string stHost, int nPort, string stFolder);
        string GetObjectTypeDescription(string stHost, int nPort, string stObjectType);
        event SourceControlStateChangedEventHandler BindingChanged;
        event SourceControlStateChangedEventHandler OwnerChanged;
    }
}
