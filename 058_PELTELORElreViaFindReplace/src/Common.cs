/*
 * Holds the command-line switch names and the two search filters shared by the replace commands.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.FindReplace
{
    internal static class Common
    {
        public const string CmdSwitch_ActiveEditor = "ActiveEditor";
        /// <summary>
        /// ReplaceProjectCommand passes this switch as its only batch argument; the active-editor
        /// variant passes none.
        /// </summary>
        public const string CmdSwitch_Project = "Project";
        public const string CmdSwitch_FindToReplace = "FindToReplace";

        /// <summary>
        /// Static readonly instances, so every caller shares one filter object per scope.
        /// </summary>
        public static readonly ISearchFilter Filter_ActiveEditor = new ActiveEditorSearchFilter();
        public static readonly ISearchFilter Filter_Project = new EntireProjectSearchFilter();
    }
}
