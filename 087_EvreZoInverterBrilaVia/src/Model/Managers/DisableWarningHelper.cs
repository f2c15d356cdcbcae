/*
 * Adds a compiler warning number to a comma-separated list held in the current workspace's option
 * storage, then writes those options into the project's workspace object. WriteDisabledWarnings
 * saves only when the list actually changed.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using System;
using System.Collections.Generic;
using System.Linq;


namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class DisableWarningHelper
    {
        readonly string VALUE_DISABLED_WARNING_IDs = "DisabledWarningIds";
        private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
        private static string SUB_KEY_DISABLED_WARNING_IDs = "{8F99A816-E488-41E4-9FA3-846536012284}";

        public static IOptionKey DisabledWarningIdsKey
        {
            get
            {
                // Each read goes through CreateSubKey on the current workspace root, so the key
                // exists once it has been accessed.
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.CurrentWorkspace).CreateSubKey(SUB_KEY_DISABLED_WARNING_IDs);
            }
        }

        public void WriteDisabledWarnings( int disabledWarningId)
        {
            List<string> disabledWarningIdList = new List<string>();
            // The named value is read whenever the key holds any value names. Example: a stored
            // "12,351" with id 351 changes nothing and does not save; with id 400 the value
            // becomes "12,351,400".
            if (DisabledWarningIdsKey.ValueNames.Count() > 0)
            {
                disabledWarningIdList.AddRange(DisabledWarningIdsKey[VALUE_DISABLED_WARNING_IDs].ToString().Split(',').ToList());
            }

            if (!disabledWarningIdList.Contains(disabledWarningId.ToString()))
            {
                disabledWarningIdList.Add(disabledWarningId.ToString());
                DisabledWarningIdsKey[VALUE_DISABLED_WARNING_IDs] = disabledWarningIdList.Aggregate((i, j) => i + "," + j);

                SaveOptions();
            }
        }

        private void SaveOptions()
        {
            IMetaObject metaObject = null;

            try
            {
                // The workspace object is opened for modification and given the serialized
                // options; on any exception an object still open for modification is released
                // through SetObject with false.
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(handle, GUID_WORKSPACEOBJECT);
                ChunkedMemoryStream stream = new ChunkedMemoryStream();

                SystemInstances.OptionStorage.Save(OptionRoot.CurrentWorkspace, stream);

                stream.Position = 0;
                stream.Close();

                IWorkspaceObject workSpaceObj = metaObject.Object as IWorkspaceObject;
                workSpaceObj.OptionData = stream.ToArray();
                SystemInstances.ObjectMgr.SetObject(metaObject, true, null);

            }
            catch
            {
                if (metaObject != null && metaObject.IsToModify) SystemInstances.ObjectMgr.SetObject(metaObject, false, null);
            }
        }
    }
}
