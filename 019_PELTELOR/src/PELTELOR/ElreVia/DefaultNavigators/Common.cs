/*
 * Supplies the static callbacks that navigator controls plug in. A filter callback decides whether
 * a tree entry is shown for a Filter value, and a rendering callback adjusts the entry's text,
 * colors, font style and decorating icons. Event handlers cover actions, selection, focus and
 * context menus. Filtering walks up the parent chain through the object manager to find hidden
 * ancestors and the root object, and the root's type classifies the entry as device, module
 * instance or other. The event handlers first copy the control's selected nodes into its project,
 * then may run or show the command identified by GUID_EDITOBJECT. Shared state is static: icons
 * loaded from embedded resources and a lazily computed mask of defined module status bits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.SourceControl;

namespace PELTELOR.ElreVia.DefaultNavigators
{
    /// <summary>
    /// Provides some common services used by different navigators.
    /// </summary>
    abstract class Common
    {
        /// <summary>
        /// Used as 4th parameter in calls to INavigatorControl.ShowFiltered.
        /// </summary>
        public static bool FilterCallback(INavigatorControl control, IMetaObjectStub mos, object data)
        {
            // Any data that is not a Filter, null included, becomes Filter.Undefined, which the
            // switch below treats like Filter.All unless HMICommon.IsHMIFilter accepts it.
            Filter filter =
                (null != data && data is Filter)
                ? (Filter)data
                : Filter.Undefined;

            Type t = mos.ObjectType;
            Debug.Assert(null != t);

            // Hiddenness is tested before anything else, so a hidden object, or any object below a
            // hidden ancestor, is filtered out whatever the filter or folder state.
            bool bIsHidden = IsHidden(mos);
            bool bFolder = typeof(IFolderObject).IsAssignableFrom(t);
                
            if (bIsHidden)
            {
                return false;
            }

            if (bFolder)
            {
                #region Folder
                // Folders are judged by the control's structured view, not by the type of their
                // root.
                IStructuredView view =
                    APEnvironment.ObjectMgr.GetStructuredView(
                    mos.ProjectHandle, control.StructuredViewGuid);
                Debug.Assert(null != view);

                ISVNode node = view.GetNode(mos.ObjectGuid);
                // Under an HMI filter, a folder without children is shown only if it was created
                // in this view, and a folder with children needs either a child matching the
                // filter or creation in this view.
                if (HMICommon.IsHMIFilter(filter) && (null != node))
                {
                    if (node.ChildCount == 0)
                    {
                        //allow display of empty Folder
                        if (!HMICommon.IsFolderCreatedInView(mos.ObjectGuid, control))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!HMICommon.HasChildsFromFilter(node, filter) && !HMICommon.IsFolderCreatedInView(mos.ObjectGuid, control))
                        {
                            return false;
                        }
                    }
                }
                // A folder is shown only if the view holds a node for it, so a missing node yields
                // false even when the HMI checks were skipped.
                return (null != view.GetNode(mos.ObjectGuid));
                #endregion
            }
            // Non-folder objects are classified by the type of their topmost ancestor, so
            // everything below a device counts as device content. Example: a POU under a device
            // gets bDevice true, so Filter.Devices shows it and Filter.POUs hides it.
            IMetaObjectStub mosDevice = GetRoot(mos);
            if (Guid.Empty != mos.ParentObjectGuid)
            {
                APEnvironment.ObjectMgr.GetMetaObjectStub(
                    mos.ProjectHandle,
                    mos.ParentObjectGuid);
            }
            Debug.Assert(null != mosDevice);

            Type tDevice = mosDevice.ObjectType;
            Debug.Assert(null != tDevice);

            bool bDevice = typeof(IDeviceObject).IsAssignableFrom(tDevice) || typeof(IDeviceObject).IsAssignableFrom(tDevice);
            bool bModuleInstance = typeof(IModuleInstanceObject).IsAssignableFrom(tDevice);
            // HMI filters bypass the switch and leave the decision to HMICommon, which receives
            // the root classification.
            if (HMICommon.IsHMIFilter(filter))
            {
                    return HMICommon.GetHMIFilterResult(filter, mos, bDevice, bModuleInstance);
            }
            switch (filter)
            {
            case Filter.Devices:
                return bDevice;
            case Filter.POUs:
                return (!bDevice && !bModuleInstance);
            // Filter values not listed here, Undefined included, show the object.
            default:
            case Filter.All:
                return true;
            }
        }

        /// <summary>
        /// Used as rendering callback of the navigators: objects excluded from build are grey,
        /// external implementations italic, the active application bold and, while logged in,
        /// shown with its state; the source control binding and the module status of a device
        /// each add a decorating icon.
        /// </summary>
        public static void RenderingCallback(INavigatorControl control, IMetaObjectStub mos, object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
        {
            // A null stub leaves every ref parameter unchanged.
            if (mos == null)
            {
                return;
            }
            if (IsExcludedFromBuild(mos))
            {
                foreColor = Color.Gray;
            }
            if (IsExternalImplementation(mos))
            {
                fontStyle |= FontStyle.Italic;
            }
            // Only application objects get the active-application bold style and the online
            // treatment.
            if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
                if (project != null && project.ActiveApplication == mos.ObjectGuid)
                {
                    fontStyle |= FontStyle.Bold;
                }
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(mos.ObjectGuid);
                if (app != null && app.IsLoggedIn)
                {
                    backColor = Color.LightGreen;
                    // Example: text "App" with application state S while logged in becomes "App
                    // [S]" on a light green background.
                    stText = string.Format("{0} [{1}]", stText, app.ApplicationState);
                }
            }
            // Icons already passed in by the caller are kept and come first; a null array starts
            // empty. The source control icon and then the module status icon are appended, so at
            // most two are added.
            System.Collections.Generic.List<Icon> icons = new System.Collections.Generic.List<Icon>(decoratingIcons ?? new Icon[0]);
            Icon icon = GetSourceControlIcon(mos);
            if (icon != null)
            {
                icons.Add(icon);
            }
            icon = GetModuleStatusIcon(mos);
            if (icon != null)
            {
                icons.Add(icon);
            }
            decoratingIcons = icons.ToArray();
        }

        /// <summary>
        /// The icon of the object's source control state, or null when it is not bound. A binding
        /// to another repository than the project's one is foreign.
        /// </summary>
        private static Icon GetSourceControlIcon(IMetaObjectStub mos)
        {
            // No icon when source control is absent or switched off, or when the object has no
            // binding.
            ISourceControl sc = APEnvironment.SourceControlOrNull;
            if (sc == null || !sc.UseSourceControl)
            {
                return null;
            }
            ISourceControlBinding binding = sc.GetBinding(mos.ObjectGuid);
            if (binding == null)
            {
                return null;
            }
            // A binding counts as foreign when any of host, port or location differs from the
            // source control's own settings.
            bool bForeign = binding.Host != sc.Host || binding.Port != sc.Port || binding.Location != sc.Location;
            string stUser;
            bool bCheckedOutToMe;
            // The result is one of six icons: foreign or own, each in one of three states: not
            // checked out, checked out to the current user, or checked out to someone else.
            if (!sc.IsCheckedOut(mos.ObjectGuid, out stUser, out bCheckedOutToMe))
            {
                return bForeign ? ICON_SOURCECONTROLBOUNDFOREIGN : ICON_SOURCECONTROLBOUND;
            }
            if (bCheckedOutToMe)
            {
                return bForeign ? ICON_SOURCECONTROLBOUNDFOREIGNCHECKEDOUTTOME : ICON_SOURCECONTROLBOUNDCHECKEDOUTTOME;
            }
            return bForeign ? ICON_SOURCECONTROLBOUNDFOREIGNCHECKEDOUTTOSBELSE : ICON_SOURCECONTROLBOUNDCHECKEDOUTTOSBELSE;
        }

        /// <summary>
        /// The icon of a device's module status as its first connector with a known status reports
        /// it, or null for other objects and when no status is known.
        /// </summary>
        private static Icon GetModuleStatusIcon(IMetaObjectStub mos)
        {
            // Returns null without a device controller or for non-device objects, before reading
            // the object.
            IDeviceController dc = APEnvironment.DeviceControllerOrNull;
            if (dc == null || !typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                return null;
            }
            // The full object is read through the object manager because only it exposes the
            // connectors.
            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
            if (device == null || device.Connectors == null)
            {
                return null;
            }
            // Connectors are tried in order, and the first one for which the controller reports a
            // status decides the icon; later connectors are not consulted.
            foreach (IConnector connector in device.Connectors)
            {
                DeviceObject.ModuleStatus flags;
                if (dc.GetModuleStatus(mos.ProjectHandle, mos.ObjectGuid, connector.ConnectorId, out flags))
                {
                    return GetModuleStatusIcon(flags);
                }
            }
            // No connector reported a status.
            return null;
        }

        /// <summary>
        /// Maps a module status bit set to an icon in order of precedence: unknown bits, then not
        /// configured or inactive (empty icon), then bus or connector error, then not yet found
        /// (connecting), else OK. The diagnostic-available bit selects the diagnosis variant only
        /// for the error and OK icons.
        /// </summary>
        internal static Icon GetModuleStatusIcon(DeviceObject.ModuleStatus flags)
        {
            // Bits this plug-in does not know make the status unknown.
            if ((flags & ~DefinedModuleStatusBits) != 0)
            {
                return ICON_MODULEUNKNOWN;
            }
            // Enable, DriverAvailable and ConnectorConfigured must all be set, and ConnectorActive
            // too, or the empty icon is returned. Example: Enable, DriverAvailable and
            // ConnectorActive without ConnectorConfigured give ICON_EMPTY.
            DeviceObject.ModuleStatus configured = DeviceObject.ModuleStatus.Enable | DeviceObject.ModuleStatus.DriverAvailable | DeviceObject.ModuleStatus.ConnectorConfigured;
            if ((flags & configured) != configured || (flags & DeviceObject.ModuleStatus.ConnectorActive) == 0)
            {
                return ICON_EMPTY;
            }
            bool bDiagnosis = (flags & DeviceObject.ModuleStatus.ConnectorDiagnosticAvailable) != 0;
            // Either error bit wins over a missing ConnectorFound, so a connector in error is
            // never shown as connecting.
            if ((flags & (DeviceObject.ModuleStatus.ConnectorBusError | DeviceObject.ModuleStatus.ConnectorError)) != 0)
            {
                return bDiagnosis ? ICON_MODULEERROR_DIAGNOSIS : ICON_MODULEERROR;
            }
            // Configured and active but not yet found counts as connecting; this state has no
            // diagnosis variant.
            if ((flags & DeviceObject.ModuleStatus.ConnectorFound) == 0)
            {
                return ICON_MODULECONNECTING;
            }
            return bDiagnosis ? ICON_MODULEDIAGNOSIS : ICON_MODULEOK;
        }

        /// <summary>
        /// Check if object is hidden.
        /// </summary>
        private static bool IsHidden(IMetaObjectStub mos)
        {

            // An object is hidden when its type implements IHiddenObject or an adorner asks to
            // hide it; the loop below repeats both tests for each ancestor up to the root.
            if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
                return true;

            // Any stops at the first adorner that returns true; with no adorners registered the
            // test is false.
            if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                return true;

            // The walk ends at the first stub whose ParentObjectGuid is empty.
            while (Guid.Empty != mos.ParentObjectGuid)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub
                    (mos.ProjectHandle,
                     mos.ParentObjectGuid);

                if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
                    return true;

                if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                    return true;
            }

            return false;

        }

        private static bool IsExcludedFromBuild(IMetaObjectStub mos)
        {
            // The language model manager decides, keyed by project handle and object GUID.
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);
        }

        private static bool IsExternalImplementation(IMetaObjectStub mos)
        {
            // Only the first IBuildProperty among the stub's properties counts; an object without
            // one is not external.
            IBuildProperty bp = mos.Properties.OfType<IBuildProperty>().FirstOrDefault();
            return null != bp && bp.External;
        }

        /// <summary>
        /// Command identifier used by the perform-action handler and the context menu.
        /// </summary>
        private static readonly Guid
            GUID_EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");

        #region Icons

        /// <summary>
        /// Each icon is loaded through APEnvironment.Engine when the static fields of Common are
        /// initialized, so the engine must be resolvable by then.
        /// </summary>
        private static readonly System.Drawing.Icon
            ICON_SOURCECONTROLBOUND = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.SourceControl_Bound.ico"),

            ICON_SOURCECONTROLBOUNDCHECKEDOUTTOME = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.SourceControl_Bound_CheckedOutToMe.ico"),

            ICON_SOURCECONTROLBOUNDCHECKEDOUTTOSBELSE = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.SourceControl_Bound_CheckedOutToSbElse.ico"),

            ICON_SOURCECONTROLBOUNDFOREIGN = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.SourceControl_BoundForeign.ico"),

            ICON_SOURCECONTROLBOUNDFOREIGNCHECKEDOUTTOME = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.SourceControl_BoundForeign_CheckedOutToMe.ico"),

            ICON_SOURCECONTROLBOUNDFOREIGNCHECKEDOUTTOSBELSE = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.SourceControl_BoundForeign_CheckedOutToSbElse.ico"),

            ICON_MODULEOK = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Ok.ico"),

            ICON_MODULECONNECTING = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Connecting.ico"),

            ICON_MODULEERROR = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Error.ico"),

            ICON_MODULEERROR_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Error_Diagnosis.ico"),

            ICON_MODULENOLICENSE = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_NoLicense.ico"),

            ICON_MODULENOLICENSE_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_NoLicense_Diagnosis.ico"),

            ICON_EMPTY = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Empty.ico"),

	    ICON_MODULEREDUNDANCYPASSIVE = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_RedundancyPassive.ico"),

            ICON_MODULEREDUNDANCYPASSIVE_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_RedundancyPassive_Diagnosis.ico"),

            ICON_MODULEUNKNOWN = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Unknown.ico"),

            ICON_MODULEDIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Diagnosis.ico"),

            ICON_MODULEWARNING = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Warning.ico"),

            ICON_MODULEWARNING_DIAGNOSIS = APEnvironment.Engine.ResourceManager.GetIcon(
            typeof(Common), "PELTELOR.ElreVia.DefaultNavigators.Resources.Module_Warning_Diagnosis.ico");

        #endregion

        /// <summary>
        /// Return device (project) root node for the specified node.
        /// </summary>
        public static IMetaObjectStub GetRoot(IMetaObjectStub mos)
        {
            Debug.Assert(null != mos);
            // Follows ParentObjectGuid one stub at a time until a parent GUID is empty; an object
            // without a parent is its own root.
            while (System.Guid.Empty != mos.ParentObjectGuid)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    mos.ProjectHandle,
                    mos.ParentObjectGuid);
            }
            return mos;
        }

        /// <summary>
        /// Zero marks the mask as not yet computed.
        /// </summary>
        private static DeviceObject.ModuleStatus s_DefinedModuleStatusBits = 0;

        private static DeviceObject.ModuleStatus DefinedModuleStatusBits
        {
            get
            {
                // Built on first use by OR-ing every value declared in ModuleStatus. Example:
                // declared values 1, 2 and 8 give the mask 11, so a status containing bit 4 is
                // reported as unknown.
                if (s_DefinedModuleStatusBits == 0)
                {
                    foreach (DeviceObject.ModuleStatus status in Enum.GetValues(typeof(DeviceObject.ModuleStatus)))
                    {
                        s_DefinedModuleStatusBits |= status;
                    }
                }
                return (s_DefinedModuleStatusBits);
            }
        }

        /// <summary>
        /// Publishes the selection first, so the command sees the navigator's current nodes, then
        /// runs the command only when it exists, is enabled and is visible.
        /// </summary>
        public static void OnPerformAction(object sender, EventArgs e)
        {
            UpdateGlobalSelection(sender as INavigatorControl);
            IStandardCommand cmd =
                APEnvironment.Engine.CommandManager.GetCommand(GUID_EDITOBJECT)
                as IStandardCommand;
            bool bEnabled, bVisible;
            // Enablement and visibility come from ICommandManager3 when the manager implements it,
            // otherwise from the command object itself; the null check on cmd below applies in
            // both cases.
            if (APEnvironment.Engine.CommandManager is ICommandManager3)
            {
                bEnabled = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandEnabled(GUID_EDITOBJECT);
                bVisible = ((ICommandManager3)APEnvironment.Engine.CommandManager).IsCommandVisible(GUID_EDITOBJECT, true);
            }
            else
            {
                bEnabled = null != cmd && cmd.Enabled;
                bVisible = null != cmd && cmd.IsVisible(true);
            }
            if (null != cmd && bEnabled && bVisible)
            {
                // Execution goes through ICommandManager2 when available; otherwise the command
                // builds its own batch arguments and is skipped when they are null.
                if (APEnvironment.Engine.CommandManager is ICommandManager2)
                {
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(GUID_EDITOBJECT, true);
                }
                else
                {
                    string[] sa = cmd.CreateBatchArguments();
                    if (null != sa)
                    {
                        cmd.ExecuteBatch(sa);
                    }
                }
            }
        }

        /// <summary>
        /// Selection changes only publish the selection to the project.
        /// </summary>
        public static void OnSelectionChanged(object sender, EventArgs e)
        {
            UpdateGlobalSelection(sender as INavigatorControl);
        }

        /// <summary>
        /// Gaining focus republishes this navigator's selection, so the project reflects the
        /// navigator the user is working in.
        /// </summary>
        public static void OnFocusEnter(object sender, EventArgs e)
        {
            UpdateGlobalSelection(sender as INavigatorControl);
        }

        public static void OnPopupContextMenu(object sender, EventArgs e)
        {
            UpdateGlobalSelection(sender as INavigatorControl);
            // This handler casts sender to Control directly, so sender must be a Control. The menu
            // appears at the mouse position converted to the sender's client coordinates.
            APEnvironment.Engine.Frame.DisplayContextMenu(Common.GUID_EDITOBJECT, null, null, (Control)sender, ((Control)sender).PointToClient(Control.MousePosition));
        }

        #region Local Methods

        /// <summary>
        /// Copies the control's selected structured view nodes into its project's selection, so
        /// global commands act on them. Skipped for a null control, an unknown project handle, or
        /// an INavigatorControl6 whose UpdateGlobalSelection is false; controls that do not
        /// implement INavigatorControl6 always update.
        /// </summary>
        private static void UpdateGlobalSelection(INavigatorControl control)
        {
            if (control != null)
            {
                INavigatorControl6 control6 = control as INavigatorControl6;
                if (control6 == null || control6.UpdateGlobalSelection)
                {
                    IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(control.ProjectHandle);
                    if (project != null)
                    {
                        project.SelectedSVNodes = control.SelectedSVNodes;
                    }
                }
            }
        }
        #endregion

    }
}
