/*
 * Tree item for a POU's local variables. Its type and namespaced name are the fixed text "Local
 * VARS", and the colon separator is hidden.
 */
using EvreZo.Common.PouTreeBrowser;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    public class LocalVarWrapper : BasePouTreeItem, IPouTreeItem
    {
        public string InstanceNameWithNameSpace
        {
            get
            {
                return "Local VARS";
            }
        }

        public LocalVarWrapper()
        {
            InstanceType = "Local VARS";
            HideColonSeparator = true;
        }
    }
}
