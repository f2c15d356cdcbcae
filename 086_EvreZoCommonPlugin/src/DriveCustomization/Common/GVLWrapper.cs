/*
 * Tree item for a global variable list. It keeps the list's GUID, and its type and namespaced name
 * are both the fixed text "Global VARS".
 */
using System;
using EvreZo.Common.PouTreeBrowser;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    public class GVLWrapper : BasePouTreeItem, IPouTreeItem
    {
        public Guid GvlGuid { get; set; }

        public string InstanceNameWithNameSpace
        {
            get
            {
                return "Global VARS";
            }
        }

        public GVLWrapper(Guid gvlGuid)
        {
            InstanceType = "Global VARS";
            GvlGuid = gvlGuid;
        }
    }
}
