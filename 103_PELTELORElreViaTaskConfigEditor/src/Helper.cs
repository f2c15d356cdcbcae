using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	#region --- Helper class ---

	/// <summary>
	/// Some common functions
	/// </summary>
	static public class Helper
	{
		#region --- const ---

		static public readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		#endregion

		#region --- public methods ---

		/// <summary>
		/// Returns the translation of a string
		/// </summary>
		/// <param name="st"></param>
		/// <returns></returns>
		static public string I18N(string st, params object[] args)
		{
			if (args == null || args.Length == 0)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), st);

			return string.Format(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), st), args);
		}

        /// <summary>
        /// <para>the project is online</para>
        /// </summary>
        static public bool IsOnline(ITaskConfigObject tco)
        {
            // If the project no longer exists, it counts as offline instead of querying the online
            // manager.
            if (APEnvironment.ObjectMgr.ExistsProject((tco as IObject).MetaObject.ProjectHandle) == false)
                return false;

            // The parent of the task configuration object is taken to be the application used for
            // the online lookup; being online means that application is logged in.
            IOnlineApplication o = APEnvironment.OnlineMgr.GetApplication((tco as IObject).MetaObject.ParentObjectGuid);
            return o != null && o.IsLoggedIn;
        }

        /// <summary>
        /// Gets the device object of a meta object
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        static public IDeviceObject FindDeviceObject(Guid guid)
        {
            // Only the primary project is searched; objects in other projects are not found.
            int nPrimaryHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryHandle, guid);
            if (mo != null)
            {
                Guid parent = mo.ParentObjectGuid;
                // The walk goes up the parent chain until it hits an empty guid, the top of the
                // tree; the starting object itself is never tested.
                while (parent != Guid.Empty)
                {
                    IMetaObject parentMo = APEnvironment.ObjectMgr.GetObjectToRead(nPrimaryHandle, parent);
                    // A parent that cannot be read ends the search with null instead of skipping
                    // past it.
                    if (parentMo == null)
                        return null;

                    if (parentMo.Object is IDeviceObject)
                        return parentMo.Object as IDeviceObject;

                    parent = parentMo.ParentObjectGuid;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the device object of a meta object
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        static public IDeviceObject FindDeviceObject(IMetaObject mo)
        {
            // This overload guards against null, unlike the FindApplicationObject overload below.
            if (mo == null)
                return null;

            return FindDeviceObject(mo.ObjectGuid);
        }

        /// <summary>
        /// Gets the application object of a meta object
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        static public IApplicationObject FindApplicationObject(Guid guid)
        {
            int nPrimaryHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryHandle, guid);
            if (mo != null)
            {
                Guid parent = mo.ParentObjectGuid;
                while (parent != Guid.Empty)
                {
                    IMetaObject parentMo = APEnvironment.ObjectMgr.GetObjectToRead(nPrimaryHandle, parent);
                    if (parentMo == null)
                        return null;

                    if (parentMo.Object is IApplicationObject)
                        return parentMo.Object as IApplicationObject;

                    parent = parentMo.ParentObjectGuid;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the application object of a meta object
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        static public IApplicationObject FindApplicationObject(IMetaObject mo)
        {
            // A null mo throws here, because there is no null guard.
            return FindApplicationObject(mo.ObjectGuid);
        }

        /// <summary>
        /// Gets the guid of the application of a meta object
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        static public Guid GetApplicationGuid(IMetaObject mo)
        {
            // Any exception during the walk is swallowed and reported as Guid.Empty, the same as
            // not found.
            try
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject == null)
                    return Guid.Empty;

                int nPrimaryHandle = primaryProject.Handle;
                IMetaObjectStub moMain = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryHandle, mo.ObjectGuid);
                if (moMain != null)
                {
                    Guid parent = moMain.ParentObjectGuid;
                    while (parent != Guid.Empty)
                    {
                        // Only stubs are read and types are tested through ObjectType, so no full
                        // object is loaded, unlike FindApplicationObject.
                        IMetaObjectStub moParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryHandle, parent);
                        if (moParent == null)
                            return Guid.Empty;

                        if (typeof(IApplicationObject).IsAssignableFrom(moParent.ObjectType))
                            return moParent.ObjectGuid;

                        parent = moParent.ParentObjectGuid;
                    }
                }
            }
            catch
            {
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets the device/application prefix for the symbol
        /// </summary>
        /// <param name="guidApplication"></param>
        /// <returns></returns>
        static public string GetDeviceAppPath(Guid guidApplication)
        {
            // The device is found by walking up from the application; both names are needed,
            // otherwise only "." is returned.
            IDeviceObject device = FindDeviceObject(guidApplication);
            if (device != null)
            {
                IMetaObjectStub moMain = APEnvironment.ObjectMgr.GetMetaObjectStub(
                                                                APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication);
                if (moMain != null)
                    return device.MetaObject.Name + "." + moMain.Name + ".";
            }
            return ".";
        }

        /// <summary>
        /// Renames the object with the newly given name.
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="stNewName"></param>
        /// <returns></returns>
        static public bool RenameObject(Guid objectGuid, string stNewName)
        {
            try
            {
                // Any failure, such as a name clash, is reported as false without the reason.
                APEnvironment.ObjectMgr.RenameObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid, stNewName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if the given text is a valid identifier.
        /// </summary>
        /// <param name="stText"></param>
        /// <returns>True if teh text is valid. False otherwise.</returns>
        static public bool CheckIdentifier(string stText)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken token;
            // The text is valid if the scanner can match an identifier token at its start.
            return scanner.Match(TokenType.Identifier, true, out token) > 0;
        }

        /// <summary>
        /// Gets the structured view node for the given GUID.
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns>Returns the node if found, null otherwise.</returns>
        static public ISVNode GetSVNode(int nProjectHandle, Guid objectGuid)
        {
            // The devices structured view is looked up by its fixed guid; a null view would throw
            // on the next call.
            IStructuredView sv = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, GUID_SVDEVICES);
            Debug.Assert(sv != null);

            return sv.GetNode(objectGuid);
        }

        #endregion
    }
	#endregion
}
