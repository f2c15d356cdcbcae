/*
 * Defines the command category under which the persistent-variable commands are grouped; its
 * display text and description come from resource strings.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <exclude/>
    [TypeGuid("{A5AF936C-AEB4-4467-AD07-A8F333E08490}")]
    internal class GVLCommands : ICommandCategory
    {
        /// <summary>
        /// Holds the same value as the TypeGuid attribute; RestoreValues and SaveActualValues
        /// return it as their Category.
        /// </summary>
        internal static Guid TheGuid = new Guid("{A5AF936C-AEB4-4467-AD07-A8F333E08490}");

        #region "ICommandCatagory Members"
        public string Text
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_PersistentCategory");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_PersistentDescription");
            }
        }
        #endregion

    }
}
